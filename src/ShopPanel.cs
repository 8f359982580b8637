/*
 * Runs the shop screen: it builds six ShopIcon tiles from the first six pay products, lays out
 * remote navigation differently per channel, and offers a button to recover unconfirmed orders.
 * BuDan sends each eligible saved order to the SDK check and callback grants or marks the result.
 * GetNoticeWord and GetTargetAct choose the same product when the player lacks coins or diamonds,
 * one giving the prompt text and the other the purchase action, so their choice logic must stay
 * alike.
 */
using FairyGUI;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopPanel : GPanelBase
{
    private static ShopPanel _instance;
    private GObject buDanBtn;

    public ShopPanel()
    {
    }

    /// <summary>
    /// Walks the saved pay records from last to first, skipping ones already sent, ones with a
    /// count of 3 or more, and ones without an order id.
    /// </summary>
    private void BuDan()
    {
        Debug.Log("点击补单~~~~~~~" + GameManager.GetInstance().savedata.paystrList.Count);
        for (int i = GameManager.GetInstance().savedata.paystrList.Count - 1; i >= 0; i--)
        {
            if (!GameManager.GetInstance().savedata.paystrList[i].hasSendMessage)
            {
                if (GameManager.GetInstance().savedata.paystrList[i].count < 3)
                {
                    if (!string.IsNullOrEmpty(GameManager.GetInstance().savedata.paystrList[i].orderid))
                    {
                        Debug.Log("开始补单~~~orderid:" + GameManager.GetInstance().savedata.paystrList[i].orderid);
                        // The record is flagged as in progress before the asynchronous check
                        // starts; callback clears the flag when the result arrives.
                        GameManager.GetInstance().savedata.UpdatePayStatus(GameManager.GetInstance().savedata.paystrList[i].orderid, true);
                        GSDK.Instance.StartCheckOrderAsync(GameManager.GetInstance().savedata.paystrList[i].orderid, result => callback(result));
                    }
                }
            }
        }
    }

    /// <summary>
    /// On a correct order with a non-empty id, it finds the product id of the first matching
    /// record, deletes the record and reports a purchase of that product; any other status is
    /// recorded through UpdatePayStr with 1.
    /// </summary>
    private void callback(CheckOrderResultInfo result)
    {
        Debug.Log(string.Concat(new object[] { "收到回调", result.Status, "订单号", result.Order }));
        GameManager.GetInstance().savedata.UpdatePayStatus(result.Order, false);
        if (result.Status == ECheckOrderResultStatus.OrderCORRECT)
        {
            Debug.Log("验证成功，发货: " + result.Order);
            if (result.Order != string.Empty)
            {
                // Stays empty when no saved record matches the order, and is still passed on.
                string propid = string.Empty;
                foreach (paystrInfo ps in GameManager.GetInstance().savedata.paystrList)
                {
                    if (ps.orderid == result.Order)
                    {
                        propid = ps.propid;
                        break;
                    }
                }
                GameManager.GetInstance().savedata.DeletePayStr(result.Order);
                PayInfo info = new PayInfo();
                info.PropID = propid;
                GSDKpay.GetInstance().BuySuccess(info);
            }
        }
        else
        {
            GameManager.GetInstance().savedata.UpdatePayStr(result.Order, 1);
            Debug.Log(string.Format("验证失败 {0} {1}", result.Status, (int)result.Status));
        }
    }

    /// <summary>
    /// For type 1 it picks, among the first six products, the one with the fewest coins that still
    /// covers cha, starting from product 5; other types do the same with diamonds starting from
    /// product 2. With coin amounts 100000, 300000 and 800000 for products 0 to 2 and 1000000 for
    /// product 5, a cha of 250000 picks product 1.
    /// </summary>
    public string GetNoticeWord(int type, int cha)
    {
        string noticeword = string.Empty;
        if (type == 1)
        {
            PayProp temppay = GSDKpay.GetInstance().myPayPropList[5];
            for (int i = 0; i < GSDKpay.GetInstance().myPayPropList.Count; i++)
            {
                // The starting product is kept when no cheaper product covers cha, even if it does
                // not cover cha itself.
                if (((i < 6) && (GSDKpay.GetInstance().myPayPropList[i].addCoin >= cha)) && (GSDKpay.GetInstance().myPayPropList[i].addCoin < temppay.addCoin))
                {
                    temppay = GSDKpay.GetInstance().myPayPropList[i];
                }
            }
            noticeword = string.Concat(new object[] { "金币不足\n是否花费", temppay.ExchangePrice, temppay.ExchangeName, "购买\n<img src = 'ui://Lib/UI_ZJM_jb'width='40' height='40'/>x", temppay.addCoin });
        }
        else
        {
            PayProp temppay = GSDKpay.GetInstance().myPayPropList[2];
            for (int i = 0; i < GSDKpay.GetInstance().myPayPropList.Count; i++)
            {
                if (((i < 6) && (GSDKpay.GetInstance().myPayPropList[i].addDiamond >= cha)) && (GSDKpay.GetInstance().myPayPropList[i].addDiamond < temppay.addDiamond))
                {
                    temppay = GSDKpay.GetInstance().myPayPropList[i];
                }
            }
            noticeword = string.Concat(new object[] { "钻石不足\n是否花费", temppay.ExchangePrice, temppay.ExchangeName, "购买\n<img src='ui://Lib/UI_ZJM_zs'width='40' height='40'/>x", temppay.addDiamond });
        }
        return noticeword;
    }

    /// <summary>
    /// Uses the same choice as GetNoticeWord so the action pays for the product named in the
    /// prompt.
    /// </summary>
    public Action GetTargetAct(int type, int cha)
    {
        PayProp temppay = null;
        if (type == 1)
        {
            temppay = GSDKpay.GetInstance().myPayPropList[5];
            for (int i = 0; i < GSDKpay.GetInstance().myPayPropList.Count; i++)
            {
                if (((i < 6) && (GSDKpay.GetInstance().myPayPropList[i].addCoin >= cha)) && (GSDKpay.GetInstance().myPayPropList[i].addCoin < temppay.addCoin))
                {
                    temppay = GSDKpay.GetInstance().myPayPropList[i];
                }
            }
        }
        else
        {
            temppay = GSDKpay.GetInstance().myPayPropList[2];
            for (int i = 0; i < GSDKpay.GetInstance().myPayPropList.Count; i++)
            {
                if (((i < 6) && (GSDKpay.GetInstance().myPayPropList[i].addDiamond >= cha)) && (GSDKpay.GetInstance().myPayPropList[i].addDiamond < temppay.addDiamond))
                {
                    temppay = GSDKpay.GetInstance().myPayPropList[i];
                }
            }
        }
        // The chosen product is captured, so the action pays for it whenever it is invoked later.
        Action tempact = delegate {
            GSDKpay.GetInstance().CallPay(temppay.id, new Action<PayInfo, PayResultInfo>((payinfo, payresult) => {
            }));
        };
        return tempact;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(this.Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
        List<TVBtnG> controlBtns = new List<TVBtnG>();
        // The recovery button is added to the navigation list four times so it fills four list
        // slots ahead of the product buttons.
        this.buDanBtn = this.gcom.GetChild("budan");
        TVBtnG btg = UIManager.GetInstance().AddTvBtnG(this.buDanBtn);
        btg.AppointDownBtn = 8;
        this.buDanBtn.onClick.Add(new EventCallback0(this.BuDan));
        controlBtns.Add(btg);
        controlBtns.Add(btg);
        controlBtns.Add(btg);
        controlBtns.Add(btg);
        // Tile i is bound to product i - 1, so the pay product list needs at least six entries.
        for (int i = 1; i <= 6; i++)
        {
            GObject button = this.gcom.GetChild("button" + i);
            TVBtnG tvBtn = UIManager.GetInstance().AddTvBtnG(button);
            ShopIcon icon = new ShopIcon {
                Index = i
            };
            icon.Init(button.asCom);
            icon.Refresh(GSDKpay.GetInstance().myPayPropList[i - 1]);
            if ((i == 5) || (i == 6))
            {
                // Tiles 5 and 6 set their up navigation target to 1.
                tvBtn.AppointUpBtn = 1;
            }
        }
        // On this channel only four tiles join navigation: 4 + 4 = 8 entries with 4 and 2 passed
        // to refreshButtonsTable; elsewhere 4 + 8 = 12 entries with 4 and 3.
        if (GSDK.Instance.GSDKChannelName == "AheGameTV")
        {
            this.SetControllerState("c2", 1);
            // Components are fetched after the loop above has passed every tile through AddTvBtnG.
            controlBtns.Add(this.gcom.GetChild("button" + 4).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 5).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 1).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 2).displayObject.gameObject.GetComponent<TVBtnG>());
            control.refreshButtonsTable(controlBtns, controlBtns.Count, 4, 2, 0, 1);
        }
        else
        {
            controlBtns.Add(this.gcom.GetChild("button" + 3).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 6).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 5).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 4).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 3).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 6).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 2).displayObject.gameObject.GetComponent<TVBtnG>());
            controlBtns.Add(this.gcom.GetChild("button" + 1).displayObject.gameObject.GetComponent<TVBtnG>());
            control.refreshButtonsTable(controlBtns, controlBtns.Count, 4, 3, 0, 1);
        }
        // The recovery group is shown only when order checking is on.
        if (!GSDKpay.IsCheckOrder)
        {
            this.gcom.GetChild("budanGroup").visible = false;
        }
        else
        {
            this.gcom.GetChild("budanGroup").visible = true;
        }
        AccountUI accountUI = new AccountUI();
        accountUI.Init(this.gcom.GetChild("account").asCom);
        UIManager.GetInstance().accountlist.Add(accountUI);
    }

    public override void Show(bool b)
    {
        if ((this.gcom == null) || (this.transform == null))
        {
            UIPackage.AddPackage("ui/shop");
            GComponent panel = UIPackage.CreateObject("shop", "ShopPanel").asCom;
            GRoot.inst.AddChild(panel);
            this.Init(panel);
            this.gcom.fairyBatching = true;
            this.gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            // Opening the shop hides the main menu; hiding the shop here does not show it again.
            MainMenu.GetInstance().gcom.visible = false;
            UIControlG.GetInstance().addUI(base.transform.gameObject);
            if (UIManager.GetInstance())
            {
                UIManager.GetInstance().RefershAccount();
            }
        }
        else
        {
            UIControlG.GetInstance().closeUI(base.transform.gameObject);
            UIPackage.RemovePackage("ui/shop");
            this.Dispose();
        }
    }

    public static ShopPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ShopPanel();
        }
        return _instance;
    }
}
