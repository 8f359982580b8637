/*
 * Client for cloud saves. UpdateSaveData first asks for the account id, then posts the whole save
 * as form fields with both values URL-escaped. GetSaveData fetches a save by account and passes
 * the raw reply through.
 */
using System;
using LitJson;

//云存档 把存档发给游戏服务器 或从服务器取回
public class ServerSaveData
{
    static ServerSaveData _instance;
    public static ServerSaveData GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ServerSaveData();
        }
        return _instance;
    }

    string baseurl = "http://gateway.example/";

    //以账户ID为云存档账号发送整个存档 服务器保存后回答 {"status":0,"SaveID":n} 网络失败时为 "Error"
    public void UpdateSaveData(Action<string> callback)
    {
        testHttp.GetInstance().toGetAccountID((string accountid) => {
            SaveData save = GameManager.GetInstance().savedata;
            testHttp.GetInstance().Post(baseurl + "api/savedata", "Account=" + Uri.EscapeDataString(accountid) + "&Data=" + Uri.EscapeDataString(save.GetAllSaveData()), (string result) => {
                JsonData jd = result.Equals("Error") ? null : JsonMapper.ToObject(result);
                // Only a successful reply records the save id, account and auto-save time. The
                // callback gets the raw text in every case, including Error.
                if (jd != null && (int)jd["status"] == 0) {
                    save.SetSaveID((int)jd["SaveID"]);
                    save.SetSaveAccount(accountid);
                    save.RefreshAutoSaveTime();
                }
                callback(result);
            });
        });
    }

    //取回云存档账号account的存档 回答 {"status":0,"data":存档} 没有时status为1
    public void GetSaveData(string account, Action<string> callback)
    {
        testHttp.GetInstance().Get(baseurl + "api/getsavedata?Account=" + Uri.EscapeDataString(account), callback);
    }
}
