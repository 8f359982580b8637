using System;
using System.Collections.Generic;
using FairyGUI;

//战娘升星：旧星级到新星级，以及前后的属性
public class StageHeroPanel : GPanelBase
{
    private Action OnBackAction;

    static StageHeroPanel _instance;
    public static StageHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StageHeroPanel();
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

    public void Refresh(HeroStageUpInfo info, Action onback)
    {
        Show(true);
        OnBackAction = onback;

        HeroInfo heroinfo = info.save.GetInfo();
        gcom.GetChild("Icon").icon = "ui://Lib/" + heroinfo.icon;
        gcom.GetChild("title").text = heroinfo.name;
        SetControllerState("c1", (int)heroinfo.quality);
        gcom.GetChild("stepBefore").asCom.GetController("c1").selectedIndex = info.oldstep;
        gcom.GetChild("stepAfter").asCom.GetController("c1").selectedIndex = info.newstep;

        Attribute before = GameManager.GetInstance().GetHeroAttribute(info.save.id, info.save.lv, info.oldstep);
        Attribute now = GameManager.GetInstance().GetHeroAttribute(info.save.id, info.save.lv, info.newstep);
        gcom.GetChild("Life").text = "生命：" + before.maxhp;
        gcom.GetChild("Att").text = "攻击：" + before.att;
        gcom.GetChild("Def").text = "防御：" + before.def;
        gcom.GetChild("Move").text = "速度：" + before.speed;
        gcom.GetChild("LifeNow").text = now.maxhp.ToString();
        gcom.GetChild("AttNow").text = now.att.ToString();
        gcom.GetChild("DefNow").text = now.def.ToString();
        gcom.GetChild("MoveNow").text = now.speed.ToString();
    }

    private void onBackBtn()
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
            if (UIPackage.GetByName("heroget") == null)
            {
                UIPackage.AddPackage("ui/heroget");
            }
            GComponent panel = UIPackage.CreateObject("heroget", "StageHeroPanel").asCom;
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
