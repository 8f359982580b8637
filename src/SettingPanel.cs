/*
 * Settings panel for cloud saves: it uploads the current save, shows the linked account and the
 * last save time, and restores a save by account. Upload and retrieval both go through
 * ServerSaveData and report through NoticePanel. Retrieval shows the cloud save in the AccountUI
 * block first. It overwrites the local save only after the player confirms. Show refreshes the
 * fields each time the panel opens, and closing removes the setting package and disposes the
 * panel.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using LitJson;

//设置 云存档:立即存档 存档账号和时间 按账号找回云存档
public class SettingPanel : GPanelBase
{
    static SettingPanel _instance;
    public static SettingPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SettingPanel();
        }
        return _instance;
    }

    GTextField account;
    GObject saveBtn;
    AccountUI cloud;

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject close = c.GetChild("CloseBtn");
        close.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(close);
        account = c.GetChild("account").asTextField;
        TVBtnG input = UIManager.GetInstance().AddTvBtnG(account);
        input.btntype = TVBtnG.btnType.INPUT;
        saveBtn = c.GetChild("saveBtn");
        saveBtn.onClick.Add(SaveBtn);
        GObject getBtn = c.GetChild("getBtn");
        getBtn.onClick.Add(GetListBtn);
        cloud = new AccountUI();
        cloud.Init(c.GetChild("cloud").asCom);
        List<TVBtnG> list = new List<TVBtnG> { input, UIManager.GetInstance().AddTvBtnG(getBtn), UIManager.GetInstance().AddTvBtnG(saveBtn) };
        control.refreshButtonsTable(list, list.Count, 1, list.Count, 0, 0);
    }

    void Refresh()
    {
        Account acc = GameManager.GetInstance().savedata.account;
        // The account field is filled only when the save has a cloud id; otherwise it is left as
        // it is.
        if (acc.saveid != 0) {
            account.text = acc.saveaccount;
        }
        // DateTime.MinValue marks a save that was never uploaded.
        gcom.GetChild("time").text = acc.autoSaveTime == DateTime.MinValue ? "未存档" : acc.autoSaveTime.ToString();
    }

    //立即云存档
    void SaveBtn()
    {
        HttpLoadingPanel.GetInstance().Show(true);
        ServerSaveData.GetInstance().UpdateSaveData((string result) => {
            // A reply of Error or a non-zero status counts as failure.
            if (result.Equals("Error") || (int)JsonMapper.ToObject(result)["status"] != 0) {
                NoticePanel.GetInstance().Refresh("云存档失败，请稍后再试！");
            } else {
                // The panel may have closed while the request was pending, so the fields are
                // refreshed only if it still exists.
                if (gcom != null) {
                    Refresh();
                }
                NoticePanel.GetInstance().Refresh("云存档成功！");
            }
        });
    }

    //找回云存档:取回输入的账号的存档 确认后覆盖本地存档 开始界面的找回存档按钮打开本界面(只能找回)
    public void GetListBtn()
    {
        // When this is called from outside while the panel is closed, it opens the panel with the
        // save button hidden, so only retrieval is offered.
        if (gcom == null || transform == null) {
            Show(true);
            saveBtn.visible = false;
        }
        string acc = account.text.Trim();
        if (acc == string.Empty) {
            NoticePanel.GetInstance().Refresh("请输入云存档账号");
            return;
        }
        HttpLoadingPanel.GetInstance().Show(true);
        ServerSaveData.GetInstance().GetSaveData(acc, (string result) => {
            JsonData jd = result.Equals("Error") ? null : JsonMapper.ToObject(result);
            // Error or any non-zero status, including status 1 for no save, gives the not-found
            // notice.
            if (jd == null || (int)jd["status"] != 0) {
                NoticePanel.GetInstance().Refresh("没有找到该账号的云存档！");
                return;
            }
            SaveData save = GameManager.GetInstance().savedata;
            cloud.Refresh(save.GetSaveFromNet(jd["data"]));
            // The trailing true preselects Cancel, so overwriting the local save takes a
            // deliberate choice.
            NoticePanel.GetInstance().Refresh("是否用该云存档覆盖本地存档？", true, () => {
                save.RestoreSave(jd["data"]);
                UIManager.GetInstance().RefershAccount();
                NoticePanel.GetInstance().Refresh("云存档已恢复！");
            }, true);
        });
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null) {
            UIPackage.AddPackage("ui/setting");
            GComponent c = UIPackage.CreateObject("setting", "SettingPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b) {
            Refresh();
            UIControlG.GetInstance().addUI(transform.gameObject);
        } else {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/setting");
            Dispose();
        }
    }
}
