/*
 * Shows a newly obtained hero and runs a caller-supplied action when the confirm button is
 * pressed. Refresh opens the panel before filling it, because the child lookups need gcom to
 * exist, and then stores the callback. The callback is kept in OnBackAction so that
 * StageHeroPanel, which derives from this class, can reuse the same button handling and lifecycle.
 */
using System;
using System.Collections.Generic;
using FairyGUI;

//获得战娘：展示战娘、品质、星级和技能；确定键执行传入的返回动作，没有时关闭 (StageHeroPanel 同样)
public class NewHeroPanel : GPanelBase
{
    protected Action OnBackAction;

    static NewHeroPanel _instance;
    public static NewHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NewHeroPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG ctvg = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject sureBtn = c.GetChild("SureBtn");
        sureBtn.onClick.Add(onBackBtn);
        ctvg.backBtn = UIManager.GetInstance().AddTvBtnG(sureBtn);

        List<TVBtnG> tvbtnlist = new List<TVBtnG>();
        tvbtnlist.Add(ctvg.backBtn);
        ctvg.refreshButtonsTable(tvbtnlist, tvbtnlist.Count, tvbtnlist.Count, 1, 0, 0);
    }

    public void Refresh(HeroSave herosave, Action onback)
    {
        Show(true);
        OnBackAction = onback;

        HeroInfo info = herosave.GetInfo();
        gcom.GetChild("Icon").icon = "ui://Lib/" + info.icon;
        gcom.GetChild("name").text = info.name;
        gcom.GetChild("title").text = info.titletext;
        // The Quality values 1 to 3 select the c1 page directly, and step selects the star page.
        SetControllerState("c1", (int)info.quality);
        gcom.GetChild("step").asCom.GetController("c1").selectedIndex = herosave.step;
        HeroDetail.RefreshSkills(gcom, herosave);
        //召唤引导：展示召唤到的战娘后继续
        if (!Guide03.GetInstance().guideOver)
        {
            Guide03.GetInstance().GoOnGuide();
        }
    }

    /// <summary>
    /// When a callback is set, the panel is not closed here; it closes itself only when no callback
    /// was given.
    /// </summary>
    public void onBackBtn()
    {
        if (OnBackAction != null)
        {
            OnBackAction();
        }
        else
        {
            Close();
        }
    }

    public override void Close()
    {
        OnBackAction = null;
        base.Close();
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // This check lets this panel and StageHeroPanel share one loaded package.
            if (UIPackage.GetByName("heroget") == null)
            {
                UIPackage.AddPackage("ui/heroget");
            }
            // Using GetType().Name makes a StageHeroPanel instance load the StageHeroPanel
            // component instead of this one.
            GComponent panel = UIPackage.CreateObject("heroget", GetType().Name).asCom;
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
            Dispose();
        }
    }
}
