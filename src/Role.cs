using UnityEngine;
using FairyGUI;

public class Role : MonoBehaviour
{
    public Attribute attribute;
    public BattleColumn positionC;
    public int standindex;
    public GObject hpslider;

    public losehpReturn LoseHp(int att, bool crit, int critaldmgper, int finaldmgper, string hitfix, bool ispoison, bool flagA, bool flagB)
    {
        return null;
    }
}
