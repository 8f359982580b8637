/*
 * Shows a full-screen detail page for one hero. The page has a looping idle Spine animation, the
 * hero's name and title, attack and damage types, three story texts, a step indicator and a
 * quality badge. The panel is a lazily created singleton, and its UI is built only inside Show,
 * the first time it is shown. Init caches the children under "scaler" and attaches an AudioSource
 * for the skill sound and a MonoComponent that runs the delayed hide coroutine. Hiding keeps the
 * component alive; only CloseDic disposes it.
 */
using UnityEngine;
using FairyGUI;
using System;
using System.Collections;
using Gsdk;

public class DicDetailPanel : GPanelBase
{
    /// <summary>
    /// Hosts the HideHero coroutine started from Show(false).
    /// </summary>
    private MonoComponent mono;
    private HeroInfo heroinfo;
    private GGraph iconGraph;
    private GTextField nameText;
    private GTextField titletext;
    private GTextField attackType;
    private GTextField damageType;
    private GTextField story1;
    private GTextField story2;
    private GTextField story3;
    private ControlUITVG control;
    private AudioSource source;

    private static DicDetailPanel _instance;
    //================================================================
    public DicDetailPanel()
    {
    }
    //================================================================
    public static DicDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new DicDetailPanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        // The TV controller's back button is the close button, so both the back key and a click
        // run Close.
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);

        iconGraph = gcom.GetChild("scaler").asCom.GetChild("Icon").asGraph;
        nameText = gcom.GetChild("scaler").asCom.GetChild("HeroName").asTextField;
        titletext = gcom.GetChild("scaler").asCom.GetChild("HeroTitle").asTextField;
        attackType = gcom.GetChild("scaler").asCom.GetChild("AttackType").asTextField;
        damageType = gcom.GetChild("scaler").asCom.GetChild("DamageType").asTextField;
        story1 = gcom.GetChild("scaler").asCom.GetChild("Story1").asTextField;
        story2 = gcom.GetChild("scaler").asCom.GetChild("Story2").asTextField;
        story3 = gcom.GetChild("scaler").asCom.GetChild("Story3").asTextField;

        source = transform.gameObject.AddComponent<AudioSource>();

        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }
    //================================================================
    public void Refresh(HeroInfo _heroinfo)
    {
        // Show(true) must come first: on first use it creates the component and runs Init, which
        // fills every field used below.
        Show(true);
        heroinfo = _heroinfo;

        // A skillsound of "0" means no sound; any other value is appended to "hero/" and played.
        if (heroinfo.skillsound != "0")
        {
            source.clip = AudioManager.GetInstance().GetSound("hero/"+heroinfo.skillsound);
            source.Play();
        }
       
        // The prefab path is "hylm/hero0" followed by the id, so id 12 gives "hylm/hero012". Only
        // its "skeleton" child is used: it is scaled by 100, set to loop "idle", wrapped for
        // FairyGUI and placed in the Icon graph, and then the instantiated root is destroyed.
        var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("hylm/hero0" + heroinfo.id)) as UnityEngine.GameObject;
        var skena = obj.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();

        skena.transform.localScale = new Vector3(100, 100, 100);
        skena.state.SetAnimation(0, "idle", true);
        FairyGUI.GoWrapper goobj = new FairyGUI.GoWrapper(skena.gameObject);
        iconGraph.SetNativeObject(goobj);
        UnityEngine.Object.Destroy(obj);

        DicInfo dicinfo = GameManager.GetInstance().localdata.GetDicInfoByHeroID(heroinfo.id);
        nameText.text = heroinfo.name;
        titletext.text = heroinfo.titletext;
        attackType.text = dicinfo.attackType;
        damageType.text = dicinfo.damageType;
        story1.text = dicinfo.story1;
        story2.text = dicinfo.story2;
        story3.text = dicinfo.story3;

        // The step child's controller takes the raw step, while the panel's own c1 groups it. Step
        // 1 gives 0, steps 2 to 4 give 1, and every other value, including 0 and 5 or more, gives
        // 2; for example, step 3 selects 1.
        int step = GameManager.GetInstance().savedata.GetHeroSave(heroinfo.id).step;
        gcom.GetChild("scaler").asCom.GetChild("step").asCom.GetController("c1").selectedIndex = step;
        if (step == 1)
        {
            SetControllerState("c1", 0);
        }
        else if (step >= 2 && step <= 4)
        {
            SetControllerState("c1", 1);
        }
        else
        {
            SetControllerState("c1", 2);
        }
        // Quality maps to c2 as S 0, A 1, B 2; any other quality leaves c2 as it was.
        switch (heroinfo.quality)
        {
            case Quality.B:
                SetControllerState("c2", 2);
                break;
            case Quality.A:
                SetControllerState("c2", 1);
                break;
            case Quality.S:
                SetControllerState("c2", 0);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Runs 0.1 seconds after a hide and turns off Icon and light; Show(true) turns them back on.
    /// </summary>
    IEnumerator HideHero()
    {
        yield return new WaitForSeconds(0.1f);
        gcom.GetChild("scaler").asCom.GetChild("Icon").visible = false;
        gcom.GetChild("scaler").asCom.GetChild("light").visible = false;
    }
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/dic");
            GComponent c = UIPackage.CreateObject("dic", "DicDetailPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            // closeAct is set to remove the panel's game object from UIControlG, matching the
            // addUI made on each show.
            closeAct = () =>
            {
                UIControlG.GetInstance().closeUI(transform.gameObject);
            };

        }
        base.Show(b);
        if (b)
        {
            gcom.GetChild("scaler").asCom.GetChild("Icon").visible = true;
            gcom.GetChild("scaler").asCom.GetChild("light").visible = true;
            AudioManager.GetInstance().PlaySound("intro_paper");
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            // Hiding does not dispose the component, so the next Refresh reuses it.
            mono.StartCoroutine(HideHero());
        }

    }
    //================================================================
    public void CloseDic()
    {
        // Unlike hiding, this tears the component down.
        Dispose();
    }
}
