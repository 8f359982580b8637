/*
 * Runs the stage tutorial overlay the same way as GuideEquip: each page of controller "c1" has its
 * own full-screen child with a ContinueBtn, clicks move c1 to guideIndex, and OnChanged first runs
 * the action armed by the page just left, then sets up the new one. Pages whose name starts with
 * "说" type text beside a portrait. Two navigation pages place ContinueBtn over the main menu's pub
 * button or over the pub panel's "coinBtn". Both navigation actions hide the overlay, which pauses
 * the guide until GoOnGuide resumes it, and after the last page the guide hides itself and counts
 * progress in slot 3 of the account guide array.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;


public class GuideStage : GPanelBase
{
    private List<ControlUITVG> controls = new List<ControlUITVG>();

    private Typer typer;

    /// <summary>
    /// While page k is shown this holds k+1, so ContinueButton moves c1 to the following page and
    /// closes the current page's controller at guideIndex - 1.
    /// </summary>
    private int guideIndex;

    /// <summary>
    /// Set by a navigation page, then run and cleared at the start of the next OnChanged.
    /// </summary>
    private System.Action action;

    public int heroIndex;

    public bool guideOver = true;

    private MonoComponent mono;

    private float timeScale;

    private static GuideStage _instance;

    public static GuideStage GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideStage();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);

        for (int i = 0; i < GetControllerPageCount("c1"); i++)
        {

            controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());

            GObject btn = c.GetChildAt(i).asCom.GetChild("ContinueBtn");

            c.GetChildAt(i).asCom.MakeFullScreen();

            btn.onClick.Add(ContinueButton);

            List<TVBtnG> list = new List<TVBtnG>
            {
                UIManager.GetInstance().AddTvBtnG(btn)
            };
            controls[i].refreshButtonsTable(list, 1, 1, 1, 0, 0);
        }
        typer = gcom.displayObject.gameObject.AddComponent<Typer>();

        mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = Update;
    }
    void Update()
    {
        // Escape or joystick button 1 can quit at any time here, provided the notice panel is
        // absent or hidden.
        if (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape) || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton1))
        {
            if (NoticePanel.GetInstance().gcom == null || !NoticePanel.GetInstance().gcom.visible)
            {
                MainMenu.GetInstance().Quit(false);
            }
        }
    }

    void ContinueButton()
    {
        // Clicks count only once the typer's finish flag is set; past the last page the guide
        // hides and then calls GuideOver.
        if (typer.finish)
        {
            if (guideIndex >= controls.Count)
            {
                Show(false);
                GuideOver();
                return;
            }

            if (guideIndex >= 1)
            {
                UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            }
            // Fires onChanged, which runs OnChanged for page guideIndex.
            SetControllerState("c1", guideIndex);
        }
    }

    void OnChanged()
    {
        if (action != null)
        {
            action();
            action = null;
        }

        // GotoPubPanel and GoPub both hide the overlay, so the page after them returns here
        // unprocessed; GoOnGuide reruns it once the overlay is shown again.
        if (!gcom.visible)
        {
            return;
        }

        UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);

        if (GetControllerNowName("c1").StartsWith("说"))
        {
            action = null;
            //引导图
            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom, true);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text, null);

            // Loads the speaker prefab named by leaderID under "hylm/"; it needs a child called
            // "skeleton", which is scaled by 120 and shown through the "leader" graph.
            GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("hylm/" + gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text));
            SkeletonAnimation skele = obj.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
            skele.transform.localScale = new Vector3(120, 120, 120);
            //动画
            if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
            {
                skele.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }

           
            skele.timeScale = 0;

            GoWrapper go = new GoWrapper(skele.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(go);

            GameObject.Destroy(obj);
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入召唤"))
        {
            action = GotoPubPanel;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().pubbtn.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").StartsWith("免费金币召唤"))
        {
            action = GoPub;
            // The pub panel's gcom must already exist for its "coinBtn" position to be read.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = PubPanel.GetInstance().gcom.GetChild("coinBtn").LocalToRoot(Vector2.zero, GRoot.inst);
        }

        guideIndex++;

    }

    void GotoPubPanel()
    {
        gcom.visible = false;
        PubPanel.GetInstance().Show(true);
    }

    void GoPub()
    {
        gcom.visible = false;
        PubPanel.GetInstance().coinBuyAction(true);
    }

    /// <summary>
    /// Empty, so finishing this guide opens nothing further.
    /// </summary>
    void GuideOver()
    {


    }


    /// <summary>
    /// Resumes the paused page; unlike GuideEquip it leaves UIControlG key handling as it is.
    /// </summary>
    public void GoOnGuide()
    {
        gcom.visible = true;
        OnChanged();
    }

    public override void Show(bool b)
    {
        // Built on demand from the guide and pub packages and drawn at sortingOrder 450.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/guide");
            UIPackage.AddPackage("ui/pub");
            GComponent gcompnent = UIPackage.CreateObject("guide", "guideStage").asCom;
            GRoot.inst.AddChild(gcompnent);
            gcompnent.sortingOrder = 450;
            Init(gcompnent);
            gcom.fairyBatching = true;

        }
        base.Show(b);
        if (b)
        {
            guideOver = false;
            MainMenu.GetInstance().HideHero(true);
            guideIndex = 0;
            // Page 0 is set up directly; the onChanged handler is attached afterwards for later
            // switches.
            OnChanged();
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            GetController("c1").onChanged.Add(OnChanged);


        }
        else
        {
            MainMenu.GetInstance().HideHero(false);
            guideOver = true;
            // Closes the last page's controller, which needs guideIndex >= 1.
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            UIPackage.RemovePackage("ui/guide");
            // Records completion by incrementing slot 3 and saving all four slots.
            GameManager.GetInstance().savedata.account.guide[3]++;
            GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);
            Dispose();
        }

    }
}
