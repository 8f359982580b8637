/*
 * Runs a paged introductory guide on a FairyGUI panel whose controller c1 selects the page.
 * Show(true) builds the panel once, sets guideIndex to 1 and subscribes OnChanged to c1. Each
 * ContinueButton press is accepted only after the Typer finishes; it closes the previous page's
 * ControlUITVG and moves c1 to guideIndex. OnChanged then types out the new page's title, attaches
 * a frozen Spine character and advances guideIndex. Past the last page it opens NamePanel, whose
 * close callback hides this guide, records guide progress in save data and disposes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using FairyGUI;

public class Guide01 : GPanelBase
{
    private Typer typer;

    /// <summary>
    /// Index of the next c1 page to show, kept one ahead of the page on screen: 1 at Show, 2 once
    /// page 1 is set up.
    /// </summary>
    private int guideIndex;

    private System.Action action;
    /// <summary>
    /// Set only through openAct, and gates the quit key in Update.
    /// </summary>
    private bool canContinue;

    private List<ControlUITVG> controls = new List<ControlUITVG>();

    private static Guide01 _instance;
    /// <summary>
    /// Lazily creates one shared instance on first call.
    /// </summary>
    public static Guide01 GetInstance()
    {
        if (_instance == null)
        {
            _instance = new Guide01();
        }
        return _instance;
    }

    private MonoComponent mono;

    public override void Init(GComponent c)
    {
        base.Init(c);
        // One ControlUITVG is added per c1 page. For i from 1, the child named by i's text gets
        // its ContinueBtn wired, and that button goes into controls[i - 1], so the child named "1"
        // fills controls[0].
        for (int i = 0; i < GetControllerPageCount("c1"); i++)
        {
            controls.Add((ControlUITVG)c.displayObject.gameObject.AddComponent(typeof(ControlUITVG)));
            if (i != 0)
            {
                GObject ContinueBtn = c.GetChild(i.ToString()).asCom.GetChild("ContinueBtn");
                c.GetChild(i.ToString()).asCom.MakeFullScreen();
                ContinueBtn.onClick.Add(ContinueButton);

                List<TVBtnG> tvbtnlist = new List<TVBtnG>();
                tvbtnlist.Add(UIManager.GetInstance().AddTvBtnG(ContinueBtn));

                controls[i - 1].refreshButtonsTable(tvbtnlist, 1, 1, 1, 0, 0);
            }
        }

        mono = (MonoComponent)gcom.displayObject.gameObject.AddComponent(typeof(MonoComponent));
        // Update is driven through the MonoComponent's OnUpdate callback.
        mono.OnUpdate = Update;

        typer = (Typer)gcom.displayObject.gameObject.AddComponent(typeof(Typer));
    }

    void Update()
    {
        // Quitting needs canContinue, set by openAct, and no visible NoticePanel, so the key does
        // not quit from under a notice.
        if (canContinue == true && (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape) || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton1)))
        {
            if (NoticePanel.GetInstance().gcom == null || NoticePanel.GetInstance().gcom.visible == false)
            {
                MainMenu.GetInstance().Quit(false);
            }
        }
    }

    private void ContinueButton()
    {
        // Presses are ignored until the typer reports finish, so the text must be fully typed
        // before the guide advances.
        if (typer.finish == true)
        {
            // guideIndex reaching controls.Count means the last page is done. With 4 pages, the
            // press after page 3 is set up (guideIndex 4) ends the guide.
            if (guideIndex >= controls.Count)
            {
                gcom.GetChildAt(guideIndex - 1).asCom.GetChild("ContinueBtn").visible = false;
                // The callback clears itself first so later NamePanel closes do not rerun it, then
                // hides this guide and lets GameManager check the next guide.
                NamePanel.GetInstance().closeAct = delegate () { NamePanel.GetInstance().closeAct = null; Show(false); GameManager.GetInstance().CheckGuide(); };
                NamePanel.GetInstance().Show(true);
            }
            else
            {
                if (guideIndex >= 1)
                {
                    // guideIndex - 1 is the page now on screen, and its control layer is removed
                    // before switching.
                    UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
                }
                // OnChanged is subscribed to c1 in Show, so the page setup and the guideIndex
                // increment follow from this change.
                SetControllerState("c1", guideIndex);
            }
        }
    }

    private void OnChanged()
    {
        if (action != null)
        {
            action();
        }
        // Registers controls[guideIndex] for the new page; the next ContinueButton press closes it
        // again.
        UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);
        // Only pages whose c1 name starts with this prefix get typed text and a character
        // portrait.
        if (GetControllerNowName("c1").StartsWith("说话"))
        {
            action = null;
            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom, true);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text, null);
            // The prefab path is built from the page's leaderID text.
            GameObject prefab = GameObject.Instantiate(Resources.Load("hylm/" + gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text)) as GameObject;
            SkeletonAnimation skeleton = prefab.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
            skeleton.transform.localScale = new Vector3(120, 120, 120);
            // Characters other than "leader" get a looping idle animation and switch the page's c2
            // controller to index 1.
            if (gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader") == false)
            {
                skeleton.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }
            // timeScale 0 holds the skeleton still on its current pose.
            skeleton.timeScale = 0;
            GoWrapper wrapper = new GoWrapper(skeleton.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(wrapper);
            // The skeleton is handed to the GoWrapper first. Destroying the prefab root before
            // that would destroy the skeleton with it, since it is a child.
            GameObject.Destroy(prefab);
        }
        guideIndex++;
    }

    private void Battle()
    {
        ChooseLevelPanel.GetInstance().RefreshWithLevelID(GameManager.GetInstance().savedata.NewLevelID, false);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/guide");
            GComponent panel = UIPackage.CreateObject("guide", "guide01").asCom;
            GRoot.inst.AddChild(panel);
            panel.sortingOrder = 450;
            Init(panel);
            gcom.fairyBatching = true;
            // openAct first runs ContinueButton, which with guideIndex 1 moves c1 to page 1, and
            // then enables the quit key.
            openAct = ContinueButton;
            openAct += delegate () { canContinue = true; };
        }

        base.Show(b);

        if (b == true)
        {
            MainMenu.GetInstance().gcom.GetTransition("openEye").Play();
            MainMenu.GetInstance().HideHero(true);
            // Starting at 1 means the first press shows page 1, not page 0.
            guideIndex = 1;
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            GetController("c1").onChanged.Add(OnChanged);
        }
        else
        {
            // guideIndex - 1 is the last page shown, whose control layer is still registered.
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            UIPackage.RemovePackage("ui/guide");
            // Advances the first guide counter, then saves all four counters together.
            GameManager.GetInstance().savedata.account.guide[0]++;
            GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);
            Dispose();
        }
    }
}
