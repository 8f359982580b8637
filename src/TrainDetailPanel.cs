/*
 * Shows one hero in training with the target level and a live countdown. The player can finish
 * early for diamonds or open StrongPanel. Refresh takes the end time from the training start plus
 * the summed training minutes, takes the price from LocalData, and then updates the view once. A
 * MonoComponent on the view calls Update every frame, and Update closes the panel when time runs
 * out. Complete is the shared finish path: it marks the training over, raises the hero to the
 * target level and shows the result.
 */
using System;
using System.Collections.Generic;
using FairyGUI;

//训练中的战娘：目标等级、剩余时间、快速完成、变强
public class TrainDetailPanel : GPanelBase
{
    static TrainDetailPanel _instance;
    public static TrainDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TrainDetailPanel();
        }
        return _instance;
    }

    public GObject quickbtn;
    TrainSave trainsave;
    HeroSave herosave;
    DateTime endtime;
    int price;

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
        quickbtn = c.GetChild("QuickBtn");
        quickbtn.onClick.Add(() => QuickBtnAction(false));
        GObject strongbtn = c.GetChild("StrongBtn");
        strongbtn.onClick.Add(StrongBtn);
        List<TVBtnG> list = new List<TVBtnG>();
        list.Add(UIManager.GetInstance().AddTvBtnG(quickbtn));
        list.Add(UIManager.GetInstance().AddTvBtnG(strongbtn));
        control.refreshButtonsTable(list, list.Count, list.Count, 1, 0, 0);
        c.displayObject.gameObject.AddComponent<MonoComponent>().OnUpdate = Update;
    }

    public void Refresh(TrainSave _trainsave)
    {
        Show(true);
        if (Guide04.GetInstance().transform != null && Guide04.GetInstance().guideOver == false)
        {
            // GoOnGuide removes itself after running, so the guide advances once for each
            // subscription.
            openAct += GoOnGuide;
        }
        trainsave = _trainsave;
        herosave = GameManager.GetInstance().savedata.GetHeroSave(trainsave.heroid);
        HeroInfo info = herosave.GetInfo();
        LocalData localdata = GameManager.GetInstance().localdata;
        // traintime is parsed as a date string. For example, 90 training minutes from level 3 to 5
        // put endtime 1.5 hours after the start.
        endtime = DateTime.Parse(trainsave.traintime).AddMinutes(localdata.GetHeroUpdateTime(herosave.lv, trainsave.targetlv));
        price = localdata.GetTrainPrice(herosave.lv, trainsave.targetlv);
        gcom.GetChild("name").text = info.name;
        gcom.GetChild("icon").icon = "ui://Lib/" + info.icon;
        gcom.GetChild("monster").icon = "ui://Lib/" + localdata.GetMonsterInfo(trainsave.monsterid).icon;
        gcom.GetChild("lv").text = "Lv" + herosave.lv + "→Lv" + trainsave.targetlv;
        quickbtn.text = price + "钻石快速完成";
        Update();
    }

    private void GoOnGuide()
    {
        Guide04.GetInstance().GoOnGuide();
        openAct -= GoOnGuide;
    }

    void Update()
    {
        TimeSpan left = endtime - DateTime.Now;
        if (gcom == null)//本帧已关闭
        {
            return;
        }
        // When the time runs out, the panel closes and the red point is refreshed, without calling
        // Complete.
        if (left.TotalSeconds <= 0)
        {
            Close();
            TrainPanel.GetInstance().RefreshRedPoint();
            return;
        }
        // The hours come from TotalHours, so they can go past 23. For example, 26 h 5 m 9 s shows
        // as 26:05:09.
        gcom.GetChild("time").text = ((int)left.TotalHours).ToString("00") + left.ToString(@"\:mm\:ss");
    }

    //快速完成：花钻石，引导中免费
    public void QuickBtnAction(bool free)
    {
        // When free is false, the price must pass GameManager.IsMoneyEnough. The panel closes
        // before Complete runs.
        if (free || GameManager.GetInstance().IsMoneyEnough(2, price, true))
        {
            Close();
            Complete(trainsave);
        }
    }

    private void StrongBtn()
    {
        // The record is kept in a local, so the callback still refers to this training after the
        // panel closes.
        TrainSave train = trainsave;
        Close();
        //变强到目标等级后训练位空出
        StrongPanel.GetInstance().closeAct = () =>
        {
            if (herosave.lv >= train.targetlv)
            {
                GameManager.GetInstance().savedata.SetTrainOver(train.id);
                TrainPanel.GetInstance().RefreshRedPoint();
            }
        };
        StrongPanel.GetInstance().Refresh(herosave.GetInfo(), train.targetlv);
    }

    //测试面板：免费完成
    public void CeshiQuickComplete(TrainSave _trainsave)
    {
        Complete(_trainsave);
    }

    //训练结束：升到目标等级
    public void Complete(TrainSave _trainsave)
    {
        SaveData save = GameManager.GetInstance().savedata;
        HeroSave hero = save.GetHeroSave(_trainsave.heroid);
        // The old level is read before UpToLvHeroSave so that TrainHeroPanel can show the change.
        int oldlv = hero.lv;
        save.SetTrainOver(_trainsave.id);
        save.UpToLvHeroSave(hero.id, _trainsave.targetlv);
        TrainPanel.GetInstance().RefreshRedPoint();
        TrainHeroPanel.GetInstance().Refresh(hero, oldlv);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/train");
            GComponent panel = UIPackage.CreateObject("train", "TrainDetailPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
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
            Dispose();
        }
    }
}
