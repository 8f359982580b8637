/*
 * Lists the player's equipment, or equipment pieces, across five tabs and adds each cell to the
 * remote-control button table. Init wires the close button and the five page buttons. pagonclick
 * rebuilds the list from save data, with the page buttons forming the first row of navigation.
 * Clicking equipment opens its detail panel; clicking a piece tries to compose it and, on success,
 * re-lists the same tab before showing the rewards. Show builds the component from the "ui/equip"
 * package when it is missing, and on close unloads the package and disposes, so the next Show
 * rebuilds everything.
 */
using System.Collections.Generic;
using FairyGUI;

//装备界面 页:0 全部 1 武器 2 防具 3 饰品 4 碎片
public class EquipPanel : GPanelBase
{
    /// <summary>
    /// Created lazily on first GetInstance and then reused, even after Dispose clears its
    /// component.
    /// </summary>
    static EquipPanel _instance;
    public static EquipPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EquipPanel();
        }
        return _instance;
    }

    public GObject pieceBtn;
    public GList itemlistObj;
    ControlUITVG control;
    List<TVBtnG> pagebtns = new List<TVBtnG>();
    /// <summary>
    /// Current tab, 0 to 4, kept so a successful compose can redraw the same tab.
    /// </summary>
    int page;

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);

        itemlistObj = c.GetChild("itemlist").asList;
        pagebtns.Clear();
        for (int i = 0; i < 5; i++)
        {
            // Copied per iteration so each lambda keeps its own page number rather than the final
            // value of i, which is 5.
            int p = i;
            GObject btn = c.GetChild("page" + i);
            btn.onClick.Add(() => pagonclick(p));
            pagebtns.Add(UIManager.GetInstance().AddTvBtnG(btn));
        }
        pieceBtn = pagebtns[4].gobj;
        //页按钮下方没有格子时 下键选最近的格子
        control.IrregularArray = true;
    }

    //切换页 列出该页的装备或碎片 (新得的碎片在前)
    public void pagonclick(int page)
    {
        this.page = page;
        SetControllerState("c1", page);
        itemlistObj.RemoveChildren();
        // Navigation starts with the five page buttons, and AddItem appends each cell after them.
        List<TVBtnG> list = new List<TVBtnG>(pagebtns);
        SaveData save = GameManager.GetInstance().savedata;
        if (page == 4)
        {
            // Walks backwards so the latest piece save is listed first; pieces with a count of 0
            // are skipped.
            for (int i = save.equippiecesaves.Count - 1; i >= 0; i--)
            {
                if (save.equippiecesaves[i].count > 0)
                {
                    AddItem(itemlistObj, list, ItemClick).Refresh(save.equippiecesaves[i]);
                }
            }
        }
        else
        {
            // Pages 1 to 3 cast straight to EquipType (Arms, Armor, Ornaments), so tab order must
            // match the enum values.
            foreach (EquipSave equip in page == 0 ? save.equiplist : save.GetEquipSaveListByType((EquipType)page))
            {
                AddItem(itemlistObj, list, ItemClick).Refresh(equip);
            }
        }
        control.refreshButtonsTable(list, list.Count, pagebtns.Count, 0, page, 0);
    }

    //在列表中加一个装备格子 按钮加到遥控器按钮表
    public static EquipItem AddItem(GList itemlist, List<TVBtnG> btns, System.Action<EquipItem> click)
    {
        GObject obj = UIPackage.CreateObject("equip", "EquipItem");
        itemlist.AddChild(obj);
        EquipItem item = new EquipItem();
        item.Init(obj.asCom);
        // The lambda captures this item, so the click handler receives the clicked cell.
        item.onclick = () => click(item);
        btns.Add(item.tvbtnG);
        return item;
    }

    void ItemClick(EquipItem item)
    {
        if (item.itemtype == EquipItem.ItemType.equip)
        {
            EquipDetailPanel.GetInstance().Refresh(item.equipsave);
            return;
        }
        // An empty reward list is read as not enough pieces to compose.
        List<RewardProcess> list = GameManager.GetInstance().ComposeEquipPiece(item.piecesave.id);
        if (list.Count == 0)
        {
            NoticePanel.GetInstance().Refresh("碎片不足，无法合成", false, null);
            return;
        }
        // Re-listing first means the lowered piece count and any new equipment appear behind the
        // reward display.
        pagonclick(page);
        ShowAllRewardManager.GetInstance().BeginShow(list, false);
    }

    public override void Show(bool b)
    {
        // Either reference being null means the panel was never built or was disposed, so it is
        // rebuilt.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/equip");
            GComponent c = UIPackage.CreateObject("equip", "EquipPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            pagonclick(0);
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // Dispose nulls gcom and transform, which makes the next Show rebuild the panel.
            UIPackage.RemovePackage("ui/equip");
            Dispose();
        }
    }
}
