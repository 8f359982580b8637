/*
 * Drives a guide that walks through entering and playing the first level, with FairyGUI controller
 * c1 choosing the page. Show(true) sets up page 0 directly. After that, each ContinueButton press,
 * accepted once the Typer finishes, moves c1 on, and OnChanged prepares the new page by its name.
 * Text pages type a title and show a character. Other pages place the ContinueBtn over a real
 * button on another panel and store a pending action. That action runs at the start of the next
 * OnChanged and hides this panel, which makes OnChanged return before advancing, so GoOnGuide must
 * be called to show the panel and set up the waiting page. After the last page the panel hides,
 * records guide progress and calls BattleWinPanel's BackBtn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using FairyGUI;

//闯关引导 注意引导流程与实现
public class Guide02 : GPanelBase
{
    private Typer typer;

    private int guideIndex;

    /// <summary>
    /// Pending step of the current page; OnChanged runs it and clears it before setting up the next
    /// page.
    /// </summary>
    private System.Action action;

    /// <summary>
    /// Set true on the first-battle page and false on the power page.
    /// </summary>
    public bool showPower;

    private List<ControlUITVG> controls = new List<ControlUITVG>();

    private static Guide02 _instance;
    public static Guide02 GetInstance()
    {
        if (_instance == null)
        {
            _instance = new Guide02();
        }
        return _instance;
    }

    /// <summary>
    /// guideOver is false while the panel is shown and true once it hides.
    /// </summary>
    public bool guideOver = true;
    public bool spGuide = true;
    public bool actionGuide = true;

    private MonoComponent mono;
    /// <summary>
    /// Time.timeScale saved when the power page pauses the game, restored by GoOnBattle.
    /// </summary>
    private float timeScale;

    public override void Init(GComponent c)
    {
        base.Init(c);
        // Each page child, taken by child index, gets its own ControlUITVG holding its
        // ContinueBtn, so controls[i] matches child i and page i.
        for (int i = 0; i < GetControllerPageCount("c1"); i++)
        {
            controls.Add((ControlUITVG)c.displayObject.gameObject.AddComponent(typeof(ControlUITVG)));
            GObject ContinueBtn = c.GetChildAt(i).asCom.GetChild("ContinueBtn");
            c.GetChildAt(i).asCom.MakeFullScreen();
            ContinueBtn.onClick.Add(ContinueButton);

            List<TVBtnG> tvbtnlist = new List<TVBtnG>();
            tvbtnlist.Add(UIManager.GetInstance().AddTvBtnG(ContinueBtn));

            controls[i].refreshButtonsTable(tvbtnlist, 1, 1, 1, 0, 0);
        }
        typer = (Typer)gcom.displayObject.gameObject.AddComponent(typeof(Typer));

        mono = (MonoComponent)gcom.displayObject.gameObject.AddComponent(typeof(MonoComponent));
        mono.OnUpdate = Update;
    }

    private void ContinueButton()
    {
        if (typer.finish == true)
        {
            // Every page has been set up once guideIndex reaches controls.Count. Show(false) runs
            // before GuideOver, so the panel is disposed before BattleWinPanel's BackBtn is
            // called.
            if (guideIndex >= controls.Count)
            {
                Show(false);
                GuideOver();
            }
            else
            {
                if (guideIndex >= 1)
                {
                    UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
                }
                // OnChanged is subscribed to c1 in Show, so the pending action, page setup and
                // increment follow from this change.
                SetControllerState("c1", guideIndex);
            }
        }
    }

    void Update()
    {
        // No canContinue flag gates this. Quitting is skipped while a BattlePanel exists or a
        // NoticePanel is visible.
        if (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape)==true || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton1)==true)
        {
            if(BattlePanel.GetInstance().gcom==null)
            {
                if (NoticePanel.GetInstance().gcom == null || NoticePanel.GetInstance().gcom.visible == false)
                {
                    MainMenu.GetInstance().Quit(false);
                }
            }
        }
    }

    private void OnChanged()
    {
        // The action belongs to the page just left and runs before the new page is set up. For
        // example, the chapter page's Chapter action runs when that page's button moves c1 on.
        if (action != null)
        {
            action();
            action = null;
        }
        // A hidden panel means the action handed control to another screen. Setup and the
        // guideIndex increment wait until GoOnGuide shows the panel and calls this again for the
        // same page.
        if (gcom.visible == false)
        {
            return;
        }

        UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);
        // Text pages type the title and show the character, then handle extra steps by the ending
        // of the page name.
        if (GetControllerNowName("c1").StartsWith("说") == true)
        {
            // Cleared so a text page has no pending step unless a branch below sets one.
            action = null;
            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom, true);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text, null);
            GameObject prefab = GameObject.Instantiate(Resources.Load("hylm/" + gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text)) as GameObject;
            SkeletonAnimation skeleton = prefab.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
            skeleton.transform.localScale = new Vector3(120, 120, 120);
            if (gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader") == false)
            {
                skeleton.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }
            skeleton.timeScale = 0;
            GoWrapper wrapper = new GoWrapper(skeleton.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(wrapper);
            GameObject.Destroy(prefab);
            if (GetControllerNowName("c1").EndsWith("行动条说明"))//行动条说明
            {
                // Copies each BattlePanel action icon into the guide's own action bar; the guide
                // list needs at least as many children as actionlist has entries.
                for (int i = 0; i < BattlePanel.GetInstance().actionlist.Count; i++)
                {
                    gcom.GetChild("actionBar").asCom.GetChild("actionlist").asList.GetChildAt(i).asCom.GetChild("icon").icon = BattlePanel.GetInstance().actionlist[i].icon;
                }
                gcom.GetChild("actionBar").position = BattlePanel.GetInstance().gcom.GetChild("actionBar").LocalToRoot(Vector2.zero, GRoot.inst);//action每次会变掉，不能直接使用
            }
            else if (GetControllerNowName("c1").EndsWith("战斗结束逻辑"))//战斗结束逻辑
            {
                // The next page change hides the guide and starts battle movement.
                action = StartFight;
            }
            else if (GetControllerNowName("c1").EndsWith("怒气说明"))//怒气说明
            {
                // Pauses the game while the power explanation shows; GoOnBattle restores the saved
                // scale on the next page change.
                timeScale =Time.timeScale;
                Time.timeScale = 0;
                action = GoOnBattle;
                GameObject fx = GameObject.Instantiate(Resources.Load("hylm/fx/sp_fire") as GameObject);
                GoWrapper fxwrapper = new GoWrapper(fx);
                gcom.GetChild("power").asCom.GetChild("sp").asCom.GetChild("fx").asGraph.SetNativeObject(fxwrapper);
                showPower = false;
                // Places the power hint at the first hero's hp slider, converted to root
                // coordinates.
                gcom.GetChild("power").asCom.position = BattleManager.GetInstance().herolist[0].hpslider.LocalToRoot(Vector2.zero, GRoot.inst);
            }
        }
        else if (GetControllerNowName("c1").StartsWith("闯关按钮") == true)
        {
            // The ContinueBtn lies over the main menu's battle button. Pressing it runs Battle,
            // which opens the level list and hides the guide.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().battlebtn.LocalToRoot(Vector2.zero, GRoot.inst);
            action = Battle;
        }
        else if (GetControllerNowName("c1").StartsWith("选章节") == true)
        {
            // The chapter preview is built from the first chapter item on the first map page.
            GameObject prefab = GameObject.Instantiate(Resources.Load("hylm/monster0" + ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].monsterId)) as GameObject;
            SkeletonAnimation skeleton = prefab.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
            // The hp child is moved under the skeleton so it survives when the prefab root is
            // destroyed below.
            prefab.transform.FindChild("hp").parent = skeleton.transform;
            skeleton.transform.localScale = new Vector3(80, 80, 80);
            skeleton.transform.localRotation = new Quaternion(0, -180, 0, 0);
            skeleton.state.SetAnimation(0, "idle", true);
            GoWrapper wrapper = new GoWrapper(skeleton.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("icon").asGraph.SetNativeObject(wrapper);
            GameObject.Destroy(prefab);
            // Copies the chapter's name and star text onto the covering button so it matches the
            // item beneath.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").text = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].chapterinfo.name;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("starText").asTextField.text = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].starText.text;

            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
            action = Chapter;
        }
        else if (GetControllerNowName("c1").StartsWith("进入第一关战斗") == true)
        {
            // showPower is set here, before StartBattle hides the guide for the battle.
            showPower = true;
            action = StartBattle;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = LevelDetailPanel.GetInstance().details.GetChild("BattleBtn").LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").StartsWith("引导退出") == true)
        {
            // The last page covers BattleWinPanel's NextBtn and sets no action; its press ends the
            // guide through ContinueButton.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = BattleWinPanel.GetInstance().gcom.GetChild("NextBtn").LocalToRoot(Vector2.zero, GRoot.inst);
        }
        guideIndex++;
    }

    private void GuideOver()
    {
        MainMenu.GetInstance().backtype = BackMainType.GUIDE;
        BattleWinPanel.GetInstance().BackBtn();
    }

    private void GoOnBattle()
    {
        gcom.visible = false;
        Time.timeScale = timeScale;
    }

    private void StartFight()
    {
        gcom.visible = false;
        BattleManager.GetInstance().StartMove();
    }

    private void StartBattle()
    {
        // Clears the level detail panel's current selection, if any, before hiding the guide and
        // entering battle.
        if (LevelDetailPanel.GetInstance().control.nowBtn != null)
        {
            LevelDetailPanel.GetInstance().control.nowBtn.Choose(false);
        }
        gcom.visible = false;
        LevelDetailPanel.GetInstance().toBattleBtn();
    }

    /// <summary>
    /// Resumes the guide from another screen by showing the panel and rerunning OnChanged for the
    /// page that was deferred when the panel was hidden.
    /// </summary>
    public void GoOnGuide()
    {
        gcom.visible = true;
        OnChanged();
    }

    private void Chapter()
    {
        ChooseLevelPanel.GetInstance().mapPageList[0].openChapterID(1, 1);
        gcom.visible = false;
        // Turns off UIControlG key response while the chapter opens.
        UIControlG.CanResponseKeyControlUITV = false;
    }

    private void Battle()
    {
        ChooseLevelPanel.GetInstance().RefreshWithLevelID(GameManager.GetInstance().savedata.NewLevelID, false);
        gcom.visible = false;
    }

    public void GuideIndexOver()
    {
        // Advances the first guide counter, then saves all four counters together.
        GameManager.GetInstance().savedata.account.guide[0]++;
        GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);
    }

    public override void Show(bool b)
    {
        // Loads the chooselevel, guide and battle packages and builds the panel only when none
        // exists.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/chooselevel");
            UIPackage.AddPackage("ui/guide");
            UIPackage.AddPackage("ui/battle");
            GComponent panel = UIPackage.CreateObject("guide", "guide02").asCom;
            GRoot.inst.AddChild(panel);
            panel.sortingOrder = 450;
            Init(panel);
            gcom.fairyBatching = true;
        }

        base.Show(b);

        if (b == true)
        {
            guideOver = false;
            MainMenu.GetInstance().HideHero(true);
            // Page 0 is set up by calling OnChanged directly, since no controller change fires for
            // it; afterwards guideIndex is 1.
            guideIndex = 0;
            OnChanged();
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            GetController("c1").onChanged.Add(OnChanged);
        }
        else
        {
            guideOver = true;
            // guideIndex - 1 is the last page set up, whose control layer is still registered.
            UIControlG.GetInstance().closeUI(controls[guideIndex-1].gameObject);
            UIPackage.RemovePackage("ui/guide");
            // Progress is saved and the unlock process refreshed before the panel is disposed.
            GuideIndexOver();
            MainMenu.GetInstance().SetUnlockProcess();
            Dispose();
        }
    }
}
