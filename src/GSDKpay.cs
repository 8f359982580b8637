/*
 * Handles in-app purchases through the GSDK payment library, plus the server account lookup each
 * purchase waits for. GSDKpay keeps a fixed table of purchasable items and turns its rows into
 * PayProp objects for the shop. CallPay first gets an account ID from testHttp, then starts the
 * SDK payment, and on success grants diamonds, coins or power and saves the game. testHttp sends
 * HTTP requests whose replies arrive on worker threads, queues them, and hands them to callbacks
 * from Update, which its Init hooks to a MonoComponent on the main camera. When check-order mode
 * is on, order IDs are recorded in save data.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using GSDKUnityLib;
using GSDKUnityLib.Pay;

/// <summary>
/// One purchasable item as shown in the shop, built from a row of GSDKpay.prop by strToPayProp;
/// price is in the smallest currency unit, so 500 is five whole units.
/// </summary>
public class PayProp
{
    /// 道具购买唯一标识符
    public int id = 0;
    /// 单价
    public int price = 0;
    /// 道具名字
    public string Name;
    ///道具描述
    public string Des;
    /// <summary>
    /// Diamonds granted on purchase, taken from column 4 of the item row; 0 means no diamond
    /// reward.
    /// </summary>
    public int addDiamond = 0;
    /// <summary>
    /// Coins granted on purchase, taken from column 5 of the item row.
    /// </summary>
    public int addCoin = 0;
    /// <summary>
    /// Currency label and converted price shown to the player, both filled by strToPayProp from the
    /// SDK's exchange settings.
    /// </summary>
    public string ExchangeName;
    public float ExchangePrice = 0;
}

/// <summary>
/// Eagerly created singleton that owns the item table, the per-channel shop list and the pay flow;
/// Init should run before the shop lists are read.
/// </summary>
public class GSDKpay
{
	/// <summary>
	/// Set from the SDK in Init; when true, RecordPayStr stores order IDs, and the SDK is given
	/// returnCheckOrder to report orders.
	/// </summary>
	public static bool IsCheckOrder = false;
	private static bool openWindowsCheckOrder = false;   //电脑测试 补单开关
    public static int openTestPay = 0;  //开启测试充值，只在内部渠道有效   1表示支付1分钱 2支付2分钱
    /// <summary>
    /// Created on class load, so GetInstance never returns null.
    /// </summary>
    private static  GSDKpay _instance = new GSDKpay();
    public static GSDKpay GetInstance() { return _instance; }

	public static bool IsInternalNetwork = false;  //是否内领测试模式

	/// <summary>
	/// Holds the most recent PayInfo built by onpay; returnCheckOrder pairs incoming order IDs with
	/// it, and before any payment it is an empty PayInfo.
	/// </summary>
	private PayInfo payinfo = new PayInfo();
	/// <summary>
	/// Optional caller callback for the current payment; onpay copies it into a local before the
	/// SDK call.
	/// </summary>
	public Action<PayInfo,PayResultInfo> payCallback=null;
	/// <summary>
	/// Gate against starting a second payment while one is pending: CallPay clears it, and the SDK
	/// result or BuySuccess sets it back to true. Two channel names skip the gate.
	/// </summary>
	private bool cancontrol=true;
	/// <summary>
	/// Filled by GetShopList with references to rows of prop, in shop order.
	/// </summary>
	public string[][] myShopList = null;
	public List<PayProp> myPayPropList = new List<PayProp>();
   /// <summary>
   /// Three shop layouts holding 1-based indices into prop, so 8 means row "008"; the third layout
   /// repeats 2 and 5, which gives duplicate shop entries.
   /// </summary>
   int[] propIDList1 = { 1,2,3,4,5,6 };
   int[] propIDList2 = { 1,2,8,4,5,9 };
   int[] propIDList3 = { 1,2,2,4,5,5 };

	/// <summary>
	/// 根据渠道获取道具
	/// </summary>
	/// <returns>The propldtrix.</returns>
	public int[] GetPropList()
	{
		// Channels other than the two named ones fall back to the first layout.
		int[] ids = propIDList1;
		if ("HneGameTV" == GSDK.Instance.GSDKChannelName) {
			ids = propIDList2;
		} else if ("AheGameTV" == GSDK.Instance.GSDKChannelName) {
			ids = propIDList3;
		}
		return ids;
	}

	/// <summary>
	/// 更新道具，根据map表
	/// </summary>
	public string[][] prop  = new string[][]{
        new string[]{"001","500","50钻石","购买","50","0" },
        new string[]{"002","1000","100钻石","购买","100","0"},
        new string[]{"003","2000","250钻石","购买","250","0"},
        new string[]{"004","500","5万金币","购买","0","50000"},
        new string[]{"005","1000","10万金币","购买","0","100000"},
        new string[]{"006","2000","25万金币","购买","0","250000"},
        new string[]{"007","500","150体力","购买","0","0"},
        new string[]{"008","1500","200钻石","购买","200","0"},
        new string[]{"009","1500","20万金币","购买","0","200000"},
    };


	/// <summary>
	/// propid is 1-based: 1 reads row "001", and any value outside 1..9 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public PayProp getProp(int propid)
	{
        PayProp payProp = strToPayProp(prop[propid-1]);
		return payProp;
	}

	/// <summary>
	/// Row columns are id, price, name, description, diamonds and coins; every numeric column must
	/// parse as an int or int.Parse throws. For example, "004","500",...,"0","50000" gives price
	/// 500 and addCoin 50000.
	/// </summary>
	public PayProp strToPayProp(string[] strs)
	{
		PayProp prop = new PayProp ();
		prop.id = int.Parse (strs [0]);
		prop.price = int.Parse (strs [1]);
		prop.Name = strs [2];
		prop.Des = strs [3];
		prop.addDiamond = int.Parse (strs [4]);
		prop.addCoin = int.Parse (strs [5]);
		if (GSDK.Instance.GetExchangeName () == "Currency") {
			prop.ExchangeName = "元";
			// Integer division happens before the float conversion, so price 1500 gives 15 and any
			// remainder below 100 is dropped.
			prop.ExchangePrice = prop.price / 100;
		} else {
			prop.ExchangeName = GSDK.Instance.GetExchangeName ();
			prop.ExchangePrice = GSDK.Instance.GetExchangePrice ((float)prop.price);
		}
		return prop;
	}

	/// <summary>
	/// Rebuilds both shop lists from the channel's id layout; clearing first keeps a repeated Init
	/// from appending duplicates.
	/// </summary>
	private void GetShopList()
	{
		int[] ids = GetPropList ();
		myShopList = new string[ids.Length][];
		myPayPropList.Clear ();
		for (int i = 0; i < ids.Length; i++) {
			myShopList [i] = prop [ids [i] - 1];
			PayProp pp = strToPayProp (myShopList[i]);
			myPayPropList.Add (pp);
		}
	}

	/// <summary>
	/// 发起充值
	/// </summary>
	/// <param name="propID">道具ID</param>
    public void CallPay(int propID)
    {
		// The payment starts only after an account ID is known; the ID itself is read from save
		// data again in onpay.
		testHttp.GetInstance ().toGetAccountID((string idstr)=>{
			if(!cancontrol && GSDK.Instance.GSDKChannelName != "leTV" && GSDK.Instance.GSDKChannelName != "miTV"){
				return;
			}
			// Closes the gate before the SDK call, so a second tap while this payment is pending
			// returns early.
			cancontrol = false;
			payCallback = null;
			onpay(propID);
		});
    }
	/// <summary>
	/// Same as the one-argument overload, but stores Callback so that it is invoked with the order
	/// details after a successful payment.
	/// </summary>
	public void CallPay(int propID,Action<PayInfo,PayResultInfo> Callback)
	{
		testHttp.GetInstance ().toGetAccountID((string idstr)=>{
			if(!cancontrol && GSDK.Instance.GSDKChannelName != "leTV" && GSDK.Instance.GSDKChannelName != "miTV"){
				return;
			}
			cancontrol = false;
			payCallback = Callback;
			onpay(propID);
		});
	}
	/// <summary>
	/// propID is 1-based like getProp. The PayInfo and callback are captured as locals, so the
	/// result delegate acts on this payment even if another CallPay later replaces the fields.
	/// </summary>
	private void onpay(int propID)
	{
		PayInfo payinfo = this.payinfo = new PayInfo();
		Action<PayInfo,PayResultInfo> payCallback = this.payCallback;
		payinfo.PropID = prop[propID-1][0];
		payinfo.PriceInCurrency = long.Parse(prop [propID - 1] [1]);
        if (openTestPay > 0)
        {
            // Test mode charges openTestPay units instead of the table price; the granted rewards
            // still come from the table row.
            payinfo.PriceInCurrency = openTestPay;
        }
        if (GSDK.Instance.GSDKChannelName == "AheGameTV")
        {
            payinfo.PropName = "花样联盟_" + prop[propID - 1][2];
        }
        else
        {
            payinfo.PropName = prop[propID - 1][2];
        }
		payinfo.PropDesc = prop [propID - 1] [3];
		// Falls back to "0" only when AccountID is null; UserAccount below uses the same value.
		payinfo.UserID = GameManager.GetInstance ().savedata.account.AccountID != null ? GameManager.GetInstance ().savedata.account.AccountID : "0";
		payinfo.ServerID = "0";
		payinfo.UserAccount = GameManager.GetInstance ().savedata.account.AccountID != null ? GameManager.GetInstance ().savedata.account.AccountID : "0";

		GSDK.Instance.StartPayAsync ( payinfo, delegate(PayResultInfo payResult) {
			// Reopens the gate on every result, whether success, cancel or failure.
			cancontrol = true;
			if (Util.IsPlatformWindows () && openWindowsCheckOrder) {
				Debug.Log ("补单测试,使支付失败！");
				// Windows-only test switch that forces failure so the order-recovery path can be
				// exercised.
				payResult.Status = EPayResultStatus.Fail;
			}
			if (payResult.Status == EPayResultStatus.Success) {
				Debug.Log ("支付成功~~");
				BuySuccess (payinfo);
				// Removes the stored order record, since this order has been fulfilled directly.
				GameManager.GetInstance ().savedata.DeletePayStr (payResult.OrderIDStr);
				if (payCallback != null) {
					payCallback (payinfo, payResult);
					payCallback = null;
				}
				GameManager.GetInstance ().savedata.ClearSendCount ();
			} else if (payResult.Status == EPayResultStatus.Cancel) {
				Debug.Log ("支付取消~~");
			} else {
				Debug.Log ("支付失败~~");
			}
			if (payCallback != null) {
				payCallback = null;
			}
        });
	}

    /// <summary>
    /// Grants the item named by info.PropID and saves; it is called by onpay on success and can be
    /// called directly. PropID "007" parses to 7, which selects row 7 of prop.
    /// </summary>
    public void BuySuccess(PayInfo info)
    {
		cancontrol = true;
		// Any ID above the table size returns early without granting anything or saving.
		if (int.Parse (info.PropID) > prop.Length) {	//使用了无效购买
			return;
		}
		string[] proinfo = prop [int.Parse(info.PropID) - 1];
		int price = int.Parse(proinfo[1])/100;
		int addD = int.Parse(proinfo[4]);
		int addC = int.Parse(proinfo[5]);
		Debug.Log("充值成功 PropID = " + info.PropID + " rmb(分)= " + proinfo[1] +" getDiamond:" + addD + " getCoin:" +addC);
 		// Adds the price in the smallest unit, e.g. 500 for row "004", to the stored pay total.
 		GameManager.GetInstance().savedata.AddPayCount (int.Parse (proinfo [1]));
		//判定
		if (int.Parse (GameManager.GetInstance ().savedata.GetAction ("pay")) == int.Parse (proinfo [1])) {
			MainMenu.GetInstance ().saveRedPoint = true;
		}
		
		List<Reward> rewards = new List<Reward>();
		if(addD>0){
			Reward r = new Reward(RewardType.Diamond,0,addD);
			rewards.Add(r);
		}
		if(addC>0){
			Reward r = new Reward(RewardType.Coin,0,addC);
			rewards.Add(r);
		}
		// Row "007" has 0 diamonds and 0 coins, so this power reward is its only grant; a row like
		// "004" yields only a 50000 coin reward.
		if (info.PropID == "007") {
			Reward r = new Reward(RewardType.Power,0,150);
			rewards.Add(r);
		}
		if(rewards.Count>0){
			List<RewardProcess> re = GameManager.GetInstance().ToGetReward(rewards,true);
			ShowAllRewardManager.GetInstance().BeginShow(re,false,null,false);
		}
		// Runs even when no reward was built.
		MainMenu.GetInstance().SaveGame();

    }

	/// <summary>
	/// Reads channel and platform flags from the SDK and builds the shop lists; it must run before
	/// the shop lists are used or before toGetAccountID relies on IsInternalNetwork.
	/// </summary>
	public void Init()
	{
        Debug.Log("GSDKChannelName:" + GSDK.Instance.GSDKChannelName);
        Debug.Log("IsInternalNetworkPlatform:" + GSDK.Instance.IsInternalNetworkPlatform());
        IsInternalNetwork = GSDK.Instance.IsInternalNetworkPlatform();
        GetShopList();

        if (GSDK.Instance.GSDKChannelName == "cyberTV") {
            ControlUITVG.iscyber = true;
        }

          // The check-order flag is read after the shop is built, but the handler is registered
          // only at the end, once the flag is known.
          IsCheckOrder = GSDK.Instance.GetIsOpenCheckOrder();
		Debug.Log ("GSDK.Instance.GetIsOpenCheckOrder() :: " + IsCheckOrder);
		if (IsCheckOrder) {
			Debug.Log ("开启补单~~");
		}

		// The local-gift mode forces internal-network mode on, which makes toGetAccountID return
		// "0" without any HTTP call.
		if (GameManager.isLocalGift ()) {
			IsInternalNetwork = true;
		}
		if (IsCheckOrder) {
			GSDK.Instance.SetReturnCheckOrder (returnCheckOrder);
		}
	}
	/// <summary>
	/// 补单购买成功
	/// </summary>
	/// <param name="checkorder">Checkorder.</param>
	public void returnCheckOrder(string checkorder)
	{
		// An empty or null order ID is logged and ignored.
		Debug.Log("gsdkpay returnCheckOrder:" + checkorder);
		if (!string.IsNullOrEmpty(checkorder))
		{
			PayResultInfo payResult = new PayResultInfo();
			payResult.OrderIDStr=checkorder;
			RecordPayStr (payinfo, payResult);
		}
	}

	/// <summary>
	/// Writes an unsent order record to save data, but only in check-order mode or in the Windows
	/// editor, and only for a non-empty order ID.
	/// </summary>
	public static void RecordPayStr(PayInfo payInfo, PayResultInfo payResult)
	{
		if (IsCheckOrder || Application.platform == RuntimePlatform.WindowsEditor) {
			if (payResult.OrderIDStr != string.Empty) {
				paystrInfo item = new paystrInfo ();
				item.hasSendMessage = false;
				item.orderid = payResult.OrderIDStr;
				item.propid = payInfo.PropID;
				Debug.Log ("记录订单号" + payResult.OrderIDStr + "订单字符串长度" + payResult.OrderIDStr.Length);
				GameManager.GetInstance ().savedata.InsertPayStr (item);
			}
		}
	}
}


/// <summary>
/// Travels through the async request as its state: the request and callback go in, and the response
/// text or "Error" is set before the struct is queued for Update.
/// </summary>
struct HttpGetStringQueueInfo
{
    public WebRequest request;
    public Action<string> action;
    public string html;

    public HttpGetStringQueueInfo(WebRequest rs, Action<string> a)
    {
        action = a;
        request = rs;
        html = string.Empty;
    }
}

#region

/// <summary>
/// Lazily created singleton for HTTP calls. Replies are funnelled through a ConcurrentQueue because
/// the response callbacks run off Unity's main thread.
/// </summary>
public class testHttp
{
    private static testHttp _instance;
    private MonoComponent mono;
    ConcurrentQueue<HttpGetStringQueueInfo> httpgetstringqueue = new ConcurrentQueue<HttpGetStringQueueInfo>();

    string baseurl = "http://gateway.example/";

    string key = "YOUR_SIGN_KEY";

    /// <summary>
    /// Attaches the queue-draining Update to a component on the "Main Camera" object. The null
    /// check keeps repeated calls, such as the one in getsave, from adding another component.
    /// </summary>
    public void Init()
    {
        if (mono == null)
        {
            mono = GameObject.Find("Main Camera").AddComponent<MonoComponent>();
            mono.OnUpdate = Update;
        }
    }
    public static testHttp GetInstance()
    {
        if (_instance == null)
        {
            _instance = new testHttp();
        }
        return _instance;
    }

    /// <summary>
    /// Fire-and-forget GET; the callback receives the body text or "Error" later, from Update.
    /// </summary>
    public void Get(string url, Action<string> action)
    {
        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
        var result = request.BeginGetResponse(new AsyncCallback(GetResponseCallback), new HttpGetStringQueueInfo(request, action));
    }
    /// <summary>
    /// The body is written synchronously; if that fails, "Error" is queued for the callback and
    /// false is returned. Otherwise the response is read asynchronously like Get.
    /// </summary>
    public bool Post(string url, string param, Action<string> action)
    {
        byte[] data = Encoding.UTF8.GetBytes(param);
        WebRequest request = HttpWebRequest.Create(url);
        request.ContentType = "application/x-www-form-urlencoded";
        request.ContentLength = data.Length;
        request.Timeout = 5000;
        request.Method = "POST";
        try
        {
            using (Stream newStream = request.GetRequestStream())
            {
                newStream.Write(data, 0, data.Length);
                newStream.Close();
            }

        }
        catch (Exception exception)
        {
            HttpGetStringQueueInfo httpGetStringQueueInfo = new HttpGetStringQueueInfo();
            httpGetStringQueueInfo.html = "Error";
            httpGetStringQueueInfo.action = action;
            httpgetstringqueue.Enqueue(httpGetStringQueueInfo);
            Debug.Log("PostToHttp try fail:" + exception);
            return false;
        }
        var result = request.BeginGetResponse(new AsyncCallback(GetResponseCallback), new HttpGetStringQueueInfo(request, action));

        return true;
    }

    /// <summary>
    /// Delivers every queued reply to its callback in arrival order, and hides the loading panel
    /// when the queue becomes empty during the loop.
    /// </summary>
    void Update()
    {
        while (httpgetstringqueue.Count > 0)
        {
            httpgetstringqueue.TryDequeue(out HttpGetStringQueueInfo data);

			if (httpgetstringqueue.Count == 0 && HttpLoadingPanel.GetInstance ().transform != null) {
				HttpLoadingPanel.GetInstance ().Show (false);
			}
            data.action(data.html);
        }
    }


    /// <summary>
    /// Runs on a worker thread. It reads the whole body as UTF-8 and queues it, or queues "Error"
    /// on any exception so the callback still fires.
    /// </summary>
    private void GetResponseCallback(IAsyncResult asyncResult)
    {
        HttpGetStringQueueInfo data = (HttpGetStringQueueInfo)asyncResult.AsyncState;
        try
        {
            WebRequest request = data.request;
            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asyncResult);
            Stream responseStream = response.GetResponseStream();
            StreamReader httpStreamReader = new StreamReader(responseStream, Encoding.UTF8);
            string html = httpStreamReader.ReadToEnd();
            responseStream.Close();
            data.html = html;
            httpgetstringqueue.Enqueue(data);

        }
        catch (System.Exception e)
        {
            data.html = "Error";
            httpgetstringqueue.Enqueue(data);
            Debug.LogError("GetResponseCallback " + e.Message);
        }
    }
    /// <summary>
    /// Shifts the 1970-01-01 epoch into the local time zone, so subtracting it from a local time
    /// gives seconds since the epoch; for example, one hour after the epoch returns 3600.
    /// </summary>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }

    /// <summary>
    /// Despite its name, it hashes the UTF-8 bytes of the string itself. The 16-byte MD5 becomes 32
    /// lowercase hex characters, which are used as request tokens.
    /// </summary>
    public static string GetMD5HashFromFile(string input)
    {
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        // Convert the byte array to hexadecimal string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString().ToLower();
    }

    /// <summary>
    /// Resolves an account ID in three steps: a saved non-empty ID other than "0" returns at once;
    /// non-Android or internal-network builds get "0"; otherwise the server is queried by a
    /// persistent uid. getback is not called if the lookup or creation reports failure.
    /// </summary>
    public void toGetAccountID(Action<string> getback)
    {
		if (GameManager.GetInstance ().savedata.account.AccountID != null && GameManager.GetInstance ().savedata.account.AccountID != string.Empty && GameManager.GetInstance ().savedata.account.AccountID != "0") {
			getback.Invoke (GameManager.GetInstance ().savedata.account.AccountID);
			return;
		}
		if (Application.platform != RuntimePlatform.Android || GSDKpay.IsInternalNetwork)
        {
            getback.Invoke("0");
            return;
        }

		// A fresh GUID is used only when no cdk_uid is saved yet; it is then stored so that later
		// calls query the same server account.
		string uid = System.Guid.NewGuid () + string.Empty;
		if (GameManager.GetInstance ().savedata.account.cdk_uid != null && GameManager.GetInstance ().savedata.account.cdk_uid != string.Empty && GameManager.GetInstance ().savedata.account.cdk_uid != "0") {
			uid = GameManager.GetInstance ().savedata.account.cdk_uid;
		} else {
			GameManager.GetInstance ().savedata.SetCdkUid (uid);
		}
        try
        {
			GetInstance().getsave(uid, (JsonData doc) =>
                    {
                        if ((int)doc["staut"] == 1)
                        {
                            // A successful lookup with AccountID "-1" means no account row exists,
                            // so one is created under the same uid.
                            if ((string)doc["AccountID"] == "-1")
                            {
                                GetInstance().CreateNewCharacter(uid, (JsonData doc1) =>
                                {
                                    if ((int)doc1["staut"] == 1)
                                    {
                                        string aid = (string)doc1["AccountID"];
                                        if (aid != "-1")
                                        {
                                            GameManager.GetInstance().savedata.SetAccountID(aid);
                                            getback.Invoke(GameManager.GetInstance().savedata.account.AccountID);
                                        }
                                    }
                                });
                            }
                            else
                            {
                                string aid = (string)doc["AccountID"];
                                GameManager.GetInstance().savedata.SetAccountID(aid);
                                getback.Invoke(GameManager.GetInstance().savedata.account.AccountID);
                            }
                        }
                    });
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    ///获取账户
    public void getsave(string accountName, Action<JsonData> backAction)
    {
        // Returns without invoking backAction in internal-network mode.
        if (GSDKpay.IsInternalNetwork)
        {
            return;
        }
        JsonData returndate = new JsonData();
        // Default result on any failure: staut -1 and AccountID "-1". The reply handler updates
        // this object in place.
        returndate["staut"] = -1;
        returndate["AccountID"] = "-1";
        try
        {
            GetInstance().Init();
            int time = ConvertDateTimeInt(DateTime.Now);
            string key = GetInstance().key;
            Dictionary<string, string> where = new Dictionary<string, string>();
            where["AccountName"] = accountName;
            JsonData whereData = (JsonData)JsonMapper.ToJson(where);
            // Token is the MD5 of "account", the where-JSON, the timestamp and the key joined in
            // that order; the server side must build the same string.
            string testurl = "account" + whereData.ToString() + time + key;
            string token = GetMD5HashFromFile(testurl);
            string url = baseurl + "api/getdata1?TableName=account&Where=" + whereData.ToString() + "&time=" + time + "&token=" + token;
            Debug.Log(" getsave url:" + url);
            GetInstance().Get(url, (string doc) =>
                {
					Debug.Log(" getsave doc:" + doc);
                    if (doc.Equals("Error"))
                    {
                        backAction.Invoke(returndate);
                        return;
                    }
                    JsonData da = JsonMapper.ToObject(doc);
                    int staut = (int)da["status"];
                    if (staut == 1)
                    {
                        returndate["staut"] = 1;
                        // With status 1 and no rows, staut becomes 1 while AccountID stays "-1",
                        // which toGetAccountID reads as "create one".
                        if(da["data"].Count > 0)
                        {
                            string aid = da["data"][0]["AccountID"].ToString();
                            returndate["AccountID"] = aid;
                            Debug.Log("该账户已存在:" + aid);
                            backAction.Invoke(returndate);
                            
                        }
                        else
                        {
                            Debug.Log("没有账号");
                            backAction.Invoke(returndate);
                        }
                    }
                    else
                    {
                        Debug.Log("获取帐号失败");
                        backAction.Invoke(returndate);
                    }

                });
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            backAction.Invoke(returndate);
        }
    }

    /// <summary>
    /// Calls backAction only when the reply parses and its status is true; errors and a false
    /// status are dropped with no callback.
    /// </summary>
    public void GetNotice(Action<JsonData> backAction)
    {
        string url = baseurl + "api/getannounce?";
        GetInstance().Get(url, (string doc) =>
        {
            if (doc.Equals("Error"))
                return;
            JsonData da = JsonMapper.ToObject(doc);
            bool status = (bool)da["status"];
            if (status)
            {
                backAction.Invoke(da);
            }
            else
            {
                return;
            }

        });
    }

    /// <summary>
    /// 添加创建角色
    /// </summary>
    public void CreateNewCharacter(string accoutName, Action<JsonData> backAction)
    {
        // Like getsave, it returns without invoking backAction in internal-network mode.
        if (GSDKpay.IsInternalNetwork)
        {
            return;
        }
        JsonData returndate = new JsonData();
        returndate["staut"] = -1;
        returndate["AccountID"] = "-1";
        try
        {
            string time = ConvertDateTimeInt(DateTime.Now).ToString();
            string valstr = accoutName + time + key;
            // Token is the MD5 of the account name, the timestamp and the key.
            string token = GetMD5HashFromFile(valstr);
			string url = baseurl + "account/createrole?AccountName=" + accoutName + "&time=" + time + "&token=" + token;
			Debug.Log("提交创建新角色" + url);
			GetInstance().Get(url, (string doc) =>
                {
					Debug.Log("CreateNewCharacter doc:" + doc);
                    if (doc.Equals("Error"))
                    {
                        backAction.Invoke(returndate);
                        return;
                    }
                    JsonData da = JsonMapper.ToObject(doc);
                    int status = (int)da["status"];
                    // staut mirrors the server status, and AccountID changes from "-1" only on
                    // status 1, where it is read from data.accountID.
                    returndate["staut"] = status;
                    if (status == 1)//账户添加成功
                    {
                        string accountId = da["data"]["accountID"].ToString();
                        returndate["AccountID"] = accountId;
                        backAction.Invoke(returndate);
                    }
                    else if (status == -2)
                    {
                        Debug.Log("账户已存在");
                        backAction.Invoke(returndate);
                    }
                    else
                    {
                        backAction.Invoke(returndate);
                    }

                });
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            backAction.Invoke(returndate);
        }
    }
}
#endregion
