/*
 * Plays a hero-summon animation on a singleton FairyGUI panel. Refresh stores a callback and shows
 * the panel, which is built on first use. It starts an appear-then-idle Spine animation on a
 * leader figure and runs the waitStar coroutine on a MonoComponent added during Init. After about
 * 1.2 seconds, a star effect rises and the "t0" transition plays. AnimOver then hides and disposes
 * the panel and invokes the callback.
 */
using UnityEngine;
using System.Collections;
using FairyGUI;
using DG.Tweening;
using DG.Tweening.Core;
using Spine.Unity;

public class CallHeroPanel : GPanelBase
{
    MonoComponent mono;
    /// <summary>
    /// Set by Refresh and invoked at most once per run by AnimOver after the panel is hidden; a
    /// null callback is skipped.
    /// </summary>
    System.Action action;
    SkeletonAnimation leader;
    static CallHeroPanel _instance;

    public static CallHeroPanel GetInstance()

    {
        if (_instance == null)
        {
            _instance = new CallHeroPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
       ControlUITVG vg = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        // Registers an empty button table, so this panel exposes no navigable buttons.
        vg.refreshButtonsTable(new System.Collections.Generic.List<TVBtnG>(),0,0,1,0,0);//刷新

        GGraph graph = gcom.GetChild("leader").asGraph;
        GameObject gL = Instantiate(Resources.Load("hylm/leader")) as GameObject;
        leader = (gL.transform.FindChild("skeleton")).GetComponent<SkeletonAnimation>();
        // The negative x scale mirrors the leader horizontally at 110 times size.
        leader.transform.localScale = new Vector3(-110, 110);
        leader.initialSkinName = "item_1";
        // Reset rebuilds the skeleton so the initialSkinName set just above takes effect.
        leader.Reset();
        GoWrapper w = new GoWrapper(leader.gameObject);
        graph.asGraph.SetNativeObject(w);

        Destroy(gL);

        // Gives the panel a component to host the coroutine started in Refresh.
        mono = transform.gameObject.AddComponent<MonoComponent>();
    }

    //刷新
    public void Refresh(System.Action act)
    {
        action = act;
        Show(true);
        leader.state.SetAnimation(0, "appear", false);
       // The idle loop is queued behind the one-shot "appear" with a 1.5 second delay, so the
       // figure keeps moving after appearing.
       leader.state.AddAnimation(0, "idle", true, 1.5f);
        mono.StartCoroutine(waitStar());




    }
    IEnumerator waitStar()
    {
        GGraph fx = gcom.GetChild("fx").asGraph;
        fx.visible = false;
        float checktime = Time.time;
        // This polls once per fixed update until 1.2 seconds of scaled Time.time have passed.
        while (Time.time - checktime < 1.2f)
        {
            yield return new WaitForFixedUpdate();
        }
        AudioManager.GetInstance().PlaySound("play_magic_cast0");

        GameObject go = Instantiate(Resources.Load("hylm/fx/callhero_star")) as GameObject;

        fx.visible = true;
        GoWrapper w = new GoWrapper(go);
        gcom.GetChild("fx").asGraph.SetNativeObject(w);
        // The effect rises to local y 135 over 1 second. Only then does the "t0" transition play,
        // and its end calls AnimOver.
        go.transform.DOLocalMoveY(135, 1).SetEase(Ease.Flash).OnComplete(() =>
        {
            gcom.GetTransition("t0").Play(() => { AnimOver(); });
        });
    }

    void AnimOver()
    {
        Show(false);
        if(action != null){ action(); }
    }

    #region(Show)
    public override void Show(bool b)
    {
        // The panel is built from the "Lib" package whenever no component exists, including after
        // the Dispose below.
        if (gcom == null || transform == null)
        {
            GComponent panel = UIPackage.CreateObject("Lib", "CallHeroPanel").asCom;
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
            // Hiding disposes the panel, so the next Show rebuilds it and Init runs again.
            Dispose();
        }
    }
    #endregion
}
