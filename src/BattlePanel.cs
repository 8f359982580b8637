/*
 * Battle HUD singleton built from the "battle" package on first show. Init makes the pause button
 * the remote's back button, takes the action bar's item list and sets up a UseSkillPanel on the
 * "skill" child. RefreshAction fills that list with the icons of the roles in turn order.
 * Show(false) on a panel with no component returns without building one. Show(true) switches key
 * response back on, and hiding disposes the panel.
 */
using System.Collections.Generic;
using FairyGUI;

//战斗界面：行动条、血条、放技能的提示、暂停
public class BattlePanel : GPanelBase
{
    static BattlePanel _instance;
    public static BattlePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattlePanel();
        }
        return _instance;
    }

    //行动条上显示的头像，按行动顺序
    public List<GObject> actionlist = new List<GObject>();
    public UseSkillPanel skillpanel;
    /// <summary>
    /// A fixed set of items; roles beyond its size are not shown.
    /// </summary>
    GList actionitems;

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject pausebtn = c.GetChild("PauseBtn");
        pausebtn.onClick.Add(() => PausePanel.GetInstance().Show(true));
        control.backBtn = UIManager.GetInstance().AddTvBtnG(pausebtn);
        control.refreshButtonsTable(new List<TVBtnG> { control.backBtn }, 1);
        actionitems = c.GetChild("actionBar").asCom.GetChild("actionlist").asList;
        skillpanel = new UseSkillPanel();
        skillpanel.Init(c.GetChild("skill").asCom);
    }

    public void RefreshAction(List<Role> order)
    {
        actionlist.Clear();
        // For example, with six items and four roles, the first four show icons and the last two
        // are hidden.
        for (int i = 0; i < actionitems.numItems; i++)
        {
            GObject item = actionitems.GetChildAt(i);
            item.visible = i < order.Count;
            if (item.visible)
            {
                // The icon is a URL in the "Lib" package named after the role's icon.
                item.icon = "ui://Lib/" + order[i].icon;
                actionlist.Add(item);
            }
        }
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // EndBattle calls Show(false); this early return avoids building a panel only to close
            // it.
            if (!b)
            {
                return;
            }
            UIPackage.AddPackage("ui/battle");
            GComponent c = UIPackage.CreateObject("battle", "BattlePanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            //载入战斗时关掉的按键 (召唤引导结束进入战斗) 在战斗开始时恢复
            UIControlG.CanResponseKeyControlUITV = true;
            UIControlG.GetInstance().addUI(gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(gameObject);
            Dispose();
        }
    }
}
