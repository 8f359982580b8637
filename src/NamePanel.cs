/*
 * Lets the player enter a nickname. OkClick trims the input. If the result is empty, it shows a
 * notice and leaves the panel open; otherwise it stores the name in the save and closes. Show
 * builds the view from the name package on first use and draws it above ordinary panels. On
 * closing, it removes the package and disposes the panel.
 */
using System.Collections.Generic;
using FairyGUI;

//起名 新手引导中输入名字
public class NamePanel : GPanelBase
{
    static NamePanel _instance;
    public static NamePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NamePanel();
        }
        return _instance;
    }

    GTextField nickname;

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        nickname = c.GetChild("name").asTextField;
        TVBtnG input = UIManager.GetInstance().AddTvBtnG(nickname);
        input.btntype = TVBtnG.btnType.INPUT;
        GObject ok = c.GetChild("OkBtn");
        ok.onClick.Add(OkClick);
        // The input field and the OK button together make up the remote-control navigation table.
        control.refreshButtonsTable(new List<TVBtnG> { input, UIManager.GetInstance().AddTvBtnG(ok) }, 2, 1, 2, 0, 0);
    }

    void OkClick()
    {
        string s = nickname.text.Trim();
        if (s == string.Empty) {
            NoticePanel.GetInstance().Refresh("名字不能为空！");
            return;
        }
        GameManager.GetInstance().savedata.SetNickName(s);
        Close();
    }

    public override void Show(bool b)
    {
        // The view is rebuilt whenever gcom or transform is missing, which lets the singleton open
        // again after Dispose.
        if (gcom == null || transform == null) {
            UIPackage.AddPackage("ui/name");
            GComponent c = UIPackage.CreateObject("name", "NamePanel").asCom;
            GRoot.inst.AddChild(c);
            c.sortingOrder = 500;
            Init(c);
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b) {
            UIControlG.GetInstance().addUI(transform.gameObject);
        } else {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/name");
            Dispose();
        }
    }
}
