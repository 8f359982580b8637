/*
 * Shows a hero's training result as a full-screen panel: the new level and stats beside the old
 * ones, the hero's idle Spine animation and the change in fight power. Refresh does the work,
 * creating the panel on demand through Show, and records which skills the level change newly
 * opened. When the panel is closed, those skills are shown one after another through
 * UnlockSkillPanel. Hiding the panel unloads the "heroget" package and disposes the panel, so the
 * next Show builds it again from scratch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using FairyGUI;

public class TrainHeroPanel : GPanelBase
{
    private HeroSave herosave;
    private GObject titleText;
    private GObject nameText;
    private GObject lifeText;
    private GObject attText;
    private GObject defText;
    private GObject moveText;
    private GObject LvText;
    private GObject lifeTextNow;
    private GObject attTextNow;
    private GObject defTextNow;
    private GObject moveTextNow;
    private GObject LvNowText;
    private GObject quaSprite;
    private GObject iconSprite;
    private GObject sureBtn;
    /// <summary>
    /// Hosts the FlyWord coroutine, which Show starts each time the panel is shown.
    /// </summary>
    private MonoComponent mono;

    /// <summary>
    /// Ids of the skills opened by the last Refresh. Close passes a copy to showOpenSkill, so this
    /// list is not used up by the chain.
    /// </summary>
    private List<int> skillopenlist = new List<int>();

    private static TrainHeroPanel _instance;
    /// <summary>
    /// Creates the panel object lazily, once; its UI is built separately by Show.
    /// </summary>
    public static TrainHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TrainHeroPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG ctvg = (ControlUITVG)c.displayObject.gameObject.AddComponent(typeof(ControlUITVG));
        titleText = c.GetChild("Title");
        LvText = c.GetChild("oldNum");
        lifeText = c.GetChild("Life");
        attText = c.GetChild("Att");
        defText = c.GetChild("Def");
        moveText = c.GetChild("Move");
        quaSprite = c.GetChild("Qua");
        iconSprite = c.GetChild("Icon");
        iconSprite.visible = true;
        LvNowText = c.GetChild("newNum");
        lifeTextNow = c.GetChild("LifeNow");
        attTextNow = c.GetChild("AttNow");
        defTextNow = c.GetChild("DefNow");
        moveTextNow = c.GetChild("MoveNow");
        sureBtn = c.GetChild("SureBtn");
        sureBtn.onClick.Add(Close);

        List<TVBtnG> tvbtnlist = new List<TVBtnG>();
        tvbtnlist.Add(UIManager.GetInstance().AddTvBtnG(sureBtn));

        // The sure button is registered as the only entry of a one-by-one button table.
        ctvg.refreshButtonsTable(tvbtnlist, tvbtnlist.Count, tvbtnlist.Count, 1, 0, 0);

        mono = (MonoComponent)c.displayObject.gameObject.AddComponent(typeof(MonoComponent));
    }

    public override void Close()
    {
        // The list is copied before base.Close because showOpenSkill removes entries from the list
        // it is given.
        List<int> list = new List<int>(skillopenlist);
        base.Close();
        if (list.Count > 0)
        {
            showOpenSkill(list);
        }
    }

    private void GoOnGuide()
    {
        Guide04.GetInstance().GoOnGuide();
        // Unsubscribes itself, so the guide advances once for each time Refresh subscribed it.
        openAct -= GoOnGuide;
    }

    public void Refresh(HeroSave _herosave, int _oldLv)
    {
        // Show must run before the += below: on first creation Show assigns openAct with =, which
        // would drop any handler added earlier.
        Show(true);
        if(Guide04.GetInstance().transform!=null && Guide04.GetInstance().guideOver==false)
        {
            openAct += GoOnGuide;
        }
        herosave = _herosave;
        HeroInfo info = herosave.GetInfo();
        Attribute hero = GameManager.GetInstance().GetHeroAttribute(_herosave);
        gcom.GetChild("step").asCom.GetController("c1").selectedIndex = herosave.step;

        LvNowText.text = herosave.lv + "级";
        lifeTextNow.text = hero.maxhp.ToString();
        attTextNow.text = hero.att.ToString();
        defTextNow.text = hero.def.ToString();
        moveTextNow.text = hero.speed.ToString();

        // Sorted ascending, index 3 is the widest field, and all four are set to it so the values
        // line up; for example widths 40, 52, 38 and 45 all become 52.
        List<float> widthlist = new List<float>();
        widthlist.Add(lifeTextNow.asTextField.width);
        widthlist.Add(attTextNow.asTextField.width);
        widthlist.Add(defTextNow.asTextField.width);
        widthlist.Add(moveTextNow.asTextField.width);
        widthlist.Sort();
        lifeTextNow.asTextField.width = widthlist[3];
        attTextNow.asTextField.width = widthlist[3];
        defTextNow.asTextField.width = widthlist[3];
        moveTextNow.asTextField.width = widthlist[3];

        GameObject hero01pre = null;
        // Falls back to the "hylm/hero01" prefab when none exists for this id; id 7 gives
        // "hylm/hero07", and id 12 gives "hylm/hero012".
        if (Resources.Load("hylm/hero0" + info.id) == null)
        {
            hero01pre = GameObject.Instantiate(Resources.Load("hylm/hero01")) as GameObject;
        }
        else
        {
            hero01pre = GameObject.Instantiate(Resources.Load("hylm/hero0" + info.id)) as GameObject;
        }
        // Only the skeleton is shown, so the Hero component is removed. The prefab root is
        // destroyed after the skeleton has been handed to the GoWrapper.
        GameObject.Destroy(hero01pre.GetComponent<Hero>());
        SkeletonAnimation skeleton = hero01pre.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
        skeleton.transform.localScale = new Vector3(100, 100, 100);
        skeleton.state.SetAnimation(0, "idle", true);
        GoWrapper wrapper = new GoWrapper(skeleton.gameObject);
        iconSprite.asGraph.SetNativeObject(wrapper);
        GameObject.Destroy(hero01pre);

        // Stats for the old level at the same step; the difference in fight power feeds
        // PowerChangePanel, for example 1200 - 1000 gives 200.
        Attribute oldHero = GameManager.GetInstance().GetHeroAttribute(_herosave.id, _oldLv, _herosave.step, null);
        LvText.text = _oldLv + "级";
        lifeText.text = "生命：" + oldHero.maxhp.ToString();
        attText.text = "攻击：" + oldHero.att.ToString();
        defText.text = "防御：" + oldHero.def.ToString();
        moveText.text = "速度：" + oldHero.speed.ToString();
        int oldFightpower = oldHero.fightpower;

        PowerChangePanel.GetInstance().Refresh(hero.fightpower - oldFightpower);

        List<bool> oldopenlist = GameManager.GetInstance().GetHeroSkillOpenStat(herosave.id, _oldLv, herosave.step);
        List<bool> newopenlist = GameManager.GetInstance().GetHeroSkillOpenStat(herosave.id, herosave.lv, herosave.step);
        skillopenlist.Clear();
        // A skill is collected when it was closed at the old level and open at the new one; old
        // [true,false,false] and new [true,true,false] add info.skilllist[1]. newopenlist is
        // indexed with oldopenlist's count.
        for (int i = 0; i < oldopenlist.Count; i++)
        {
            if (oldopenlist[i] == false && newopenlist[i] == true)
            {
                skillopenlist.Add(info.skilllist[i]);
            }
        }
    }

    private void showOpenSkill(List<int> _skillopenlist)
    {
        // Shows the first skill only. Its confirm callback removes that skill, closes the unlock
        // panel and recurses, so [5,9] shows 5, then 9, then stops once the list is empty.
        if (_skillopenlist.Count > 0)
        {
            // Open type 2 makes UnlockSkillPanel use the level wording rather than the star
            // wording.
            UnlockSkillPanel.GetInstance().Refresh(herosave, _skillopenlist[0], 2, delegate ()
            {
                _skillopenlist.RemoveAt(0);
                UnlockSkillPanel.GetInstance().Close();
                showOpenSkill(_skillopenlist);
            });
        }
    }

    private System.Collections.IEnumerator FlyWord()
    {
        // One second after the panel is shown, controller c2 switches to page 1.
        yield return new WaitForSeconds(1);
        SetControllerState("c2", 1);
    }

    public override void Show(bool b)
    {
        // Builds the panel on first use or after a Dispose: loads the package if needed, creates
        // and initialises the component, and sets openAct to switch controller c1 to page 1.
        if (gcom == null || transform == null)
        {
            if (UIPackage.GetByName("heroget") == null)
            {
                UIPackage.AddPackage("ui/heroget");
            }
            GComponent panel = UIPackage.CreateObject("heroget", "TrainHeroPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            openAct = delegate ()
            {
                SetControllerState("c1", 1);
            };
        }

        base.Show(b);

        if (b == true)
        {
            mono.StartCoroutine(FlyWord());
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            // Hiding unregisters the panel, unloads the package and disposes the panel.
            UIControlG.GetInstance().closeUI(transform.gameObject);
            if (UIPackage.GetByName("heroget") != null)
            {
                UIPackage.RemovePackage("ui/heroget");
            }
            Dispose();
        }
    }
}
