/*
 * Shows the battle result as a singleton panel from the "battle" package. Refresh opens it, sets
 * the "c1" controller to 0 for a win or 1 for a loss and "star" to the star count, and fills up to
 * three reward slots. The Next button appears only on a win. NextBtn moves currentlevel on to the
 * following level after a level win, then does what BackBtn does. BackBtn closes the panel; arena
 * wins go to EndAIBattle(true), and other battles clear the stage and unload back to the main
 * menu.
 */
using System.Collections.Generic;
using FairyGUI;

//战斗结果：胜负、星数、奖励
public class BattleWinPanel : GPanelBase
{
    static BattleWinPanel _instance;
    public static BattleWinPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattleWinPanel();
        }
        return _instance;
    }

    ControlUITVG control;
    /// <summary>
    /// Order [Next, Back] matters: the starting x in Refresh picks from it.
    /// </summary>
    List<TVBtnG> buttons = new List<TVBtnG>();
    List<RewardItem> items = new List<RewardItem>();
    bool win;

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject nextbtn = c.GetChild("NextBtn");
        nextbtn.onClick.Add(NextBtn);
        GObject backbtn = c.GetChild("BackBtn");
        backbtn.onClick.Add(BackBtn);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(backbtn);
        buttons = new List<TVBtnG> { UIManager.GetInstance().AddTvBtnG(nextbtn), control.backBtn };
        // Init runs again whenever the panel is rebuilt after Dispose, so the slots are rebuilt
        // from scratch.
        items.Clear();
        for (int i = 1; i <= 3; i++)
        {
            RewardItem item = new RewardItem();
            item.Init(c.GetChild("item" + i).asCom);
            items.Add(item);
        }
    }

    public void Refresh(bool win, int star, List<Reward> rewards)
    {
        Show(true);
        this.win = win;
        SetControllerState("c1", win ? 0 : 1);
        SetControllerState("star", star);
        for (int i = 0; i < items.Count; i++)
        {
            // For example, with two rewards slots 1 and 2 show and slot 3 is hidden; rewards past
            // the third are not shown.
            items[i].gcom.visible = i < rewards.Count;
            if (i < rewards.Count)
            {
                items[i].Refresh(rewards[i]);
            }
        }
        buttons[0].gobj.visible = win;
        // Two buttons in one row; x = 0 starts on Next after a win, x = 1 on Back after a loss.
        control.refreshButtonsTable(buttons, buttons.Count, buttons.Count, 1, win ? 0 : 1);
    }

    //胜利后回到地图时选中下一关
    void NextBtn()
    {
        BattleManager bm = BattleManager.GetInstance();
        if (win && bm.battletype == BattleType.LEVEL)
        {
            LocalData local = GameManager.GetInstance().localdata;
            // Uses the first id from GetNextLevel; if no level has that id, Find leaves
            // currentlevel null.
            int next = local.GetNextLevel(bm.currentlevel.id)[0];
            bm.currentlevel = local.levels.Find(l => l.id == next);
        }
        BackBtn();
    }

    public void BackBtn()
    {
        Show(false);
        // Arena battles reach this panel only on a win, so true is passed; arena losses use
        // AILosePanel.
        if (BattleManager.GetInstance().battletype == BattleType.AI)
        {
            BattleManager.GetInstance().EndAIBattle(true);
            return;
        }
        BattleManager.GetInstance().EndBattle();
        LoadingPanel.GetInstance().UnloadScene(() => MainMenu.GetInstance().Show(true));
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            if (!b)
            {
                return;
            }
            UIPackage.AddPackage("ui/battle");
            GComponent c = UIPackage.CreateObject("battle", "BattleWinPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(gameObject);
            Dispose();
        }
    }
}
