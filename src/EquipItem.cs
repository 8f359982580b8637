/*
 * A reusable list cell that shows either an owned piece of equipment or a stack of equipment
 * pieces. The two Refresh overloads set itemtype and the matching save field, and c2 tells the
 * template which kind is shown. The equipment overload also handles an empty slot and a simple
 * mode. TV focus and clicks are forwarded to the onchoose and onclick callbacks, which are set
 * from outside; nothing happens while they are null.
 */
using UnityEngine;
using FairyGUI;
using System;

public class EquipItem : GPanelBase
{
    public int Index;
    public TVBtnG tvbtnG;
    public EquipSave equipsave;
    public EquipPieceSave piecesave;
    public ItemType itemtype;
    public Action onchoose;
    public Action onclick;
    public GObject title;
    public GObject des;
    public GObject counttext;
    public GObject ownertext;
    /// <summary>
    /// Records which overload last filled the cell; the other save field keeps whatever it held
    /// before.
    /// </summary>
    public enum ItemType { equip, piece }
    //================================================================
    public EquipItem() : base()
    {

    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);
        gcom.onClick.Add(onClick);
        tvbtnG.tvonchoose = onChoose;
        title = c.GetChild("title");
        des = c.GetChild("des");
        ownertext = c.GetChild("owner");
        counttext = c.GetChild("count");
    }
    public void Refresh(EquipSave _equipsave, bool simple = false, bool star = false)
    {
        equipsave = _equipsave;
        itemtype = ItemType.equip;
        SetControllerState("c2", 0);
        //refresh background
        EquipInfo equipinfo = equipsave == null ? null : equipsave.GetInfo();

        if (equipinfo == null)
        {
            SetControllerState("c3", 3);
        }
        else
        {
            switch (equipinfo.quality)
            {
                case Quality.B:
                    SetControllerState("c3", 2);
                    break;
                case Quality.A:
                    SetControllerState("c3", 1);
                    break;
                case Quality.S:
                    SetControllerState("c3", 0);
                    break;
                default:
                    break;
            }
        }

        //refresh text

        if (simple)
        {
            SetControllerState("c1", 0);
            if (equipsave != null&&star)
            {
                SetControllerState("c1", 3);
                gcom.GetChild("myStar").text = "<img src='ui://Lib/UI_SL_xx2' width='20' height='20' />" + equipsave.step;
            }
        }
        else
        {
            SetControllerState("c1", 1);
            if (equipsave != null)
            {
                // A host of 0 or below means unworn, so the owner text is cleared.
                if (equipsave.host > 0)
                {
                    ownertext.text = GameManager.GetInstance().localdata.GetHeroInfo(equipsave.host).name;
                }
                else
                {
                    ownertext.text = string.Empty;
                }
                // Same step rule as EquipDetailPanel: steps above 5 print the number, and 0 to 5
                // select the step directly.
                if (equipsave.step > 5)
                {
                    gcom.GetChild("step").asCom.GetController("c3").selectedIndex = 1;
                    gcom.GetChild("step").asCom.GetChild("stepNum").text = equipsave.step + string.Empty;
                }
                else
                {
                    gcom.GetChild("step").asCom.GetController("c3").selectedIndex = 0;
                    gcom.GetChild("step").asCom.GetController("c1").selectedIndex = equipsave.step;
                }
                title.text = equipinfo.name;
                EquipAddition equipaddition = equipsave.GetAddition();
                if (equipaddition.type == AdditionType.Att)
                {
                    des.text = "攻击+" + equipaddition.value;
                }
                else if (equipaddition.type == AdditionType.Def)
                {
                    des.text = "防御+" + equipaddition.value;
                }
                else if (equipaddition.type == AdditionType.Life)
                {
                    des.text = "生命+" + equipaddition.value;
                }
                else if (equipaddition.type == AdditionType.Speed)
                {
                    des.text = "速度+" + equipaddition.value;
                }
            }
        }
        // With no save the icon is cleared, so a reused cell shows no stale icon.
        if (equipsave != null)
        {
            //refresh icon
            gcom.icon = "ui://Lib/" + equipinfo.icon;
        }
        else
        {
            gcom.icon = string.Empty;
        }
    }
    public void Refresh(EquipPieceSave _piecesave)
    {
        piecesave = _piecesave;
        itemtype = ItemType.piece;
        SetControllerState("c1", 1);
        SetControllerState("c2", 1);
        // piecesave is used without a null check, so this overload needs a non-null save.
        EquipInfo equipinfo = piecesave.GetInfo();
        //refresh text
        title.text = equipinfo.name + "碎片";
        // Shows owned over required count; 3 pieces of a 10-piece item give "3/10".
        counttext.text = piecesave.count + "/" + equipinfo.needpiece;
        //refresh icon
        gcom.icon = "ui://Lib/" + equipinfo.icon;
        //refresh background
        switch (equipinfo.quality)
        {
            case Quality.B:
                SetControllerState("c3", 2);
                break;
            case Quality.A:
                SetControllerState("c3", 1);
                break;
            case Quality.S:
                SetControllerState("c3", 0);
                break;
            default:
                break;
        }
    }
    //================================================================
    private void onChoose()
    {
        if (onchoose != null)
        {
            onchoose();
        }
    }
    /// <summary>
    /// Virtual so a subclass can replace the click handling.
    /// </summary>
    public virtual void onClick()
    {
        if (onclick != null)
        {
            onclick();
        }
    }
}
