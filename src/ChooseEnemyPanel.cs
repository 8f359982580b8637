/*
 * Runs the arena opponent search: showing the panel builds it on first use, fills in the player's
 * own rank and account, then starts a coroutine that waits a few seconds before picking an AI
 * opponent. The opponent is drawn from the local AI list near the player's saved rank. Its rank,
 * account and fight power are shown, then an intro transition plays. When the transition ends, the
 * panel hides and hands the chosen AI to the ready panel. Hiding stops any pending search,
 * unregisters the panel and disposes it, so the next Show rebuilds everything through Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using DG.Tweening;
using DG.Tweening.Core;

public class ChooseEnemyPanel : GPanelBase
{
    /// <summary>
    /// Shared instance returned by GetInstance; the panel's UI objects are created later, by Show.
    /// </summary>
    static ChooseEnemyPanel _instance;
    /// <summary>
    /// Handle of the running search so that hiding the panel early can stop it before an opponent
    /// is picked.
    /// </summary>
    Coroutine findingCor;
    MonoComponent mono;
    ControlUITVG control;
    /// <summary>
    /// Picked opponent, kept after the panel hides because StartBattleAni reads it.
    /// </summary>
    AiInfo enemyInfo;
    RankUI myRankUI = new RankUI();
    RankUI enemyRankUI = new RankUI();

    public static ChooseEnemyPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChooseEnemyPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        // Key and remote navigation for the panel; the search switches its touch input off once an
        // opponent is found.
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        
        //返回按钮
        {
            GObject closeBtn = c.GetChild("CloseBtn");
            closeBtn.onClick.Add(CloseOnClick);
            control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
            
        }
        myRankUI.Init(gcom.GetChild("playerRank").asCom);
        enemyRankUI.Init(gcom.GetChild("enemyRank").asCom);
        gcom.fairyBatching = true;
        // Host component for the search coroutine.
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        GameObject back = Instantiate(Resources.Load("hylm/scene/pvp")) as GameObject;
        GoWrapper w = new GoWrapper(back);
        gcom.GetChild("back").asGraph.SetNativeObject(w);
    }

    void CloseOnClick()
    {
        Close();
    }

    void RefreshMyself()
    {
        myRankUI.Refresh(true, 2);
        AccountUI playerUI = new AccountUI();
        playerUI.Init(gcom.GetChild("player").asCom);
        playerUI.Refresh();

        // Every Show(true) starts a new search.
        findingCor = mono.StartCoroutine(GoFinding());
    }
    
    IEnumerator GoFinding()
    {
        // The integer overload of Random.Range excludes its upper bound, so the wait is 3, 4 or 5
        // seconds.
        yield return new WaitForSeconds(Random.Range(3, 6));
        GameManager.GetInstance().savedata.IsAIBattling(true);
        // Input is frozen from here until the next Show(true) turns it back on, so nothing can be
        // clicked during the intro.
        gcom.touchable = false;
        if (control)
        {
            control.StopReceivingTouch = true;
        }
        RefreshEnemy();
        AudioManager.GetInstance().PlaySound("ui_stamp");
    }

    void RefreshEnemy()
    {
        // Random.Range(1, 11) yields 1 to 10, so values 9 and 10 give a 20% chance of looking one
        // rank lower. A rank-1 player always searches rank 1. For example, at rank 5 the search
        // asks for rank 4 about one time in five.
        enemyInfo = GetEnemyInfo(GameManager.GetInstance().savedata.account.rank + (Random.Range(1, 11) > 8 && GameManager.GetInstance().savedata.account.rank > 1 ? -1 : 0));
        if (enemyInfo != null)
        {
            
            // The second argument is a random 0, 1 or 2.
            enemyRankUI.Refresh(enemyInfo.rank, Random.Range(0, 3), true, 2);
            enemyInfo.Shuffle();
            AccountUI enemyUI = new AccountUI();
            enemyUI.Init(gcom.GetChild("enemy").asCom);
            enemyUI.Refresh(GameManager.GetInstance().GetTeamLeader(enemyInfo.teamlist), enemyInfo.name, enemyInfo.GetFightPower());
            // StartBattleAni runs only when transition t1 finishes.
            gcom.GetTransition("t1").Play(StartBattleAni);
            SetControllerState("c1", 1);  
        }
        else
        {
            Debug.Log("寻找对手出错！");
        }
    }

    void StartBattleAni()
    {
        // Hiding disposes this panel, but enemyInfo is still a field, so the ready panel receives
        // the picked AI.
        Show(false);
        AIReadyPanel.GetInstance().Refresh(enemyInfo);
    }

    /// <summary>
    /// Every AI of exactly the requested rank is a candidate. Above rank 3, each AI one rank higher
    /// joins with a 50% chance. If nobody qualifies, the fallback uses AIs sharing the rank of the
    /// first entry in the list. The method returns null only when the AI list is empty.
    /// </summary>
    AiInfo GetEnemyInfo(int rank)
    {
        List<AiInfo> aiRankList = new List<AiInfo>();
        for (int i = 0; i < GameManager.GetInstance().localdata.ais.Count; i++)
        {
            if (GameManager.GetInstance().localdata.ais[i].rank == rank)
            {
                aiRankList.Add(GameManager.GetInstance().localdata.ais[i]);
            }
            if (rank > 3
                && GameManager.GetInstance().localdata.ais[i].rank == rank + 1 
                && Random.Range(0,100) < 50)
            {
                aiRankList.Add(GameManager.GetInstance().localdata.ais[i]);
            }
        }
        if (aiRankList.Count > 0)
        {
            // One candidate is picked uniformly at random.
            return aiRankList[Random.Range(0, aiRankList.Count)];
        }
        else
        {
            for (int i = 0; i < GameManager.GetInstance().localdata.ais.Count; i++)
            {
                if (GameManager.GetInstance().localdata.ais[i].rank == GameManager.GetInstance().localdata.ais[0].rank)
                {
                    aiRankList.Add(GameManager.GetInstance().localdata.ais[i]);
                }
            }
        }
        if (aiRankList.Count > 0)
        {
            return aiRankList[Random.Range(0, aiRankList.Count)];
        }
        return null;
    }

    #region(Show)
    public override void Show(bool b)
    {
        // Builds the panel from the arena package whenever it has not been created yet, including
        // after an earlier Dispose.
        if (gcom == null || transform == null)
        {
            GComponent panel = UIPackage.CreateObject("arena", "ChooseEnemyPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);

        if (b)
        {
            gcom.touchable = true;
            if (control)
            {
                control.StopReceivingTouch = false;
            }
            UIControlG.GetInstance().addUI(transform.gameObject);
            RefreshMyself();
        }
        else
        {
            if (findingCor != null)
            {
                mono.StopCoroutine(findingCor);
            }
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
    #endregion

}
