using System.Collections.Generic;
using UnityEngine;

public class BattleManager
{
    static BattleManager _instance;
    public static BattleManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattleManager();
        }
        return _instance;
    }

    public BattleType battletype;
    public BattleProgress battleprogress;
    public LevelInfo currentlevel;
    public List<Hero> herolist = new List<Hero>();
    public List<Vector3> heroposlist = new List<Vector3>();
    public List<Vector3> monsterposlist = new List<Vector3>();

    public void StartBattle()
    {
    }

    public void StartGuideBattle()
    {
    }

    public void StartMove()
    {
    }

    public void RefreshSpeed()
    {
    }

    public void StopCorotine()
    {
    }

    public void EndBattle()
    {
    }

    public void SheepUnloadScene()
    {
    }

    //竞技场战斗的结果 (battletype 为 AI): 胜利加一颗段位星, 失败减一颗; 回主界面重开竞技场
    public void EndAIBattle(bool win)
    {
        if (win)
        {
            GameManager.GetInstance().savedata.AddRankStar();
        }
        else
        {
            GameManager.GetInstance().savedata.MinusRankStar();
        }
        GameManager.GetInstance().savedata.IsAIBattling(false);
        MainMenu.GetInstance().backtype = win ? BackMainType.AIWIN : BackMainType.AILOSE;
        EndBattle();
        LoadingPanel.GetInstance().UnloadScene(() => { MainMenu.GetInstance().Show(true); });
    }
}
