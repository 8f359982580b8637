/*
 * Shows a chapter's star reward box as a Spine animation and grants its reward once the
 * box-opening animation finishes. Refresh loads the box for a 1-based box index and a chapter
 * save, and the button calls OpenBox to start the open animation. The animation's events then play
 * a sound and, on over, hide the panel and call Ok, which records the box as claimed and passes
 * the reward to the reward display. Show creates the UI package on first use and disposes the
 * panel whenever it is hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetLevelRewardPanel : GPanelBase
{
    private SkeletonAnimation boxSkeleton;
    private ChapterSave chaptersave;
    private int BoxIndex;
    private Reward reward;
    private FairyGUI.GObject surebtn;
    private FairyGUI.GObject rewardobj;
    private FairyGUI.GObject desText;
    private FairyGUI.GObject iconGraph;

    static GetLevelRewardPanel _instance;
    public static GetLevelRewardPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GetLevelRewardPanel();
        }
        return _instance;
    }

    static Dictionary<string, int> mr;
    /// <summary>
    /// Registers BoxBtn as the only TV-navigation button and loads the box model at scale 60; the
    /// model is attached to the icon graph later, in Refresh.
    /// </summary>
    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        ControlUITVG controlU = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        var surebtn = c.GetChild("BoxBtn");
        surebtn.onClick.Add(OpenBox);
        iconGraph = gcom.GetChild("icon");

        GameObject model = GameObject.Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxSkeleton = model.GetComponent<SkeletonAnimation>();
        model.transform.localScale = new Vector3(60, 60, 60);
        rewardobj = gcom.GetChild("reward");


        List<TVBtnG> tvbtn = new List<TVBtnG>();
        tvbtn.Add(UIManager.GetInstance().AddTvBtnG(surebtn));
        controlU.isGetOldBut = false;
        controlU.refreshButtonsTable(tvbtn, tvbtn.Count, 1, 0);
    }

    /// <summary>
    /// Reacts to events keyed in the box animation: open plays a sound, and over hides the panel
    /// before granting the reward.
    /// </summary>
    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "open":
                AudioManager.GetInstance().PlaySound("play_magic_cast4");
                break;
            case "over":
                Show(false);
                Ok();
                break;
        }
    }

    void OpenBox()
    {
        // Keeps the open animation from restarting: the box opens only while track 0 is playing an
        // animation other than open.
        if (boxSkeleton != null && boxSkeleton.state.GetCurrent(0) != null && boxSkeleton.state.GetCurrent(0).animation.name != "open")
        {
            AudioManager.GetInstance().PlaySound("play_magic_cast16");
            boxSkeleton.state.SetAnimation(0, "open", false);
            gcom.GetChild("hide").visible = false;
        }
    }

    void Ok()
    {
        // Repeats the claim check from Refresh because the reward is granted only after the
        // animation, when the stored stat is read again.
        if (chaptersave.crewardstat.BoxRewardStat > BoxIndex)
        {
            Debug.Log("无法领取 记录：" + chaptersave.crewardstat.BoxRewardStat + " BoxIndex:" + BoxIndex);
            return;
        }

        GameManager.GetInstance().savedata.SetChapterBoxStat(chaptersave.id, BoxIndex);
        List<Reward> rlist = new List<Reward>();
        rlist.Add(reward);
        var process = GameManager.GetInstance().ToGetReward(rlist, true);
        ShowAllRewardManager.GetInstance().BeginShow(process);


        LevelDetailPanel.GetInstance().RefreshBoxHave();
    }

    public void Refresh(int _BoxIndex, ChapterSave _chaptersave)
    {
        // Rejects a box whose index is below the recorded BoxRewardStat and leaves the panel
        // hidden. BoxIndex is 1-based and also names the box skin.
        if (_chaptersave.crewardstat.BoxRewardStat > _BoxIndex)
        {
            Debug.Log("无法领取 记录：" + _chaptersave.crewardstat.BoxRewardStat + " _BoxIndex:" + _BoxIndex);
            return;
        }

        Show(true);

        BoxIndex = _BoxIndex;

        boxSkeleton.initialSkinName = BoxIndex.ToString();
        boxSkeleton.Reset();
        boxSkeleton.state.SetAnimation(0, "idle1", true);

        FairyGUI.GoWrapper gg = new FairyGUI.GoWrapper(boxSkeleton.gameObject);
        iconGraph.asGraph.SetNativeObject(gg);
        boxSkeleton.state.Event += HandleEvent;

        chaptersave = _chaptersave;
        var chapter = chaptersave.GetInfo();
        // The state comes from the stars this box needs, in groups of four: needing 12 stars gives
        // (12 - 1) / 4 = 2.
        SetControllerState("c1", (ChapterRewadBox.needStar[BoxIndex - 1] - 1) / 4);
        // Only the first reward in the box's list is granted.
        reward = chapter.rewardlist[BoxIndex - 1][0];
    }


    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            var package = FairyGUI.UIPackage.CreateObject("chooselevel", "LevelBoxPanel").asCom;
            FairyGUI.GRoot.inst.AddChild(package);
            Init(package);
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
