/*
 * Lets the player pick a hero, either for a team slot or for a training ground. Init fills a
 * scrolling grid with icon buttons and registers them for key navigation. RefreshByTeam and
 * RefreshByTrain each choose the heroes to offer, show the panel and select the first button.
 * ChooseHero keeps the detail view and the scroll arrows in step with the selected button.
 * ClickHero sends the choice to the team panel or to the stored training callback. Closing
 * disposes the panel and removes its UI package, so each refresh rebuilds it through Show and
 * Init.
 */
using UnityEngine;
using FairyGUI;
using System.Collections.Generic;
using System;
using Spine.Unity;

public class ChooseHeroPanel : GPanelBase
{
    GList list;
    /// <summary>
    /// Detail view for the hero currently selected in the grid.
    /// </summary>
    HeroDetail teamdetail = new HeroDetail();
    public List<ChooseHeroBtn> btnlist = new List<ChooseHeroBtn>();
    /// <summary>
    /// Set by the last Refresh call; ClickHero uses it to decide where a click goes.
    /// </summary>
    ChooseHeroType type;

    /// <summary>
    /// Card showing the slot being filled, and for a team slot, the hero currently in it.
    /// </summary>
    GComponent teamcurrent;//退出队伍
    /// <summary>
    /// Training callback from RefreshByTrain, called with the chosen hero's id.
    /// </summary>
    System.Action<int> action;
    static ChooseHeroPanel _instance;

    public static ChooseHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChooseHeroPanel();
        }
        return _instance;
    }

    

    public override void Init(GComponent c)
    {
        base.Init(c);
        // Init runs again after each Dispose, so stale wrappers from the old panel are dropped
        // here.
        btnlist.Clear();
       ControlUITVG vg = c.displayObject.gameObject.AddComponent<ControlUITVG>();
      
        //返回按钮
        {
            GObject closeBtn = c.GetChild("CloseBtn");
            closeBtn.onClick.Add(Close);
           vg.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
        }
        teamdetail.Init(c.GetChild("teamdetail").asCom);
        teamcurrent = c.GetChild("teamcurrent").asCom;
        List<TVBtnG> listbtn = new List<TVBtnG>();
        List<HeroSave> herolist = GameManager.GetInstance().savedata.herolist;
        list = gcom.GetChild("herolist").asList;
        // The button count is rounded up to a whole number of rows of 6, with a minimum of 12. For
        // example, 13 heroes give 13 + (6 - 1) = 18 buttons, 12 heroes stay at 12, and 4 heroes
        // round to 6 and are then raised to 12.
        int listCount = herolist.Count % 6 == 0?herolist.Count : herolist.Count + (6 - herolist.Count % 6);
        if (listCount < 12)
        {
            listCount = 12;
        }
        for (int i = 0; i < listCount; i++)
        {
            GObject btn = UIPackage.CreateObject("main", "heroicon");
            listbtn.Add(UIManager.GetInstance().AddTvBtnG(btn));
            list.AddChild(btn);
            ChooseHeroBtn item = new ChooseHeroBtn();
            item.Init(btn.asCom);
            btnlist.Add(item);
        }
        list.scrollItemToViewOnClick = true;
        list.foldInvisibleItems = true;
        vg.IrregularArray = true;
        // The same count is passed for both button-table arguments.
        vg.refreshButtonsTable(listbtn, listCount, listCount, 1, 0, 0);

        GameObject l = Instantiate(Resources.Load("hylm/scene/scene1")) as GameObject;
        GoWrapper lw = new GoWrapper(l);
        gcom.GetChild("back").asGraph.SetNativeObject(lw);
    }

    /// <summary>
    /// The positions are read only for labels; choosehid is the hero already in the slot, or 0 or
    /// less if the slot is empty.
    /// </summary>
    public void RefreshByTeam(int choosepos,int choosehid)
    {
        type = ChooseHeroType.TEAM;
        List<HeroSave> shows = GameManager.GetInstance().GetMyHeroList(type);
        // With one hero or fewer on offer while the team already has members, the player is
        // offered the summon panel instead, and this panel never opens.
        if (shows.Count <= 1&&GameManager.GetInstance().savedata.GetTeamCount()>0)
        {
            NoticePanel.GetInstance().Refresh("没有其他战斗娘可以上阵,是否前往召唤?", true, () => { PubPanel.GetInstance().Show(true); });
            return;
        }
        // Show(true) builds the panel if needed, which creates btnlist and teamcurrent used below.
        Show(true);
        SetControllerState("c1", 0);
        int nowshowIndex = 0;
        // Buttons are filled in order, but the hero already in the slot is skipped. Its button is
        // hidden and nowshowIndex does not advance, so the next hero takes that same button. For
        // example, with heroes A, B and C and B in the slot, the buttons show A, C and then empty.
        for (int i = 0; i < btnlist.Count; i++)
        {
            if (i < shows.Count)
            {
                if(choosehid == shows[i].id)
                {
                    btnlist[nowshowIndex].Show(false);
                    continue;
                }
                btnlist[nowshowIndex].Refresh(shows[i], type);
            }
            else
            {
                btnlist[nowshowIndex].Show(false);
            }
            nowshowIndex++;
        }
        // Hides any buttons left over after the skipped hero shifted the rest forward.
        for (int i = nowshowIndex; i < btnlist.Count; i++)
        {
            btnlist[i].Show(false);
        }
        if (choosehid>0)
        {
            // Controller c1 picks the card layout: 0 is an empty team slot, 1 an occupied team
            // slot, 2 a training ground.
            teamcurrent.GetController("c1").SetSelectedIndex(1);
            HeroInfo info = GameManager.GetInstance().localdata.GetHeroInfo(choosehid);
            HeroSave save = GameManager.GetInstance().savedata.GetHeroSave(choosehid);
            teamcurrent.GetController("c2").selectedIndex = (int)info.quality;
            GGraph icong = teamcurrent.GetChild("icon").asGraph;
            GameObject go = Instantiate(Resources.Load("hylm/hero0" + info.id)) as GameObject;
            // Only the child object named skeleton is wrapped into the card; the instantiated root
            // is destroyed after wrapping.
            SkeletonAnimation spine = go.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
            spine.transform.localScale = new Vector3(100, 100, 100);
            spine.state.SetAnimation(0, "idle", true);
            GoWrapper wIcon = new GoWrapper(spine.gameObject);
            icong.SetNativeObject(wIcon);
            Destroy(go);
        }
        else
        {
            teamcurrent.GetController("c1").SetSelectedIndex(0);
        }
        teamcurrent.GetChild("pos").text = choosepos + "号位";
        list.ScrollToView(1);
       // Pre-selects the first button.
       btnlist[0].OnChoose();
    }

    public void RefreshByTrain(System.Action<int> act,int trainpos)
    {
        type = ChooseHeroType.TRAIN;
        action = act;
        List<HeroSave> shows = GameManager.GetInstance().GetMyHeroList(type);
        // Walks backwards so that RemoveAt does not shift entries the loop has yet to visit;
        // heroes already training are dropped.
        for (int i = shows.Count - 1;i >= 0;i--)
        {
            if(GameManager.GetInstance().savedata.IsOnTrain(shows[i].id))
            {
                shows.RemoveAt(i);
            }
        }
        if (shows.Count == 0)
        {
            NoticePanel.GetInstance().Refresh("没有其他战娘可以训练,是否前往召唤?", true, () => { PubPanel.GetInstance().Show(true); });
            return;
        }
        Show(true);
        SetControllerState("c1", 1);
        teamcurrent.GetController("c1").SetSelectedIndex(2);
        teamcurrent.GetChild("pos").text = trainpos + "号训练场";
        // trainpos starts at 1, while the controller index starts at 0.
        teamcurrent.GetController("c3").SetSelectedIndex(trainpos-1);
        for (int i = 0; i < btnlist.Count; i++)
        {
            if (i < shows.Count)
            {
                btnlist[i].Refresh(shows[i],type);
            }
            else
            {
                btnlist[i].Show(false);
            }
        }
        list.ScrollToView(1);
        btnlist[0].OnChoose();
    }

    /// <summary>
    /// pos starts at 1, so pos - 1 is the list index.
    /// </summary>
    public void ChooseHero(int pos,bool anim,int heroid)
    {
        list.ScrollToView(pos-1,anim,true);
        teamdetail.Refresh(heroid);
        //设置左右指针
        GObject leftarrow = gcom.GetChild("leftarrow");
        GObject rightarrow = gcom.GetChild("rightarrow");
        ScrollPane sp = list.scrollPane;
        // m is half an item's width as a fraction of the content width. For example, items 100
        // wide in 1000 of content give m = 0.05, so at percX 0.05 or less only the right arrow
        // shows, and at 0.95 or more only the left.
        float m = list.GetChildAt(0).actualWidth / 2 / sp.contentWidth;
        // Arrows show only when the content is wider than the view by more than half an item;
        // otherwise both stay hidden.
        if(sp.contentWidth-sp.viewWidth>list.GetChildAt(0).actualWidth/2)
        {
            if (sp.percX <= m)
            {
                leftarrow.visible = false;
                rightarrow.visible = true;
            }
            else if (sp.percX >= 1 - m)
            {
                leftarrow.visible = true;
                rightarrow.visible = false;
            }
            else
            {
                leftarrow.visible = true;
                rightarrow.visible = true;
            }
        }
        else
        {
            leftarrow.visible = false;
            rightarrow.visible = false;
        }
    }

    public void ClickHero(HeroSave save)
    {

        if (type == ChooseHeroType.TEAM)
        {
            Show(false);
            TeamPanel.GetInstance().ClickHero(save.id);
        }
        else if(save.lv< GameManager.GetInstance().HeroMaxLevel)
        {
            // The confirmation dialog is skipped until the guide has finished.
            if (Guide04.GetInstance().guideOver)
            {
                NoticePanel.GetInstance().Refresh("是否开始训练" + save.GetInfo().name + "？", true, () => {
                    Show(false);
                    action(save.id);
                });
            }
            else
            {
                Show(false);
                action(save.id);
            }
        }
        else
        {
            NoticePanel.GetInstance().Refresh("战娘已经满级",false,null);
        }
    }

    #region(Show)
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The package must be added before CreateObject can find the panel in it; closing
            // removes it again.
            UIPackage.AddPackage("ui/choosehero");//优先加载包，不然报错
                GComponent panel = UIPackage.CreateObject("choosehero", "ChooseHeroPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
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
            UIPackage.RemovePackage("ui/choosehero");
            Dispose();
        }
    }
    #endregion
}
