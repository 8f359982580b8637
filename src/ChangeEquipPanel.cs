/*
 * Lets the player choose equipment for one slot of a hero. Refresh gets every saved piece for that
 * slot position; with none, it offers a trip to PubPanel and never opens. Otherwise it stores the
 * hero and slot and rebuilds the list with EquipPanel.AddItem in a five-column remote grid.
 * changeClick measures fight power before and after the change, closes the panel and reports the
 * difference through PowerChangePanel.
 */
using System.Collections.Generic;
using FairyGUI;

//为英雄的一个装备位置选择装备 选中正穿在该位置的装备则卸下
public class ChangeEquipPanel : GPanelBase
{
    static ChangeEquipPanel _instance;
    public static ChangeEquipPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChangeEquipPanel();
        }
        return _instance;
    }

    public List<EquipItem> equipitemlist = new List<EquipItem>();
    ControlUITVG control;
    /// <summary>
    /// Set by Refresh and read by changeClick, so a click only makes sense after a Refresh that
    /// opened the panel.
    /// </summary>
    int heroid;
    int pos;

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
    }

    public void Refresh(int heroid, int pos)
    {
        List<EquipSave> equips = GameManager.GetInstance().savedata.GetEquipSaveListByPos(pos);
        if (equips.Count == 0)
        {
            NoticePanel.GetInstance().Refresh("没有可以穿戴的装备,是否前往召唤?", true, () => { PubPanel.GetInstance().Show(true); });
            return;
        }
        // Set only once the list is known to be non-empty; when it is empty, the old values stay.
        this.heroid = heroid;
        this.pos = pos;
        Show(true);
        GList list = gcom.GetChild("itemlist").asList;
        // The list and its items are rebuilt from scratch on every Refresh.
        list.RemoveChildren();
        equipitemlist.Clear();
        List<TVBtnG> btns = new List<TVBtnG>();
        foreach (EquipSave equip in equips)
        {
            EquipItem item = EquipPanel.AddItem(list, btns, e => changeClick(e.equipsave));
            item.Refresh(equip);
            equipitemlist.Add(item);
        }
        // Five columns, rows derived from the count: 12 pieces give (12 + 4) / 5 = 3 rows,
        // starting on the first.
        control.refreshButtonsTable(btns, btns.Count, 5, 0, 0, 0);
    }

    public void changeClick(EquipSave equipsave)
    {
        SaveData save = GameManager.GetInstance().savedata;
        int oldPower = GameManager.GetInstance().GetHeroAttribute(save.GetHeroSave(heroid)).fightpower;
        // Choosing the piece this hero already wears in this slot takes it off instead of wearing
        // it.
        if (equipsave.host == heroid && equipsave.hostpos == pos)
        {
            save.UnWearEquipHeroPos(heroid, pos);
        }
        else
        {
            save.WearEquipToHeroPos(heroid, pos, equipsave.id);
        }
        Show(false);
        // For example, power 1000 before and 1200 after passes +200.
        PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetHeroAttribute(save.GetHeroSave(heroid)).fightpower - oldPower);
        if (!GuideEquip.GetInstance().guideOver)//装备引导 战斗力提示播完后继续
        {
            // closeAct clears itself before the guide step, so the step runs only once.
            PowerChangePanel.GetInstance().closeAct = () => { PowerChangePanel.GetInstance().closeAct = null; GuideEquip.GetInstance().GoOnGuide(); };
        }
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/equip");
            GComponent c = UIPackage.CreateObject("equip", "ChangeEquipPanel").asCom;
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
