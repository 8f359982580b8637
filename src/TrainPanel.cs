/*
 * Training ground with one slot per unlockprice entry. The constructor creates the TrainPosUI
 * objects once, so they outlive the view. Init binds each one to its pos child. RefreshRedPoint
 * redraws the slots only while the panel is visible, and it sets the main menu's red point when
 * any training is over. Closing disposes the view and refreshes the main menu, and also TeamPanel
 * when it exists.
 */
using System.Collections.Generic;
using FairyGUI;

//训练场
public class TrainPanel : GPanelBase
{
    static TrainPanel _instance;
    public static TrainPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TrainPanel();
        }
        return _instance;
    }

    //各训练位解锁所需钻石
    public int[] unlockprice = new int[] { 0, 100, 200 };
    //各训练位，界面未打开时也在 (测试界面按它们完成训练)
    public List<TrainPosUI> posList = new List<TrainPosUI>();

    public TrainPanel()
    {
        for (int i = 0; i < unlockprice.Length; i++)
        {
            // Slot numbers start at 1, matching the pos child names.
            posList.Add(new TrainPosUI(i + 1));
        }
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

        List<TVBtnG> list = new List<TVBtnG>();
        for (int i = 0; i < unlockprice.Length; i++)
        {
            GComponent pos = c.GetChild("pos" + (i + 1)).asCom;
            list.Add(UIManager.GetInstance().AddTvBtnG(pos));
            posList[i].Init(pos);
        }
        control.refreshButtonsTable(list, list.Count, list.Count, 1, 0, 0);
    }

    public void RefreshPos()
    {
        foreach (TrainPosUI pos in posList)
        {
            pos.Refresh();
        }
    }

    //有训练结束时主界面训练按钮显示红点
    public void RefreshRedPoint()
    {
        if (gcom != null && gcom.visible)
        {
            RefreshPos();
        }
        SaveData save = GameManager.GetInstance().savedata;
        // The red point turns on when IsTrainOver reports any training's hero as finished.
        bool over = save.trainsaves.Exists(t => save.IsTrainOver(t.heroid));
        MainMenu.GetInstance().trainbtn.asCom.GetController("redpoint").selectedIndex = over ? 1 : 0;
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/train");
            GComponent panel = UIPackage.CreateObject("train", "TrainPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            RefreshPos();
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
            //训练改了等级：主界面和打开本界面的队伍界面刷新
            MainMenu.GetInstance().RefreshHero();
            // This uses Unity's object truth test, so TeamPanel is refreshed only while its
            // transform exists.
            if (TeamPanel.GetInstance().transform)
            {
                TeamPanel.GetInstance().RefreshAll();
            }
        }
    }
}
