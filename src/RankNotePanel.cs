/*
 * Explains the arena ranks. When the view is created, Init writes one line per rank with its name
 * and its reward descriptions. Show creates the view from the arena package, which must already be
 * loaded, and disposes it on close.
 */
using FairyGUI;

//段位说明: 各段位和首次到达的奖励
public class RankNotePanel : GPanelBase
{
    static RankNotePanel _instance;
    public static RankNotePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RankNotePanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

        string note = "";
        foreach (RankInfo rank in GameManager.GetInstance().localdata.ranks)
        {
            // Each line reads as the name, the separator and the rewards separated by spaces, then
            // a newline. A rank with no rewards gets only its name.
            note += rank.name + "：";
            foreach (Reward reward in rank.rewardlist)
            {
                note += " " + reward.GetDescribe();
            }
            note += "\n";
        }
        c.GetChild("note").text = note;
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            GComponent panel = UIPackage.CreateObject("arena", "RankNotePanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        //竞技场指引打开的说明: 打开后继续指引, 指引结束时关闭说明
        openAct = GuideArena.GetInstance().guideOver ? null : (System.Action)GuideArena.GetInstance().GoOnGuide;
        base.Show(b);

        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
}
