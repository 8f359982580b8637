/*
 * Base component for skill effects that holds the caster, its side, the target list and the damage
 * settings used for every hit. Its three Attack overloads damage living targets: one filters by
 * battle column, one by stand index, and one hits the whole list. Each hit calls the target's
 * LoseHp with a fresh crit roll and adds the returned realdmg to the attacker's dps total. Derived
 * skills decide when to call Attack, usually from coroutines, and call Dispose when finished.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using FairyGUI;
using LitJson;

public class CustomSkill:MonoBehaviour
{
    public Role attacker;
    public RoleType type;
    public List<Role> targetlist = new List<Role>();

    public int att;
    /// <summary>
    /// Compared against a roll from 0 to 99, so this works as a percent chance: 30 crits about 30%
    /// of the time, 100 or more always crits, and 0 or less never does.
    /// </summary>
    public int crital;
    public int critaldmgper;
    public int finaldmgper;
    public bool ispoison;
    public string hitfix;


    public void Dispose()
    {
        // Destroys the whole GameObject, which also stops the coroutines of derived skills running
        // on it.
        GameObject.Destroy(gameObject);
    }

    public void Attack(BattleColumn colum)
    {
        for (int i = 0; i < targetlist.Count; i++)
        {
            if (targetlist[i].positionC == colum)
            {
				if (targetlist [i].attribute.hp > 0) {
					// Targets at 0 hp or below are skipped, so they add nothing to dps.
					losehpReturn re = targetlist [i].LoseHp (att, UnityEngine.Random.Range (0, 100) < crital, critaldmgper, finaldmgper, hitfix, ispoison, false, true);
					attacker.attribute.dps+=re.realdmg;
				}
            }
        }
    }
    public void Attack(int pos)
    {
        for (int i = 0; i < targetlist.Count; i++)
        {
            if (targetlist[i].standindex == pos)
            {
				if (targetlist [i].attribute.hp > 0) {
					losehpReturn re = targetlist [i].LoseHp (att, UnityEngine.Random.Range (0, 100) < crital, critaldmgper, finaldmgper, hitfix, ispoison, false, true);
					attacker.attribute.dps+=re.realdmg;
				}
            }
        }
    }

    public void Attack()
    {
        for (int i = 0; i < targetlist.Count; i++)
        {
			if (targetlist [i].attribute.hp > 0 && targetlist [i].attribute.hp > 0) {
				losehpReturn re = targetlist [i].LoseHp (att, UnityEngine.Random.Range (0, 100) < crital, critaldmgper, finaldmgper, hitfix, ispoison, false, true);
				attacker.attribute.dps+=re.realdmg;
			}		
        }
    }
}

public class losehpReturn
{
    public bool dead;
    public int realdmg;
}
