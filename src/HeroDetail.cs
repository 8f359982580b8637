/*
 * Fills a hero detail component from the hero's save: name, quality state, level, star step,
 * computed attributes, fight power and then the skill slots. RefreshSkills is static so other
 * panels with the same skill1..skillN children can reuse it. It pairs each skill in the hero's
 * list with its open flag by index.
 */
using System.Collections.Generic;
using FairyGUI;

//英雄详情：名字、品质、等级、星级、属性和技能 (队伍界面、选择英雄界面)
public class HeroDetail : GPanelBase
{
    public void Refresh(int heroid)
    {
        HeroSave save = GameManager.GetInstance().savedata.GetHeroSave(heroid);
        HeroInfo info = save.GetInfo();
        Attribute att = GameManager.GetInstance().GetHeroAttribute(save);
        gcom.GetChild("name").text = info.name;
        SetControllerState("c1", (int)info.quality);
        gcom.GetChild("lv").text = "Lv" + save.lv;
        gcom.GetChild("step").asCom.GetController("c1").selectedIndex = save.step;
        gcom.GetChild("Life").text = att.maxhp.ToString();
        gcom.GetChild("Att").text = att.att.ToString();
        gcom.GetChild("Def").text = att.def.ToString();
        gcom.GetChild("Move").text = att.speed.ToString();
        gcom.GetChild("fightpower").text = att.fightpower.ToString();
        RefreshSkills(gcom, save);
    }

    //技能 skill1.. 的图标、名字和是否已开启 (获得战娘界面同样)
    public static void RefreshSkills(GComponent gcom, HeroSave save)
    {
        HeroInfo info = save.GetInfo();
        List<bool> open = GameManager.GetInstance().GetHeroSkillOpenStat(save.id, save.lv, save.step);
        for (int i = 0; i < info.skilllist.Count; i++)
        {
            SkillInfo skill = GameManager.GetInstance().localdata.GetSkillInfo(info.skilllist[i]);
            GComponent skillobj = gcom.GetChild("skill" + (i + 1)).asCom;
            skillobj.icon = "ui://Lib/" + skill.icon;
            skillobj.text = skill.name;
            // Controller index 0 shows an opened skill and 1 a locked one; open needs at least as
            // many entries as skilllist.
            skillobj.GetController("c1").selectedIndex = open[i] ? 0 : 1;
        }
    }
}
