/*
 * A full-screen detail page for one piece of equipment, showing its name, step, stat bonus, note,
 * quality frame, icon and the hero wearing it. Refresh shows the panel first so the component
 * exists, then fills it from the EquipSave and its EquipInfo. Show does not add the "equip"
 * package, so it must already be loaded when the component is first built. Hiding closes the panel
 * in UIControlG and disposes it.
 */
using UnityEngine;
using FairyGUI;

public class EquipDetailPanel : GPanelBase
{
    private static EquipDetailPanel _instance;
    //================================================================
    public EquipDetailPanel()
    {
    }
    //================================================================
    public static EquipDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EquipDetailPanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
    }
    //================================================================
    public void Refresh(EquipSave equipsave)
    {
        Show(true);
        EquipInfo equipinfo = equipsave.GetInfo();
        gcom.text = equipinfo.name;
        // Steps above 5 switch c3 to 1 and print the number, so step 7 shows "7". Steps 0 to 5 use
        // c3 0 and select c1 by the step itself.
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
        EquipAddition equipaddition = equipsave.GetAddition();
        // Each AdditionType gets its own label followed by the value; any other type leaves des
        // unchanged.
        if (equipaddition.type == AdditionType.Att)
        {
            gcom.GetChild("des").asTextField.text = "攻击+" + equipaddition.value;
        }
        else if (equipaddition.type == AdditionType.Def)
        {
            gcom.GetChild("des").asTextField.text = "防御+" + equipaddition.value;
        }
        else if (equipaddition.type == AdditionType.Life)
        {
            gcom.GetChild("des").asTextField.text = "生命+" + equipaddition.value;
        }
        else if (equipaddition.type == AdditionType.Speed)
        {
            gcom.GetChild("des").asTextField.text = "速度+" + equipaddition.value;
        }
        // Appending string.Empty turns a null note into an empty string.
        gcom.GetChild("note").asTextField.text = equipinfo.note + string.Empty;
        // c1 takes the quality's enum value directly, while the item frame below uses the order S
        // 1, A 2, B 3.
        SetControllerState("c1", (int)equipinfo.quality);
        switch (equipinfo.quality)
        {
            case Quality.B:
                gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 3;
                break;
            case Quality.A:
                gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 2;
                break;
            case Quality.S:
                gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 1;
                break;
            default:
                break;
        }
        gcom.GetChild("item").icon = "ui://Lib/" + equipinfo.icon;

        // host holds a hero id, with 0 meaning unworn; the wearer's name is looked up in
        // localdata.
        if (equipsave.host != 0)
        {
            gcom.GetChild("whoEquip").asTextField.text = GameManager.GetInstance().localdata.GetHeroInfo(equipsave.host).name + "正在装备";
        }
        else
        {
            gcom.GetChild("whoEquip").asTextField.text = "未装备";
        }
    }
    //================================================================
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            GComponent c = UIPackage.CreateObject("equip", "EquipDetailPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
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
