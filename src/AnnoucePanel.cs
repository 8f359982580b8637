/*
 * Shows server announcements in a full-screen panel from the "Lib" package, built on demand and
 * disposed when hidden. Refresh does nothing unless the start panel currently has a component.
 * Otherwise it opens the panel and writes every announcement into the "content" text. The close
 * button is also the remote's back button.
 */
using System.Collections.Generic;
using FairyGUI;

//公告 开始界面从服务器取到的公告 标题和内容
public class AnnoucePanel : GPanelBase
{
    static AnnoucePanel _instance;
    public static AnnoucePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AnnoucePanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject close = c.GetChild("CloseBtn");
        close.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(close);
        control.refreshButtonsTable(new List<TVBtnG> { control.backBtn }, 1);
    }

    //只在开始界面弹出 已进入游戏时不再弹出(主界面会接管遥控器) 公告仍在主界面滚动
    public void Refresh(List<Annouce> annoucelist)
    {
        if (StartPanel.GetInstance().gcom == null) {
            return;
        }
        Show(true);
        List<string> texts = new List<string>();
        foreach (Annouce a in annoucelist) {
            texts.Add(a.title + "\n" + a.content);
        }
        // For entries (A, a) and (B, b) the text is "A\na\n\nB\nb". An empty list leaves the text
        // empty.
        gcom.GetChild("content").text = string.Join("\n\n", texts);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null) {
            UIPackage.AddPackage("ui/Lib");
            GComponent c = UIPackage.CreateObject("Lib", "AnnoucePanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            c.MakeFullScreen();
        }
        base.Show(b);
        if (b) {
            UIControlG.GetInstance().addUI(transform.gameObject);
        } else {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
}
