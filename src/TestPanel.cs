/*
 * A debug panel for editing save data, built on FairyGUI. Show(true) lazily loads the "ui/test"
 * package, builds the component and runs Init, which wires each named child to a click handler and
 * registers it as a TV-navigable button. Each handler edits GameManager's savedata and usually
 * reports the result through NoticePanel. Show(false) unregisters the view, removes the package
 * and disposes the panel, so the next Show(true) builds it again from scratch.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using FairyGUI;

public class TestPanel : GPanelBase
{
	/// <summary>
	/// Lazily created by GetInstance and kept for the program's life, even across Dispose, because
	/// Show rebuilds the view on the same instance.
	/// </summary>
	private static TestPanel _instance;

    /// <summary>
    /// Bound in Init to the "diamond" and "gold" children, which are marked as INPUT buttons;
    /// AddMoney reads and clears them.
    /// </summary>
    private GTextField diamond, gold;

	public TestPanel()
	{
		
	}
	
	public static TestPanel GetInstance()
	{
		if(_instance == null)
		{
			_instance = new TestPanel();
		}
		return _instance;
	}
	
	/// <summary>
	/// Each wire-up step fetches the child by name, adds its click handler and wraps it with
	/// UIManager.AddTvBtnG; the wrappers collected in list are then handed to the ControlUITVG
	/// component attached to this panel's GameObject.
	/// </summary>
	public override void Init(GComponent c)
	{
		base.Init(c);

		List<TVBtnG> list = new List<TVBtnG>();
        ControlUITVG mycontrol = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(CloseOnClick);
        // The close button goes into backBtn rather than into list.
        mycontrol.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);

        list.Clear();

        diamond = c.GetChild("diamond").asTextField;
        TVBtnG diamondbtn = UIManager.GetInstance().AddTvBtnG(c.GetChild("diamond"));
        list.Add(diamondbtn);
        diamondbtn.btntype = TVBtnG.btnType.INPUT;

        TVBtnG moneybtn = UIManager.GetInstance().AddTvBtnG(c.GetChild("moneyBtn"));
        list.Add(moneybtn);
        c.GetChild("moneyBtn").onClick.Add(AddMoney);


        TVBtnG starup = UIManager.GetInstance().AddTvBtnG(c.GetChild("starUp"));
        list.Add(starup);
        c.GetChild("starUp").onClick.Add(StarUp);

        TVBtnG stardown = UIManager.GetInstance().AddTvBtnG(c.GetChild("starDown"));
        list.Add(stardown);
        c.GetChild("starDown").onClick.Add(StarDown);
                

        TVBtnG levelup = UIManager.GetInstance().AddTvBtnG(c.GetChild("levelUp"));
        list.Add(levelup);
        c.GetChild("levelUp").onClick.Add(LevelUp);

        TVBtnG leveldown = UIManager.GetInstance().AddTvBtnG(c.GetChild("levelDown"));
        list.Add(leveldown);
        c.GetChild("levelDown").onClick.Add(LevelDown);

        gold = c.GetChild("gold").asTextField;
        TVBtnG goldbtn = UIManager.GetInstance().AddTvBtnG(c.GetChild("gold"));
        list.Add(goldbtn);
        goldbtn.btntype = TVBtnG.btnType.INPUT;

        // These wrappers were already added above, so list holds them twice; list.Count counts
        // every repeated entry.
        list.Add(moneybtn);
        list.Add(starup);
        list.Add(stardown);
        list.Add(levelup);
        list.Add(leveldown);

        c.GetChild("NoGuide").onClick.Add(NoGuide);
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("NoGuide")));

        c.GetChild("Guide").onClick.Add(Guide);
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("Guide")));

        c.GetChild("Train").onClick.Add(Train);
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("Train")));

        c.GetChild("AllS").onClick.Add(AllS);
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("AllS")));

        c.GetChild("AllA").onClick.Add(AllA);
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("AllA")));

        c.GetChild("AllB").onClick.Add(AllB);
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("AllB")));

        c.GetChild("OneComplete").onClick.Add(OneComplete);
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("OneComplete")));

        // OneComplete's wrapper is created a second time here, so AddTvBtnG runs twice for that
        // child.
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("OneComplete")));
        TVBtnG pushbtn = UIManager.GetInstance().AddTvBtnG(c.GetChild("PushHeroRandom"));
        c.GetChild("PushHeroRandom").onClick.Add(PushHeroRandom);
        list.Add(pushbtn);

        TVBtnG clearTimesBtn = UIManager.GetInstance().AddTvBtnG(c.GetChild("ClearLevelTimes"));
        c.GetChild("ClearLevelTimes").onClick.Add(ClearLevelTimes);
        list.Add(clearTimesBtn);
        list.Add(clearTimesBtn);
        list.Add(clearTimesBtn);

        // PushHeroBest, GetAllEquip and AllLevelUp get their wrappers first and are added to list
        // afterwards, several of them more than once.
        TVBtnG pushbtn02 = UIManager.GetInstance().AddTvBtnG(c.GetChild("PushHeroBest"));
        c.GetChild("PushHeroBest").onClick.Add(PushHeroBest);

        TVBtnG getAllBtn = UIManager.GetInstance().AddTvBtnG(c.GetChild("GetAllEquip"));
        c.GetChild("GetAllEquip").onClick.Add(GetAllEquip);

        TVBtnG allLevelUp = UIManager.GetInstance().AddTvBtnG(c.GetChild("AllLevelUp"));
        c.GetChild("AllLevelUp").onClick.Add(AllLevelUp);

        list.Add(pushbtn02);
        list.Add(pushbtn02);
        list.Add(getAllBtn);
        list.Add(allLevelUp);
        list.Add(allLevelUp);
        list.Add(allLevelUp);

        TVBtnG allLevelDown = UIManager.GetInstance().AddTvBtnG(c.GetChild("AllLevelDown"));
        c.GetChild("AllLevelDown").onClick.Add(AllLevelDown);

        list.Add(allLevelDown);
        list.Add(allLevelDown);
        list.Add(allLevelDown);
        list.Add(allLevelDown);
        list.Add(allLevelDown);
        list.Add(allLevelDown);

		// list.Count is read at this point, so it includes all repeats added above.
		mycontrol.refreshButtonsTable(list,list.Count,6,6,1,0);
	}

    /// <summary>
    /// All-or-nothing: a first pass checks every nonzero team slot before a second pass changes
    /// anything. A hero at level 1 would drop below 1, so for levels 3 and 1 the notice shows and
    /// neither hero changes; for 3 and 2 they become 2 and 1.
    /// </summary>
    void AllLevelDown()
    {
        for (int i = 0; i < GameManager.GetInstance().savedata.account.teamlist.Count; i++)
        {
            // Zero entries in teamlist are skipped in both passes.
            if (GameManager.GetInstance().savedata.account.teamlist[i] != 0)
            {
                if (GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().savedata.account.teamlist[i]).lv - 1 < 1)
                {
                    NoticePanel.GetInstance().Refresh("快减成负的了，我要报警了！", false, null, false, false);
                    return;
                }
            }
        }

        for (int i = 0; i < GameManager.GetInstance().savedata.account.teamlist.Count; i++)
        {
            if (GameManager.GetInstance().savedata.account.teamlist[i] != 0)
            {
                // The new level is read fresh from the hero save and reduced by one, then set
                // through UpToLvHeroSave.
                GameManager.GetInstance().savedata.UpToLvHeroSave(GameManager.GetInstance().savedata.account.teamlist[i], GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().savedata.account.teamlist[i]).lv - 1);
            }                      
        }
    }

    /// <summary>
    /// No upper bound is checked here; each nonzero team slot gets one level through
    /// UpAddLvHeroSave.
    /// </summary>
    void AllLevelUp()
    {
        for (int i = 0; i < GameManager.GetInstance().savedata.account.teamlist.Count; i++)
        {
            if (GameManager.GetInstance().savedata.account.teamlist[i] != 0)
            {
                GameManager.GetInstance().savedata.UpAddLvHeroSave(GameManager.GetInstance().savedata.account.teamlist[i],1);
            }                
        }
    }

    void ClearLevelTimes()
    {
        GameManager.GetInstance().savedata.ResetAllLevelChallengeTimes();
        NoticePanel.GetInstance().Refresh("闯关限制次数已清空！", false, null, false, false);
    }

    void PushHeroRandom()
    {
        SendPanel.GetInstance().Show(true);
    }

    void GetAllEquip()
    {
        GameManager.GetInstance().savedata.GetAllEquip();
        NoticePanel.GetInstance().Refresh("你已获得所有装备", false, null, false, false);
    }

    void PushHeroBest()
    {
        SendHeroPanel.GetInstance().Show(true);
    }

    void OneComplete()
    {
        // "test_mapID" is a PlayerPrefs counter of the next map to complete, defaulting to 1; when
        // it equals 11 nothing is changed and only the notice shows.
        if (PlayerPrefs.GetInt("test_mapID", 1) == 11)
        {
            NoticePanel.GetInstance().Refresh("你已全通关！再按我要报警了！", false, null, false, false);
        }
        else
        {
            // Every level in every chapter of that map is saved with 3, then the counter advances:
            // stored 4 completes map 4 and stores 5.
            MapSceneInfo mapinfo = GameManager.GetInstance().localdata.GetMapSceneInfo(PlayerPrefs.GetInt("test_mapID", 1));
            foreach (ChapterInfo chapterInfo in mapinfo.ChapterList)
            {
                foreach (LevelInfo levelInfo in chapterInfo.LevelList)
                {
                    GameManager.GetInstance().savedata.UpdateLevelSave(levelInfo.id, 3);
                }
            }
            NoticePanel.GetInstance().Refresh("第" + PlayerPrefs.GetInt("test_mapID", 1) + "章节已全部3星通关！", false, null, false, false);
            PlayerPrefs.SetInt("test_mapID", PlayerPrefs.GetInt("test_mapID", 1) + 1);
        }
    }

    /// <summary>
    /// Scans the whole local hero table and calls GetHeroByID with 1 for each S-quality entry; AllA
    /// and AllB do the same for A and B.
    /// </summary>
    void AllS()
    {
        foreach (HeroInfo heroInfo in GameManager.GetInstance().localdata.herolist)
        {
            if (heroInfo.quality == Quality.S)
            {
                GameManager.GetInstance().savedata.GetHeroByID(heroInfo.id, 1);
            }
        }
        NoticePanel.GetInstance().Refresh("获得所有S英雄，已拥有则升阶", false, null, false, false);
    }

    void AllA()
    {
        foreach (HeroInfo heroInfo in GameManager.GetInstance().localdata.herolist)
        {
            if (heroInfo.quality == Quality.A)
            {
                GameManager.GetInstance().savedata.GetHeroByID(heroInfo.id, 1);
            }
        }
        NoticePanel.GetInstance().Refresh("获得所有A英雄，已拥有则升阶", false, null, false, false);
    }

    void AllB()
    {
        foreach (HeroInfo heroInfo in GameManager.GetInstance().localdata.herolist)
        {
            if (heroInfo.quality == Quality.B)
            {
                GameManager.GetInstance().savedata.GetHeroByID(heroInfo.id, 1);
            }
        }
        NoticePanel.GetInstance().Refresh("获得所有B英雄，已拥有则升阶", false, null, false, false);
    }

    /// <summary>
    /// Uses TrainPanel's position list, so it only acts on positions that list holds, and only
    /// those with a non-null trainsave are completed.
    /// </summary>
    void Train()
    {
        foreach (TrainPosUI posUI in TrainPanel.GetInstance().posList)
        {
            if (posUI.trainsave != null)//练习中的
            {
                TrainDetailPanel.GetInstance().CeshiQuickComplete(posUI.trainsave);
            }
        }
        NoticePanel.GetInstance().Refresh("训练场全部免费完成了！", false, null, false, false);
    }

    /// <summary>
    /// Guide is the inverse of NoGuide: it runs only when guide[0] holds the 8888 marker NoGuide
    /// writes, and it restores the values NoGuide stored in PlayerPrefs.
    /// </summary>
    void Guide()
    {
        if (GameManager.GetInstance().savedata.account.guide[0] == 8888)
        {
            // Only guide[0] to guide[2] are copied back into the account, but SetGuide receives
            // all four stored values, including "ceshi_guide3".
            GameManager.GetInstance().savedata.account.guide[0] = PlayerPrefs.GetInt("ceshi_guide0");
            GameManager.GetInstance().savedata.account.guide[1] = PlayerPrefs.GetInt("ceshi_guide1");
            GameManager.GetInstance().savedata.account.guide[2] = PlayerPrefs.GetInt("ceshi_guide2");
            NoticePanel.GetInstance().Refresh("已从上次跳过位置恢复引导！", false, null, false, false);
            GameManager.GetInstance().savedata.SetGuide(PlayerPrefs.GetInt("ceshi_guide0"),PlayerPrefs.GetInt("ceshi_guide1"),PlayerPrefs.GetInt("ceshi_guide2"),PlayerPrefs.GetInt("ceshi_guide3"));
        }
        else
        {
            NoticePanel.GetInstance().Refresh("您未曾跳过引导！", false, null, false, false);
        }
    }

    void NoGuide()
    {
        // The current four guide values must be saved to PlayerPrefs before being overwritten, or
        // Guide has nothing to restore; if the marker is already set, the stored values are left
        // alone so a second press keeps the first saved state.
        if (GameManager.GetInstance().savedata.account.guide[0] != 8888)
        {
            PlayerPrefs.SetInt("ceshi_guide0", GameManager.GetInstance().savedata.account.guide[0]);
            PlayerPrefs.SetInt("ceshi_guide1", GameManager.GetInstance().savedata.account.guide[1]);
            PlayerPrefs.SetInt("ceshi_guide2", GameManager.GetInstance().savedata.account.guide[2]);
            PlayerPrefs.SetInt("ceshi_guide3", GameManager.GetInstance().savedata.account.guide[3]);
            GameManager.GetInstance().savedata.account.guide[0] = 8888;
            GameManager.GetInstance().savedata.account.guide[1] = 1;
            GameManager.GetInstance().savedata.account.guide[2] = 2;
            GameManager.GetInstance().savedata.account.guide[3] = 2;
            NoticePanel.GetInstance().Refresh("已帮您跳过所有引导！", false, null, false, false);
            // The account array is set directly and through SetGuide with the same four values.
            GameManager.GetInstance().savedata.SetGuide(8888, 1, 2, 2);
        }
        else
        {
            NoticePanel.GetInstance().Refresh("已帮您跳过所有引导！", false, null, false, false);
        }
    }

	/// <summary>
	/// The notice shows the new rank's name with a fixed zero-star suffix, whatever rankstar holds.
	/// </summary>
	void LevelUp()
	{
        GameManager.GetInstance().savedata.AddRank();
        NoticePanel.GetInstance().Refresh(GameManager.GetInstance().localdata.GetRankInfo(GameManager.GetInstance().savedata.account.rank).name + "   0颗星", false, null, false, false);
	}
	
	void LevelDown()
	{
        GameManager.GetInstance().savedata.MinusRank();
        NoticePanel.GetInstance().Refresh(GameManager.GetInstance().localdata.GetRankInfo(GameManager.GetInstance().savedata.account.rank).name + "   0颗星", false, null, false, false);
	}
	
	/// <summary>
	/// Comparing the rank before and after picks the message: if the star change crossed into
	/// another rank only its name is shown, otherwise the name plus the current rankstar count.
	/// </summary>
	void StarDown()
	{
        int oldrank = GameManager.GetInstance().savedata.account.rank;
        GameManager.GetInstance().savedata.MinusRankStar();
        if (oldrank != GameManager.GetInstance().savedata.account.rank)
        {
            NoticePanel.GetInstance().Refresh(GameManager.GetInstance().localdata.GetRankInfo(GameManager.GetInstance().savedata.account.rank).name, false, null, false, false);
        }
        else
        {
            NoticePanel.GetInstance().Refresh(GameManager.GetInstance().localdata.GetRankInfo(GameManager.GetInstance().savedata.account.rank).name + "   " + GameManager.GetInstance().savedata.account.rankstar + "颗星", false, null, false, false);
        }
	}
	
	/// <summary>
	/// Mirrors StarDown with AddRankStar, using the same rank comparison to choose between name
	/// only and name plus star count.
	/// </summary>
	void StarUp()
	{
        int oldrank = GameManager.GetInstance().savedata.account.rank;
        GameManager.GetInstance().savedata.AddRankStar();
        if (oldrank != GameManager.GetInstance().savedata.account.rank)
        {
            NoticePanel.GetInstance().Refresh(GameManager.GetInstance().localdata.GetRankInfo(GameManager.GetInstance().savedata.account.rank).name, false, null, false, false);
        }
        else
        {
            NoticePanel.GetInstance().Refresh(GameManager.GetInstance().localdata.GetRankInfo(GameManager.GetInstance().savedata.account.rank).name + "   " + GameManager.GetInstance().savedata.account.rankstar + "颗星", false, null, false, false);
        }
	}

    /// <summary>
    /// Each field is parsed on its own, so a blank or non-numeric field is skipped without blocking
    /// the other: gold "500" and diamond "" add 500 coins and no diamonds. Both fields are cleared
    /// afterwards in every case.
    /// </summary>
    void AddMoney()
    {
        if (int.TryParse(gold.text, out int coin))
        {
            GameManager.GetInstance().savedata.AddCoin(coin);
        }
        if (int.TryParse(diamond.text, out int dia))
        {
            GameManager.GetInstance().savedata.AddDiamond(dia);
        }
        gold.text = string.Empty;
        diamond.text = string.Empty;
    }

    void CloseOnClick()
    {
        Show(false);
    }

    /// <summary>
    /// A null gcom or transform means the view is not built yet, including after Dispose from an
    /// earlier hide, so the package is added, the "TestPanel" object created, added to GRoot and
    /// passed to Init before base.Show runs.
    /// </summary>
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/test");
            GComponent root = (GComponent)FairyGUI.UIPackage.CreateObject("test", "TestPanel");
            GRoot.inst.AddChild(root);
            Init(root);
            gcom.fairyBatching = true;
        }
        // base.Show runs before the UIControlG registration so the view exists and has its
        // visibility set in both branches.
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            // Hiding unregisters the view, unloads the package and disposes, so every reopen pays
            // for a full rebuild and a fresh Init.
            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/test");
            Dispose();
        }
    }
}
