/*
 * Shows the arena defeat screen as a singleton panel that is built from the "arena" package
 * whenever it has no component. The panel has a single back button, which also serves as the
 * remote's back key. Pressing it hides the panel and hands over to
 * BattleManager.EndAIBattle(false). That call records the loss if it is still pending and returns
 * to the main menu.
 */
using System.Collections.Generic;
using FairyGUI;

//竞技场战斗失败: 返回时减一颗段位星, 回主界面重开竞技场 (可能推荐礼包)
public class AILosePanel : GPanelBase
{
    static AILosePanel _instance;
    public static AILosePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AILosePanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject backbtn = c.GetChild("BackBtn");
        backbtn.onClick.Add(BackBtn);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(backbtn);
        control.refreshButtonsTable(new List<TVBtnG> { control.backBtn }, 1);
    }

    void BackBtn()
    {
        Show(false);
        BattleManager.GetInstance().EndAIBattle(false);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            GComponent panel = UIPackage.CreateObject("arena", "AILosePanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            panel.sortingOrder = 499;
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);

        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // Hiding disposes the component, so the next Show(true) creates and initialises it
            // again.
            Dispose();
        }
    }
}
