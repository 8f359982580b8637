/*
 * Battle unit holding its attributes, board slot, HP bar, rage and skill; LoseHp applies one hit.
 */
using UnityEngine;
using FairyGUI;

//战斗中的角色
public class Role : MonoBehaviour
{
    public Attribute attribute;
    public BattleColumn positionC;
    //站位 1..9
    public int standindex;
    public GObject hpslider;
    public string icon;
    //怒气满 100 时放的技能，null 为没有
    public SkillInfo skill;
    public int rage;

    //伤害为攻击减防御 (至少 1)，暴击时乘 critaldmgper%，再加 finaldmgper%；不超过剩余的血
    public losehpReturn LoseHp(int att, bool crit, int critaldmgper, int finaldmgper, string hitfix, bool ispoison, bool flagA, bool flagB)
    {
        losehpReturn re = new losehpReturn();
        // Integer math truncates after each step. For example, att 50, def 20, crit 150 and final
        // 10 give 30, then 45, then 49.
        int dmg = System.Math.Max(1, att - attribute.def) * (crit ? critaldmgper : 100) / 100 * (100 + finaldmgper) / 100;
        // Capping at the current hp keeps hp from going below zero and reports only the damage
        // actually dealt.
        re.realdmg = System.Math.Min(attribute.hp, dmg);
        attribute.hp -= re.realdmg;
        re.dead = attribute.hp <= 0;
        hpslider.asProgress.value = attribute.hp;
        hpslider.visible = !re.dead;
        return re;
    }
}
