/*
 * Shows a hero's star-up from the old step to the new one, with stats before and after. It reuses
 * NewHeroPanel's button and callback handling. Through the type name, it loads its own component
 * from the same package. The new GetInstance keeps a separate singleton from the base panel.
 */
using System;

//战娘升星：旧星级到新星级，以及前后的属性；按键和打开关闭同 NewHeroPanel
public class StageHeroPanel : NewHeroPanel
{
    static StageHeroPanel _instance;
    public static new StageHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StageHeroPanel();
        }
        return _instance;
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

        // Both stat sets use the current level and differ only in step, so the change shown comes
        // from the star-up alone.
        Attribute before = GameManager.GetInstance().GetHeroAttribute(info.save.id, info.save.lv, info.oldstep);
        Attribute now = GameManager.GetInstance().GetHeroAttribute(info.save.id, info.save.lv, info.newstep);
        // The before values carry labels, while the new values are plain numbers.
        gcom.GetChild("Life").text = "生命：" + before.maxhp;
        gcom.GetChild("Att").text = "攻击：" + before.att;
        gcom.GetChild("Def").text = "防御：" + before.def;
        gcom.GetChild("Move").text = "速度：" + before.speed;
        gcom.GetChild("LifeNow").text = now.maxhp.ToString();
        gcom.GetChild("AttNow").text = now.att.ToString();
        gcom.GetChild("DefNow").text = now.def.ToString();
        gcom.GetChild("MoveNow").text = now.speed.ToString();
    }
}
