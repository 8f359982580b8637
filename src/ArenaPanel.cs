using System.Collections.Generic;
using FairyGUI;

//竞技场: 段位 星星 最高段位, 挑战 阵容 段位说明
public class ArenaPanel : GPanelBase
{
    static ArenaPanel _instance;
    public static ArenaPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ArenaPanel();
        }
        return _instance;
    }

    public ControlUITVG control;
    RankUI rankUI = new RankUI();

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

        GObject battlebtn = c.GetChild("BattleBtn");
        battlebtn.onClick.Add(BattleBtn);
        GObject teambtn = c.GetChild("TeamBtn");
        teambtn.onClick.Add(() => { TeamPanel.GetInstance().Show(true); });
        GObject notebtn = c.GetChild("NoteBtn");
        notebtn.onClick.Add(ShowDes);
        List<TVBtnG> list = new List<TVBtnG>();
        list.Add(UIManager.GetInstance().AddTvBtnG(battlebtn));
        list.Add(UIManager.GetInstance().AddTvBtnG(teambtn));
        list.Add(UIManager.GetInstance().AddTvBtnG(notebtn));
        control.refreshButtonsTable(list, list.Count, list.Count, 1, 0, 0);
        //阵容界面等关闭后回到竞技场
        control.onPanelBack = Refresh;

        rankUI.Init(c.GetChild("rank").asCom);
    }

    void Refresh()
    {
        gcom.visible = true;
        rankUI.Refresh(true, 2);
        gcom.GetChild("highest").text = "最高段位：" + GameManager.GetInstance().localdata.GetRankInfo(GameManager.GetInstance().savedata.account.highestRank).name;
    }

    void BattleBtn()
    {
        if (GameManager.GetInstance().TeamIsEmpty())
        {
            NoticePanel.GetInstance().Refresh("至少上阵1个战娘才能\n参加战斗！", false, null, false, false);
        }
        else
        {
            ChooseEnemyPanel.GetInstance().Show(true);
        }
    }

    //段位说明
    public void ShowDes()
    {
        RankNotePanel.GetInstance().Show(true);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/arena");
            GComponent panel = UIPackage.CreateObject("arena", "ArenaPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);

        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
            Refresh();
            //首次到达新的最高段位: 领取段位宝箱
            if (GameManager.GetInstance().savedata.account.rank > GameManager.GetInstance().savedata.account.highestRank)
            {
                RankBoxPanel.GetInstance().Refresh();
            }
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
}
