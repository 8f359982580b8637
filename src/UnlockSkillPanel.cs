/*
 * Shows a full-screen panel for a newly opened skill of a hero: the hero's idle Spine animation, a
 * title naming the star step or level that opened the skill, and the skill's icon, text and
 * details. Refresh fills the panel and can take a callback. When a callback is given, the sure
 * button hands control to it instead of closing, which lets a caller such as TrainHeroPanel show
 * several skills in sequence. Close clears the callback, and hiding unloads the "heroget" package
 * and disposes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using FairyGUI;

public class UnlockSkillPanel : GPanelBase
{
    private GObject iconSprite;
    private GObject skillobj;

    /// <summary>
    /// Set by Refresh and cleared by Close, so a later Refresh without a callback does not reuse an
    /// old one.
    /// </summary>
    private System.Action OnCloseAction;
    private GObject sureBtn;

    private static UnlockSkillPanel _instance;
    public static UnlockSkillPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new UnlockSkillPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG ctvg = (ControlUITVG)c.displayObject.gameObject.AddComponent(typeof(ControlUITVG));
        sureBtn = c.GetChild("SureBtn");
        sureBtn.onClick.Add(onBackBtn);
        iconSprite = c.GetChild("Icon");
        skillobj = c.GetChild("skill");

        List<TVBtnG> tvbtnlist = new List<TVBtnG>();
        tvbtnlist.Add(UIManager.GetInstance().AddTvBtnG(sureBtn));

        ctvg.refreshButtonsTable(tvbtnlist, tvbtnlist.Count, tvbtnlist.Count, 1, 0, 0);
    }

    /// <summary>
    /// With a callback the caller decides when to close; without one the button closes the panel
    /// directly.
    /// </summary>
    private void onBackBtn()
    {
        if (OnCloseAction != null)
        {
            OnCloseAction();
        }
        else
        {
            Close();
        }
    }

    public override void Close()
    {
        OnCloseAction = null;
        base.Close();
    }

    public void Refresh(HeroSave herosave, int skillid, int opentype, System.Action _OnCloseAction = null)
    {
        Show(true);
        // Assigned after Show, so the callback belongs to this Refresh call.
        OnCloseAction = _OnCloseAction;

        HeroInfo info = herosave.GetInfo();

        // Unlike TrainHeroPanel, there is no fallback prefab here when "hylm/hero0" + id does not
        // exist.
        GameObject hero01pre = GameObject.Instantiate(Resources.Load("hylm/hero0" + info.id)) as GameObject;
        GameObject.Destroy(hero01pre.GetComponent<Hero>());
        SkeletonAnimation skeleton = hero01pre.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
        skeleton.transform.localScale = new Vector3(100, 100, 100);
        skeleton.state.SetAnimation(0, "idle", true);
        GoWrapper wrapper = new GoWrapper(skeleton.gameObject);
        iconSprite.asGraph.SetNativeObject(wrapper);
        GameObject.Destroy(hero01pre);
        SetControllerState("c1", (int)info.quality);

        // Indexed by quality minus one, so quality 1 uses the first colour and quality 3 uses the
        // third; the title markup wraps the hero name in that colour.
        string[] colorstring = new string[] { "#3DFE7C", "#C87EEE", "#FFE050" };

        SkillInfo skill = GameManager.GetInstance().localdata.GetSkillInfo(skillid);
        // Open type 1 words the title with the skill's unlock star step; any other type words it
        // with the unlock level.
        if (opentype == 1)
        {
            gcom.GetChild("title").text = "[color=" + colorstring[(int)info.quality - 1] + "]" + info.name + "[/color]已达到" + skill.unlockstep + "星开启技能";
        }
        else
        {
            gcom.GetChild("title").text = "[color=" + colorstring[(int)info.quality - 1] + "]" + info.name + "[/color]已达到" + skill.unlocklv + "级开启技能";
        }

        skillobj.icon = "ui://Lib/" + skill.icon;
        skillobj.text = skill.note;
        // The skill's name, quality page and percentage are filled in only when the hero's step
        // reaches the skill's unlock step; an attackpercent of 150 shows "150%".
        if (herosave.step >= skill.unlockstep)
        {
            skillobj.asCom.GetController("c1").SetSelectedIndex(0);
            skillobj.asCom.GetController("c3").SetSelectedIndex((int)info.quality);
            skillobj.asCom.GetChild("name").asTextField.text = skill.name;
            skillobj.asCom.GetChild("title").asTextField.SetVar("value", skill.attackpercent + "%").FlushVars();
        }
    }

    public override void Show(bool b)
    {
        // The panel is built the same way as TrainHeroPanel, from the same "heroget" package,
        // whenever it has not been created yet or has been disposed.
        if (gcom == null || transform == null)
        {
            if (UIPackage.GetByName("heroget") == null)
            {
                UIPackage.AddPackage("ui/heroget");
            }
            GComponent panel = UIPackage.CreateObject("heroget", "UnlockSkillPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        base.Show(b);

        if (b == true)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            if (UIPackage.GetByName("heroget") != null)
            {
                UIPackage.RemovePackage("ui/heroget");
            }
            Dispose();
        }
    }
}
