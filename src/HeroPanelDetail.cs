/*
 * Pairs a HeroDetail with four EquipItem cells for positions 1 to 4. Refresh remembers the hero,
 * fills the detail and shows the hero's worn equipment slot by slot. Clicking a cell opens the
 * equipment change panel for that hero, at the position derived from the cell's list index plus
 * one.
 */
using System.Collections.Generic;
using FairyGUI;

//英雄界面中选中英雄的详情 和它的四个装备位置 (1 武器 2 防具 3、4 饰品)
public class HeroPanelDetail
{
    public List<EquipItem> equipitemList = new List<EquipItem>();
    HeroDetail detail = new HeroDetail();
    int heroid;

    public void Init(GComponent c)
    {
        detail.Init(c);
        equipitemList.Clear();
        for (int pos = 1; pos <= 4; pos++)
        {
            EquipItem item = new EquipItem();
            item.Init(c.GetChild("equip" + pos).asCom);
            item.onclick = () => EquipClick(item);
            equipitemList.Add(item);
        }
    }

    public void Refresh(int heroid)
    {
        this.heroid = heroid;
        detail.Refresh(heroid);
        List<EquipSave> equips = GameManager.GetInstance().savedata.GetEquipSaveListByHero(heroid);
        for (int i = 0; i < equipitemList.Count; i++)
        {
            equipitemList[i].Refresh(equips[i], true, true);
        }
    }

    public void EquipClick(EquipItem item)
    {
        ChangeEquipPanel.GetInstance().Refresh(heroid, equipitemList.IndexOf(item) + 1);
    }
}
