using System.Collections.Generic;
using FairyGUI;

//竞技场开战前: 双方阵容, 然后开始AI战斗
public class AIReadyPanel : GPanelBase
{
    static AIReadyPanel _instance;
    public static AIReadyPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AIReadyPanel();
        }
        return _instance;
    }

    //对手: AI战斗的敌方阵容
    public AiInfo enemyinfo;

    public void Refresh(AiInfo enemyinfo)
    {
        this.enemyinfo = enemyinfo;
        Show(true);
        List<int> team = GameManager.GetInstance().savedata.account.teamlist;
        for (int i = 0; i < team.Count; i++)
        {
            SetHero(gcom.GetChild("hero" + (i + 1)), team[i]);
        }
        for (int i = 0; i < enemyinfo.teamlist.Count; i++)
        {
            SetHero(gcom.GetChild("enemy" + (i + 1)), enemyinfo.teamlist[i].id);
        }
        gcom.GetChild("fightpower").text = GameManager.GetInstance().GetFightPower() + "";
        gcom.GetChild("enemyfightpower").text = enemyinfo.GetFightPower() + "";
        gcom.GetTransition("t0").Play(StartBattle);
    }

    //九个位置之一 (id 为 0 的位置为空)
    void SetHero(GObject pos, int id)
    {
        pos.visible = id > 0;
        if (id > 0)
        {
            pos.icon = "ui://Lib/" + GameManager.GetInstance().localdata.GetHeroInfo(id).icon;
        }
    }

    void StartBattle()
    {
        Show(false);
        BattleManager.GetInstance().battletype = BattleType.AI;
        BattleManager.GetInstance().StartBattle();
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            GComponent panel = UIPackage.CreateObject("arena", "AIReadyPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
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
