/*
 * Shows the owned heroes together with the selected hero's detail and four equipment slots,
 * navigable by remote as a two-row table. Init builds the rows: first the equipment slot buttons,
 * padded with nulls to a common width, then one button per hero whose choose callback refreshes
 * the detail. open shows the panel and moves the selection to a hero. Returning from the equipment
 * change panel re-runs Choose for the stored hero. RefreshRedPoint checks the team for empty slots
 * that could be filled and sets the main menu badge. Closing unloads the package, disposes the
 * panel and refreshes TeamPanel if it is built.
 */
using System;
using System.Collections.Generic;
using FairyGUI;

//英雄界面：拥有的英雄 和选中英雄的详情、装备
public class HeroPanel : GPanelBase
{
    static HeroPanel _instance;
    public static HeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new HeroPanel();
        }
        return _instance;
    }

    public HeroPanelDetail heropaneldetail = new HeroPanelDetail();
    ControlUITVG control;
    List<HeroSave> heros;
    int heroid;
    int width;

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
        //从换装备界面回来时刷新
        control.onPanelBack = () => { Choose(heroid); };

        heropaneldetail.Init(c.GetChild("detail").asCom);
        AccountUI accountUI = new AccountUI();
        accountUI.Init(c.GetChild("account").asCom);
        UIManager.GetInstance().accountlist.Add(accountUI);

        //第一行装备位置 第二行英雄
        heros = GameManager.GetInstance().savedata.GetMyHeroList();
        // Both rows share this width. For example, 4 slots and 6 heroes give a width of 6, with
        // two nulls padding the first row.
        width = Math.Max(heropaneldetail.equipitemList.Count, heros.Count);
        List<TVBtnG> list = heropaneldetail.equipitemList.ConvertAll(e => e.tvbtnG);
        while (list.Count < width)
        {
            list.Add(null);
        }
        GList herolist = c.GetChild("herolist").asList;
        foreach (HeroSave save in heros)
        {
            GObject btn = UIPackage.CreateObject("main", "heroicon");
            herolist.AddChild(btn);
            ChooseHeroBtn item = new ChooseHeroBtn();
            item.Init(btn.asCom);
            item.Refresh(save, ChooseHeroType.DIRCHOOSE);
            TVBtnG tv = UIManager.GetInstance().AddTvBtnG(btn);
            // Copied per iteration so each lambda refreshes its own hero.
            int id = save.id;
            tv.tvonchoose = () => Choose(id);
            btn.onClick.Add(() => control.ChangeChooseBtn(tv));
            list.Add(tv);
        }
        control.IrregularArray = true;
        control.refreshButtonsTable(list, width * 2, width, 2, 0, 1);
    }

    //英雄可以变强 (上阵英雄有空的装备位置 且有未穿戴的该类装备) 时主界面英雄按钮显示红点
    public void RefreshRedPoint()
    {
        SaveData save = GameManager.GetInstance().savedata;
        bool can = false;
        foreach (int id in save.account.teamlist)
        {
            List<EquipSave> worn = save.GetEquipSaveListByHero(id);
            for (int pos = 1; pos <= 4; pos++)
            {
                // worn is indexed by position minus one, and an id of 0 marks an empty team slot
                // and is skipped. Once can is true, the |= keeps it true.
                can |= id > 0 && worn[pos - 1] == null && save.GetEquipSaveListByPos(pos).Exists(e => e.host == 0);
            }
        }
        MainMenu.GetInstance().herobtn.asCom.GetController("redpoint").selectedIndex = can ? 1 : 0;
    }

    //heroid 为 0 时选中第一个英雄
    public void open(int heroid)
    {
        Show(true);
        //选中该英雄 显示它的详情
        control.ChangeChooseBtn(width + Math.Max(heros.FindIndex(h => h.id == heroid), 0) + 1);
    }

    void Choose(int heroid)
    {
        this.heroid = heroid;
        heropaneldetail.Refresh(heroid);
        UIManager.GetInstance().RefershAccount();
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/hero");
            GComponent c = UIPackage.CreateObject("hero", "HeroPanel").asCom;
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
            UIPackage.RemovePackage("ui/hero");
            Dispose();
            //换了装备：打开本界面的队伍界面刷新
            if (TeamPanel.GetInstance().transform)
            {
                TeamPanel.GetInstance().RefreshAll();
            }
        }
    }
}
