/*
 * Shows one chapter's three levels with their stars, the selected level's power cost and remaining
 * tries, three chest buttons with star thresholds, and the battle and mop-up actions. Refresh must
 * run before any level choice, because it stores the chapter info and save that the other methods
 * read. Refresh also opens the panel, grays levels beyond the newest one reached and updates the
 * chest states. Choosing a level fills the details block and records the level that battle and
 * mop-up act on. Closing disposes the panel without unloading a package, and hiding a panel that
 * was never built does nothing.
 */
using System.Collections.Generic;
using FairyGUI;

//章节详情：三个关卡的星数，选中关卡的体力和剩余挑战次数，章节宝箱，扫荡和战斗
public class LevelDetailPanel : GPanelBase
{
    static LevelDetailPanel _instance;
    public static LevelDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LevelDetailPanel();
        }
        return _instance;
    }

    public ControlUITVG control;
    public GComponent details;

    ChapterInfo chapterinfo;
    ChapterSave chaptersave;
    /// <summary>
    /// Last chosen level; toBattleBtn, CanChallenge and MopUp all act on it.
    /// </summary>
    LevelInfo level;
    List<TVBtnG> levelbtns = new List<TVBtnG>();
    List<GObject> boxes = new List<GObject>();

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
        details = c.GetChild("details").asCom;

        List<TVBtnG> list = new List<TVBtnG>();
        levelbtns.Clear();
        boxes.Clear();
        for (int i = 0; i < 3; i++)
        {
            // Copied so each handler keeps its own level index.
            int index = i;
            GObject btn = c.GetChild("level" + (i + 1));
            btn.onClick.Add(() => ChooseLevel(index));
            TVBtnG tv = UIManager.GetInstance().AddTvBtnG(btn);
            tv.tvonchoose = () => ChooseLevel(index);
            levelbtns.Add(tv);
            list.Add(tv);
        }
        for (int i = 1; i <= 3; i++)
        {
            int index = i;
            GObject box = c.GetChild("box" + i);
            box.onClick.Add(() => BoxClick(index));
            boxes.Add(box);
            list.Add(UIManager.GetInstance().AddTvBtnG(box));
        }
        GObject battlebtn = details.GetChild("BattleBtn");
        battlebtn.onClick.Add(toBattleBtn);
        list.Add(UIManager.GetInstance().AddTvBtnG(battlebtn));
        GObject mopupbtn = details.GetChild("MopUpBtn");
        mopupbtn.onClick.Add(MopUp);
        list.Add(UIManager.GetInstance().AddTvBtnG(mopupbtn));
        // The list holds the three level buttons, the three chests, then battle and mop-up, eight
        // in all.
        control.refreshButtonsTable(list, list.Count, 3);
        //闯关引导、召唤引导在章节打开后继续，同地图打开后
        openAct = ChooseLevelPanel.GetInstance().CheckGuide;
    }

    public void Refresh(ChapterInfo chapterinfo, ChapterSave chaptersave)
    {
        Show(true);
        this.chapterinfo = chapterinfo;
        this.chaptersave = chaptersave;
        gcom.text = chapterinfo.name;
        for (int i = 0; i < levelbtns.Count; i++)
        {
            GObject btn = levelbtns[i].gobj;
            // Chapters with fewer than three levels hide the extra buttons; levelsavelist is
            // indexed in step with LevelList.
            btn.visible = i < chapterinfo.LevelList.Count;
            if (btn.visible)
            {
                LevelInfo info = chapterinfo.LevelList[i];
                btn.text = info.name;
                btn.asCom.GetController("star").selectedIndex = chaptersave.levelsavelist[i].star;
                // A level whose id is above the newest reached level cannot be chosen and is shown
                // grayed.
                levelbtns[i].canchoose = info.id <= GameManager.GetInstance().savedata.NewLevelID;
                btn.grayed = !levelbtns[i].canchoose;
            }
        }
        RefreshBoxHave();
    }

    //宝箱：0 星数不够，1 可领取，2 已领取
    public void RefreshBoxHave()
    {
        int stars = GetStars();
        for (int i = 0; i < boxes.Count; i++)
        {
            boxes[i].text = stars + "/" + ChapterRewadBox.needStar[i];
            // BoxRewardStat counts the boxes claimed in order, so box i is claimed when the count
            // exceeds i. For example, a count of 1 with 10 stars shows box 2 as claimable (1) if
            // box 2 needs 9 stars.
            boxes[i].asCom.GetController("c1").selectedIndex = chaptersave.crewardstat.BoxRewardStat > i ? 2 : (stars >= ChapterRewadBox.needStar[i] ? 1 : 0);
        }
        ChooseLevelPanel.GetInstance().refrehChoosePage();
    }

    public void chooseLevelID(int levelid)
    {
        // Ids that are not in this chapter are ignored.
        int index = chapterinfo.LevelList.FindIndex(l => l.id == levelid);
        if (index >= 0)
        {
            control.ChangeChooseBtn(levelbtns[index]);
        }
    }

    //选中本章最新的关卡，已全部通关时选最后一关
    public void chooseNewLevel()
    {
        int newid = GameManager.GetInstance().savedata.NewLevelID;
        LevelInfo info = chapterinfo.LevelList.Find(l => l.id == newid);
        // When the newest level lies outside this chapter, the last level here is chosen instead.
        chooseLevelID(info != null ? newid : chapterinfo.LevelList[chapterinfo.LevelList.Count - 1].id);
    }

    void ChooseLevel(int index)
    {
        // Hidden slots beyond the chapter's levels and locked levels are ignored, which keeps the
        // previous selection.
        if (index >= chapterinfo.LevelList.Count || !levelbtns[index].canchoose)
        {
            return;
        }
        level = chapterinfo.LevelList[index];
        LevelSave save = GameManager.GetInstance().savedata.GetLevelSave(level.id);
        details.text = level.name;
        details.GetChild("power").text = level.power.ToString();
        // Remaining tries are the maximum minus the tries used; with a maximum of 5 and 2 used,
        // this shows 3/5.
        details.GetChild("times").text = (GameManager.GetInstance().MaxLevelChallengeTimes - save.challengeTimes) + "/" + GameManager.GetInstance().MaxLevelChallengeTimes;
        details.GetController("star").selectedIndex = save.star;
        // Mop-up is offered only after a three-star clear.
        details.GetChild("MopUpBtn").visible = save.star >= 3;
    }

    //挑战次数和体力都够时开始战斗
    public void toBattleBtn()
    {
        if (!CanChallenge(level.power))
        {
            return;
        }
        BattleManager.GetInstance().currentlevel = level;
        BattleManager.GetInstance().battletype = BattleType.LEVEL;
        BattleManager.GetInstance().StartBattle();
        Show(false);
        // This panel hides itself first, then the level map is closed immediately for the battle.
        ChooseLevelPanel.GetInstance().CloseImmediately();
    }

    bool CanChallenge(int power)
    {
        SaveData save = GameManager.GetInstance().savedata;
        // Tries are checked before power, so when both run short the tries message is shown.
        if (save.GetLevelSave(level.id).challengeTimes >= GameManager.GetInstance().MaxLevelChallengeTimes)
        {
            NoticePanel.GetInstance().Refresh("今日挑战次数已用完", false);
            return false;
        }
        if (save.account.power < power)
        {
            //体力不足时提示购买体力 (商品007)
            PayProp prop = GSDKpay.GetInstance().getProp(7);
            NoticePanel.GetInstance().Refresh("体力不足\n是否花费" + prop.ExchangePrice + prop.ExchangeName + "购买\n" + prop.Name, true, () => GSDKpay.GetInstance().CallPay(7));
            return false;
        }
        return true;
    }

    //扫荡剩余的挑战次数：先用免费次数 (不耗体力)，否则按体力能打的次数扫荡
    void MopUp()
    {
        SaveData save = GameManager.GetInstance().savedata;
        // A free mop-up passes 0 as the cost, so the power check always succeeds.
        bool free = save.account.freemopupcount > 0;
        if (!CanChallenge(free ? 0 : level.power))
        {
            return;
        }
        // Every remaining try is swept at once; with a maximum of 5 and 1 used, that is 4.
        int count = GameManager.GetInstance().MaxLevelChallengeTimes - save.GetLevelSave(level.id).challengeTimes;
        if (free)
        {
            save.SetFreeMopUpCount(save.account.freemopupcount - 1);
        }
        else
        {
            // Paid runs are capped by affordable power. Power 25 at a cost of 6 gives 25 / 6 = 4
            // by integer division, so 24 power is spent.
            count = System.Math.Min(count, save.account.power / level.power);
            save.UsePower(level.power * count);
        }
        List<Reward> rewards = new List<Reward>();
        // mopUpLevel yields one reward list per run, and these are merged into one list.
        foreach (List<Reward> r in save.mopUpLevel(level.id, count))
        {
            rewards.AddRange(r);
        }
        // Rewards are granted through ToGetReward, and MopUpPanel receives both the raw list and
        // the granted processes.
        MopUpPanel.GetInstance().Refresh(rewards, GameManager.GetInstance().ToGetReward(rewards, true), count, free);
        // Re-choosing the same level refreshes the tries and star display after the mop-up.
        ChooseLevel(chapterinfo.LevelList.IndexOf(level));
    }

    //宝箱按顺序领取
    void BoxClick(int index)
    {
        int stat = chaptersave.crewardstat.BoxRewardStat;
        // index is 1-based and the count is of claimed boxes, so index <= stat means already
        // claimed. With a count of 1, clicking box 3 with enough stars still opens box 2's reward,
        // because claims go in order.
        if (index <= stat)
        {
            NoticePanel.GetInstance().Refresh("宝箱已领取", false);
        }
        else if (GetStars() < ChapterRewadBox.needStar[index - 1])
        {
            NoticePanel.GetInstance().Refresh("集齐" + ChapterRewadBox.needStar[index - 1] + "星可领取", false);
        }
        else
        {
            GetLevelRewardPanel.GetInstance().Refresh(stat + 1, chaptersave);
        }
    }

    int GetStars()
    {
        // Sums the stars of every level save in the chapter.
        int stars = 0;
        foreach (LevelSave save in chaptersave.levelsavelist)
        {
            stars += save.star;
        }
        return stars;
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // Hiding a panel that was never built or was already disposed does nothing.
            if (!b)
            {
                return;
            }
            // Unlike the other panels shown, it creates the object without adding its package
            // first.
            GComponent c = UIPackage.CreateObject("chooselevel", "LevelDetailPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(gameObject);
            // Dispose clears the references, so the next Show rebuilds the panel; no package is
            // removed here.
            Dispose();
        }
    }
}
