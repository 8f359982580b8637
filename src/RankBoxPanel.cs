using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;

using FairyGUI;
using UnityEngine.Events;


/// <summary>
/// Shows the rank reward box. Refresh merges the rank rewards, grants them through GameManager and
/// records the highest rank. If anything was granted, it opens the panel with a title and a box
/// skin for that rank. Clicking the box plays its open animation once. The skeleton's over event
/// then passes the rewards to a reward display and closes the panel.
/// </summary>
public class RankBoxPanel : GPanelBase
{
    /// <summary>
    /// Box skeleton created in Init and wrapped into the icon graph by Refresh.
    /// </summary>
    private SkeletonAnimation boxSkeleton;

    /// <summary>
    /// Merged reward list built by Refresh; the over event passes it to MopUpPanel.
    /// </summary>
    private List<Reward> rewardlist;
    static RankBoxPanel _instance;


    public static RankBoxPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RankBoxPanel();
        }
        return _instance;
    }

    #region(Init)




    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG vg = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        //上按钮
        {
            GObject but = c.GetChild("BoxBtn");
            but.onClick.Add(OpenBox);

            var list = new List<TVBtnG>();
            list.Add(UIManager.GetInstance().AddTvBtnG(but));
            vg.isGetOldBut = false;//是否接替之前上一级的按钮
            vg.refreshButtonsTable(list, list.Count, list.Count, 1, 0, 0);//刷新

        }
        GameObject b = Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxSkeleton = b.GetComponent<SkeletonAnimation>();


        boxSkeleton.transform.localScale = new Vector3(60,60,60);
    }

    #endregion

    #region (AnimHandle)


    /// <summary>
    /// Responds to events fired by the box animation. The open event only plays a sound. The over
    /// event passes the results to a single-reward display when there is exactly one, and to
    /// MopUpPanel when there are several, then closes the panel in either case.
    /// </summary>
    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "open":
                {
                    AudioManager.GetInstance().PlaySound("play_magic_cast4");
                    break;
                }
            case "over":
                {
                    if (rewardProcess != null)
                    {
                        if (rewardProcess.Count == 1)
                        {
                            ShowAllRewardManager.GetInstance().BeginShow(rewardProcess, false);
                        }
                        else
                        {
                            MopUpPanel.GetInstance().Refresh(rewardlist, rewardProcess, rewardlist.Count, false, true);
                        }
                    }
                    Show(false);
                        break;
                }
        }

    }

    void OpenBox()
    {
        // Once open is playing, further clicks neither restart it nor replay the sound.
        if (boxSkeleton.state.GetCurrent(0).Animation.Name != "open")
        {
            boxSkeleton.state.SetAnimation(0, "open", false);
            gcom.GetChild("hide").visible = false;
            AudioManager.GetInstance().PlaySound("play_magic_cast16");
        }
    }




    #endregion

   /// <summary>
   /// Results from ToGetReward for the current box; Refresh stores them only when the list is not
   /// empty.
   /// </summary>
   private List<RewardProcess> rewardProcess;


    public void Refresh()
    {
       List<Reward> ranklist = GameManager.GetInstance().localdata.GetRankReward();
    //获得奖励集合

        rewardlist = new List<Reward>();
        // All coin entries and all diamond entries are each merged into one reward. The final list
        // is coin, then diamond, then the rest in their original order, because each is inserted
        // at the front with diamond first. For example, coin 100, item X, coin 50 and diamond 10
        // become coin 150, diamond 10 and X.
        Reward coin = new Reward(RewardType.Coin, 0, 0);
        Reward dia = new Reward(RewardType.Diamond, 0, 0);
        for (int i = 0; i < ranklist.Count; i++)
        {
            if (ranklist[i].type == RewardType.Coin)
            {
                coin.count += ranklist[i].count;
            }
            else if (ranklist[i].type == RewardType.Diamond)
            {
                dia.count += ranklist[i].count;
            }
            else
            {
                rewardlist.Add(ranklist[i]);
            }
        }
        if (dia.count > 0)
        {
            rewardlist.Insert(0, dia);
        }
        if (coin.count > 0)
        {
            rewardlist.Insert(0, coin);
        }

        List<RewardProcess> reprocess = GameManager.GetInstance().ToGetReward(rewardlist, true);

        //srtting:是需要在计算出完整结果之后设置
        GameManager.GetInstance().savedata.SetHighestRank();

        
        // When nothing was granted, the panel is not opened.
        if (reprocess.Count > 0)
        {
            rewardProcess = reprocess;
            // The panel must be shown before the skin is set, because Show creates boxSkeleton
            // through Init when the panel does not exist yet.
            Show(true);
            gcom.GetChild("title").text = "[color=#F0E0B6,#F0B63A]" + GameManager.GetInstance().localdata.GetRankInfo(GameManager.GetInstance().savedata.account.highestRank).name + "段位奖励[/color]";
        }
        else
        {
            return;
        }

        // The skin follows the highest rank: 6 and below uses skin 1, 7 to 12 uses skin 2, and
        // anything above uses skin 3.
        if (GameManager.GetInstance().savedata.account.highestRank <= 6)
        {
            boxSkeleton.initialSkinName = "1";
        }
        else if (GameManager.GetInstance().savedata.account.highestRank >= 7 && GameManager.GetInstance().savedata.account.highestRank <= 12)
        {
            boxSkeleton.initialSkinName = "2";
        }
        else
        {
            boxSkeleton.initialSkinName = "3";
        }


        // Reset rebuilds the skeleton so that the new initialSkinName takes effect.
        boxSkeleton.Reset();
        boxSkeleton.state.SetAnimation(0, "idle1", true);
        GoWrapper w = new GoWrapper(boxSkeleton.gameObject);
        gcom.GetChild("icon").asGraph.SetNativeObject(w);

        // HandleEvent is subscribed on each Refresh.
        boxSkeleton.state.Event += HandleEvent;
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            GComponent panel = UIPackage.CreateObject("arena", "RankBoxPanel").asCom;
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
