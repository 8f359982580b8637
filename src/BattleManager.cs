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
}
