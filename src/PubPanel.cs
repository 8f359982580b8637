/*
 * Runs the draw shop as a single panel with four draw buttons: coin and diamond hero draws, and
 * coin and diamond equipment draws. Show(true) loads the "ui/pub" package and runs Init once to
 * wire the buttons, effects and chest animations. refreshBtn then places the buttons in the
 * ControlUITVG navigation table. Each draw checks currency through GameManager, picks rewards from
 * local and save data, and passes them to a reward display panel. Hero draws go through ShowGet,
 * which grants first and then chains display panels through ShowAllRewardManager callbacks.
 * RefreshRedPoint updates the red dots here and on the main menu's pub button, and Show(false)
 * tears the panel down through Dispose.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

/// <summary>
/// 抽卡面
/// </summary>
public class PubPanel : GPanelBase
{
    GObject coinBtn;
    GObject diamondBtn;
    GObject equipCoinBtn;
    GObject equipDiamondBtn;
	/// <summary>
	/// Created lazily by GetInstance; Show rebuilds its UI whenever gcom or transform is null.
	/// </summary>
	static PubPanel _instance;
	/// <summary>
	/// Added in Init and owns the navigation cursor; refreshBtn reads control.nowBtn to keep the
	/// cursor in place between refreshes.
	/// </summary>
	public ControlUITVG control;
    /// <summary>
    /// Used both as the cost of a coin hero draw and as the coin refund when that draw yields no
    /// reward; RefreshRedPoint also compares the account's coin against it.
    /// </summary>
    int coinPrice = 10000;
    /// <summary>
    /// Cost of a diamond hero draw, and the diamond refund when neither the A nor the S pool gives
    /// a reward.
    /// </summary>
    int diamondPrice = 150;
    /// <summary>
    /// Cost of a coin equipment draw, and the coin amount RefreshRedPoint requires before it lights
    /// any red dot.
    /// </summary>
    int equipCoinPrice = 50000;
    int equipDiamondPrice = 100;

	public PubPanel ()
	{
	}
	
	/// <summary>
	/// Only creates the object; the UI itself is built later by Show through Init.
	/// </summary>
	public static PubPanel GetInstance()
	{
		if (_instance == null) {
			_instance = new PubPanel ();
		}
		return _instance;
	}

	public override void Init (GComponent c)
	{
		base.Init (c);
		// The navigation component lives on the panel's own GameObject, so it is created and
		// destroyed along with the panel.
		control = c.displayObject.gameObject.AddComponent<ControlUITVG> ();
		GObject closeBtn = c.GetChild ("CloseBtn");
		closeBtn.onClick.Add (Close);	
		// The close button is also registered with UIManager and kept as the navigation back
		// button, so backing out and clicking both end in Close.
		control.backBtn = UIManager.GetInstance ().AddTvBtnG (closeBtn);
        coinBtn = c.GetChild("coinBtn");
        diamondBtn = c.GetChild("diamondBtn");

        // Each effect prefab is instantiated and wrapped in a GoWrapper so that it renders inside
        // the button's "fx" graph placeholder.
        GameObject chou01 = Object.Instantiate(Resources.Load("hylm/fx/choose/pubchoose01")) as GameObject;

        GoWrapper chouwrapper = new GoWrapper(chou01);
        coinBtn.asCom.GetChild("fx").asGraph.SetNativeObject(chouwrapper);

        chou01 = Object.Instantiate(Resources.Load("hylm/fx/choose/pubchoose02")) as GameObject;
        chouwrapper = new GoWrapper(chou01);
        diamondBtn.asCom.GetChild("fx").asGraph.SetNativeObject(chouwrapper);

        coinBtn.asCom.text = coinPrice.ToString();
        diamondBtn.asCom.text = diamondPrice.ToString();

		coinBtn.onClick.Add (coinBuy);
		diamondBtn.onClick.Add (diamondBuy);

        equipCoinBtn = gcom.GetChild("equipCoinBtn");
        equipDiamondBtn = gcom.GetChild("equipDiamondBtn");

        // The equipment buttons reuse the same two effects: pubchoose01 on the coin button and
        // pubchoose02 on the diamond button.
        chou01 = Object.Instantiate(Resources.Load("hylm/fx/choose/pubchoose01")) as GameObject;
        chouwrapper = new GoWrapper(chou01);
        equipCoinBtn.asCom.GetChild("fx").asGraph.SetNativeObject(chouwrapper);
        chou01 = Object.Instantiate(Resources.Load("hylm/fx/choose/pubchoose02")) as GameObject;
        chouwrapper = new GoWrapper(chou01);
        equipDiamondBtn.asCom.GetChild("fx").asGraph.SetNativeObject(chouwrapper);

        // A separate chest instance is made for each equipment button. Skin "1" is used for the
        // coin chest and "3" for the diamond chest.
        GameObject chest = Object.Instantiate(Resources.Load("hylm/box")) as GameObject;
        SkeletonAnimation chestanim = chest.GetComponent<SkeletonAnimation>();
        chestanim.transform.localScale = new Vector3(35f, 35f, 35f);
        chestanim.initialSkinName = "1";
        // Reset is called after initialSkinName is changed so the skeleton rebuilds with that skin
        // before the looping idle animation starts.
        chestanim.Reset();
        chestanim.state.SetAnimation(0, "idle", true);
        GoWrapper chestaniwrapper = new GoWrapper(chestanim.gameObject);
        equipCoinBtn.asCom.GetChild("chest").asGraph.SetNativeObject(chestaniwrapper);

        chest = Object.Instantiate(Resources.Load("hylm/box")) as GameObject;
        chestanim = chest.GetComponent<SkeletonAnimation>();
        chestanim.transform.localScale = new Vector3(35f, 35f, 35f);
        chestanim.initialSkinName = "3";
        chestanim.Reset();
        chestanim.state.SetAnimation(0, "idle", true);
        chestaniwrapper = new GoWrapper(chestanim.gameObject);
        equipDiamondBtn.asCom.GetChild("chest").asGraph.SetNativeObject(chestaniwrapper);

        // The account bar is added to UIManager.accountlist so that later RefershAccount calls
        // also update this panel's bar.
        AccountUI accountUI = new AccountUI();
        accountUI.Init(gcom.GetChild("account").asCom);
        UIManager.GetInstance().accountlist.Add(accountUI);
	}

    /// <summary>
    /// Rebuilds the navigation list from scratch on each call. With first set, the cursor goes to a
    /// computed start column; otherwise it keeps its current X index, so it does not jump after a
    /// purchase.
    /// </summary>
    void refreshBtn(bool first = false)
    {
        List<TVBtnG> lsttvbtg = new List<TVBtnG>();
        bool bb = true;
        bool bbA = true;
        bool bbS = true;
        // Each flag starts true and turns false at the first hero of its quality that is either
        // not owned or below step 5. An empty hero list leaves all three flags true.
        for (int i = 0; i < GameManager.GetInstance().localdata.herolist.Count; i++)
        {
            if (bb && GameManager.GetInstance().localdata.herolist[i].quality == Quality.B)
            {
                HeroSave hh = GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().localdata.herolist[i].id);
                if (hh == null || hh.step < 5)
                {
                    bb = false;
                }
            }
            else if (bbA && GameManager.GetInstance().localdata.herolist[i].quality == Quality.A)
            {
                HeroSave hh = GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().localdata.herolist[i].id);
                if (hh == null || hh.step < 5)
                {
                    bbA = false;
                }
            }
            else if (bbS && GameManager.GetInstance().localdata.herolist[i].quality == Quality.S)
            {
                HeroSave hh = GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().localdata.herolist[i].id);
                if (hh == null || hh.step < 5)
                {
                    bbS = false;
                }
            }
        }
        int nowindex = 0;
        int nowindexy = 0;
        TVBtnG tmptv;
        tmptv = UIManager.GetInstance().AddTvBtnG(coinBtn); ;
        lsttvbtg.Add(tmptv);
        // When every B hero is at step 5, the coin button switches to controller state 1 and the
        // cursor starts on the diamond button (column 1).
        if (bb)
        {
            gcom.GetChild("coinBtn").asCom.GetController("c2").selectedIndex = 1;
            nowindex = 1;
        }
        tmptv = UIManager.GetInstance().AddTvBtnG(diamondBtn);
        lsttvbtg.Add(tmptv);
        // Worked cases: if only A and S are complete, nowindex becomes 0. If B, A and S are all
        // complete, nowindex becomes 2. If only B is complete, nowindex stays at 1.
        if (bbA && bbS)
        {
            gcom.GetChild("diamondBtn").asCom.GetController("c2").selectedIndex = 1;
            if (bb)
            {
                nowindex = 2;
            }
            else
            {
                nowindex = 0;
            }
        }
        //equip
        if (GameManager.GetInstance().savedata.account.guide[2] > 0)
        {
            equipCoinBtn = gcom.GetChild("equipCoinBtn");
            equipDiamondBtn = gcom.GetChild("equipDiamondBtn");

            SetControllerState("c1", 2);
            equipCoinBtn.asCom.text = equipCoinPrice.ToString();
            equipDiamondBtn.asCom.text = equipDiamondPrice.ToString();

            tmptv = UIManager.GetInstance().AddTvBtnG(equipCoinBtn);
            lsttvbtg.Add(tmptv);
            tmptv = UIManager.GetInstance().AddTvBtnG(equipDiamondBtn);
            lsttvbtg.Add(tmptv);

            equipCoinBtn.onClick.Add(equipCoinBuy);
            equipDiamondBtn.onClick.Add(equipDiamondBuy);
        }
        else
        {
            SetControllerState("c1", 1);
        }



        if (first)
        {
            // Both count arguments are the list length, so the table grows from 2 to 4 entries
            // once the equipment section is open.
            control.refreshButtonsTable(lsttvbtg, lsttvbtg.Count, lsttvbtg.Count, 2, nowindex, nowindexy);
        }
        else
        {

            control.refreshButtonsTable(lsttvbtg, lsttvbtg.Count, lsttvbtg.Count, 2, control.nowBtn.IndexX, nowindexy);
        }
    }

    void equipCoinBuy()
    {
        equipCoinBuyAction();
    }
    /// <summary>
    /// Passing free skips the currency check and always gives an A-quality Arms item, ignoring the
    /// random roll. The result is shown through ShowAllRewardManager rather than ShowGet.
    /// </summary>
    public void equipCoinBuyAction(bool free = false)
    {
        if (free || GameManager.GetInstance().IsMoneyEnough(1, equipCoinPrice, true))
        {
            Quality qq = Quality.A;
            // Random.Range with int arguments excludes the upper bound, so pp is 1 to 10. Values 6
            // to 10 pick S, which gives a 50% chance of S and otherwise A.
            int pp = Random.Range(1, 11);
            if (pp > 5)
            {
                qq = Quality.S;
            }
            Reward rr = null;
            if (!free)
            {
                rr = GameManager.GetInstance().savedata.PubEquipByQuality(qq);
            }
            else
            {
                rr = GameManager.GetInstance().savedata.PubEquipByTypeAndQuality(EquipType.Arms, Quality.A);
            }
            List<Reward> lstreward = new List<Reward>();
            lstreward.Add(rr);
            ShowAllRewardManager.GetInstance().BeginShow(lstreward, true);
            RefreshRedPoint();
        }
    }

    /// <summary>
    /// Produces exactly ten rewards: two whole equipment items and eight equipment piece bundles.
    /// They are passed to TenEquipPanel and the game is saved.
    /// </summary>
    public void equipDiamondBuy()
    {
        if (GameManager.GetInstance().IsMoneyEnough(2, equipDiamondPrice, true))
        {
            List<Reward> lstreward = new List<Reward>();
            List<int> lstTmpEquipID = new List<int>();

            // Working copies are made so that removing picked ids does not change the lists held
            // in localdata.
            List<EquipInfo> allequiplist = new List<EquipInfo>(GameManager.GetInstance().localdata.equiplist);
            List<EquipInfo> Sallequiplist = new List<EquipInfo>(GameManager.GetInstance().localdata.GetEquipInfoByQuality(Quality.S));
            List<EquipInfo> Aallequiplist = new List<EquipInfo>(GameManager.GetInstance().localdata.GetEquipInfoByQuality(Quality.A));
            // The first guaranteed item always comes from the S pool. Its id goes into
            // lstTmpEquipID, and it is dropped from allequiplist, so no piece reward can name it.
            int rr0 = Random.Range(1, Sallequiplist.Count + 1);
            int tmpequipinfoid0 = Sallequiplist[rr0 - 1].id;
            lstTmpEquipID.Add(tmpequipinfoid0);
            for (int i = allequiplist.Count - 1; i >= 0; i--)
            {
                if (allequiplist[i].id == tmpequipinfoid0)
                {
                    allequiplist.RemoveAt(i);
                }
                if (i < Sallequiplist.Count && Sallequiplist[i].id == tmpequipinfoid0)
                {
                    Sallequiplist.RemoveAt(i);
                }
                if (i < Aallequiplist.Count && Aallequiplist[i].id == tmpequipinfoid0)
                {
                    Aallequiplist.RemoveAt(i);
                }
            }

            // The second guaranteed item comes from the S pool when the roll is 6 to 10, and from
            // the A pool otherwise (50/50).
            int rr1 = Random.Range(1, 11);
            List<EquipInfo> tmp1 = Aallequiplist;
            if (rr1 > 5)
            {
                tmp1 = Sallequiplist;
            }
            int rr2 = Random.Range(1, tmp1.Count + 1);
            int tmpequipinfoid1 = tmp1[rr2 - 1].id;
            lstTmpEquipID.Add(tmpequipinfoid1);
            for (int i = allequiplist.Count - 1; i >= 0; i--)
            {
                if (allequiplist[i].id == tmpequipinfoid1)
                {
                    allequiplist.RemoveAt(i);
                }
                if (i < Sallequiplist.Count && Sallequiplist[i].id == tmpequipinfoid1)
                {
                    Sallequiplist.RemoveAt(i);
                }
                if (i < Aallequiplist.Count && Aallequiplist[i].id == tmpequipinfoid1)
                {
                    Aallequiplist.RemoveAt(i);
                }
            }

            // Pending items are placed at random positions in the ten slots. Each slot takes one
            // when the roll is 9 or 10, or when the remaining slots (10 - i) are no more than the
            // pending count. Example: with both items still pending at i = 8, 10 - 8 = 2 forces
            // the first, and i = 9 forces the second, so both always appear.
            for (int i = 0; i < 10; i++)
            {
                int rr = Random.Range(1, 11);
                if (lstTmpEquipID.Count > 0)
                {
                    if (rr > 8 || 10 - i <= lstTmpEquipID.Count)
                    {
                        int rr5 = Random.Range(1, lstTmpEquipID.Count + 1);
                        Reward rrr = new Reward(RewardType.Equip, lstTmpEquipID[rr5 - 1], 1);
                        lstreward.Add(rrr);
                        lstTmpEquipID.RemoveAt(rr5 - 1);
                        continue;
                    }
                }
                // Piece rewards draw from allequiplist, which no longer holds either guaranteed
                // id. Each bundle count is 2 to 5 because the upper bound is exclusive.
                int rr3 = Random.Range(1, allequiplist.Count + 1);
                int rr4 = Random.Range(2, 6);
                Reward rrr2 = new Reward(RewardType.EquipPiece, allequiplist[rr3 - 1].id, rr4);
                lstreward.Add(rrr2);
            }
            TenEquipPanel.GetInstance().Refresh(lstreward);
            RefreshRedPoint();
            MainMenu.GetInstance().SaveGame();
        }
    }

    /// <summary>
    /// With freeGuide set, the tutorial grants a fixed hero without charging. Otherwise it is a
    /// paid B-quality draw.
    /// </summary>
    public void coinBuyAction(bool freeGuide = false)
    {
        if (freeGuide)
        {
            int oldpower = GameManager.GetInstance().GetFightPower();
            // Before guide step 3 has been recorded, the tutorial draw always gives hero 2.
            if (GameManager.GetInstance().savedata.account.guide[3] == 0)
            {
                ShowGet(new Reward(RewardType.Hero, 2, 1), oldpower);
            }
            else
            {
                // The tutorial hero is chosen only while GuideStage.heroIndex is still 0 and is
                // then kept there for later calls. The order is hero 1, then hero 3 if hero 1 is
                // at step 5, then hero 2 if hero 3 is also at step 5.
                if (GuideStage.GetInstance().heroIndex == 0)
                {
                    GuideStage.GetInstance().heroIndex = 1;
                    if (GameManager.GetInstance().savedata.GetHeroSave(1).step == 5)
                    {
                        GuideStage.GetInstance().heroIndex = 3;
                        if (GameManager.GetInstance().savedata.GetHeroSave(3).step == 5)
                        {
                            GuideStage.GetInstance().heroIndex = 2;
                        }
                    }
                }
                ShowGet(new Reward(RewardType.Hero, GuideStage.GetInstance().heroIndex, 1), oldpower);
            }
        }
        else
        {
            // When the B pool gives nothing, a notice is shown and the draw ends before any
            // currency check.
            if (GameManager.GetInstance().savedata.PubHeroByQuality(Quality.B) == null)
            {
                NoticePanel.GetInstance().Refresh("已集齐所有B级战娘");
                return;
            }
            if (GameManager.GetInstance().IsMoneyEnough(1, coinPrice, true))
            {
                int oldpower = GameManager.GetInstance().GetFightPower();
                Reward chouresult = null;
                // Heroes 2, 3 and 4 are handed out in that order, each to the first paid draw that
                // finds it unowned. Only after all three are owned does the random B pool take
                // over.
                if (GameManager.GetInstance().savedata.GetHeroSave(2) == null)
                {
                    chouresult = new Reward(RewardType.Hero, 2, 1);
                }
                else if (GameManager.GetInstance().savedata.GetHeroSave(3) == null)
                {
                    chouresult = new Reward(RewardType.Hero, 3, 1);
                }
                else if (GameManager.GetInstance().savedata.GetHeroSave(4) == null)
                {
                    chouresult = new Reward(RewardType.Hero, 4, 1);
                }
                else
                {
                    chouresult = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.B);
                }
                if (chouresult == null)
                {
                    // A null pick becomes a refund of coinPrice coins, so the player always
                    // receives a reward after paying.
                    chouresult = new Reward(RewardType.Coin, 0, coinPrice);
                }
                ShowGet(chouresult, oldpower);
                // Called without first, so the navigation cursor stays on the current button.
                refreshBtn();
            }
        }
    }
	void coinBuy(){
        coinBuyAction();
	}

	
	/// <summary>
	/// When both the A and S pools give nothing, a notice is shown and the draw ends before the
	/// diamond check.
	/// </summary>
	void diamondBuy(){
        if (GameManager.GetInstance().savedata.PubHeroByQuality(Quality.A) == null
            && GameManager.GetInstance().savedata.PubHeroByQuality(Quality.S) == null)
        {
            NoticePanel.GetInstance().Refresh("已集齐所有A,S级战娘");
            return;
        }
		if(GameManager.GetInstance().IsMoneyEnough(2, diamondPrice, true)){
            
            int oldpower = GameManager.GetInstance().GetFightPower();
            
            List<HeroSave> lsthave = GameManager.GetInstance().savedata.herolist;
            // b stays true only if the player owns no A or S hero, which marks this as their first
            // high-quality draw.
            bool b = true;
            for (int i = 0; i < lsthave.Count; i++)
            {
                if (lsthave[i].GetInfo().quality == Quality.A || lsthave[i].GetInfo().quality == Quality.S)
                {
                    b = false;
                    break;
                }
            }
            // A roll of 6 to 10 tries S first and falls back to A; 1 to 5 tries A first and falls
            // back to S. This gives a 50/50 preference while still using whichever pool has heroes
            // left.
            int rand = Random.Range(1, 11);
            Reward chouresult = null;
            if (rand > 5)
            {
                chouresult = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.S);
                if (chouresult == null)
                {
                    chouresult = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.A);
                }
            }
            else
            {
                chouresult = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.A);
                if (chouresult == null)
                {
                    chouresult = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.S);
                }
            }
            if (chouresult == null)
            {
                chouresult = new Reward(RewardType.Diamond, 0, diamondPrice);
            }
            // On a first high-quality draw, a hero result with id 5 or 8 is redrawn from the A
            // pool until it is neither of those ids.
            if (b && chouresult.type == RewardType.Hero)
            {
                while (chouresult.id == 5 || chouresult.id == 8)
                {
                    chouresult = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.A);
                }
            }
            if (chouresult != null)
            {
                ShowGet(chouresult, oldpower);
            }
            refreshBtn();
            MainMenu.GetInstance().SaveGame();
		}
        
	}

    /// <summary>
    /// The reward is granted at once through ToGetReward, before any animation. CallHeroPanel then
    /// plays, and its callback walks the processed rewards through ShowAllRewardManager. Each
    /// per-reward callback must end in doNextShow, directly or through a panel close, or the chain
    /// stops.
    /// </summary>
    void ShowGet(Reward reward, int oldpower = 0)
    {
        List<Reward> lstreward = new List<Reward>();
        lstreward.Add(reward);
        List<RewardProcess> prosslist = GameManager.GetInstance().ToGetReward(lstreward, true);

        CallHeroPanel.GetInstance().Refresh(() =>
        {
            if (reward != null)
            {
                // TeamPanel is refreshed only when its transform exists, which means its UI is
                // currently built.
                if (TeamPanel.GetInstance().transform)
                {
                    TeamPanel.GetInstance().RefreshAll();
                }
                ShowAllRewardManager.GetInstance().BeginShow(prosslist, false, (RewardProcess process, int index) =>
                {
                    if (process.actiontype == RewardActionType.GetNew)
                    {
                        // The hero shown is built from the saved hero, with its step set to 1 for
                        // display.
                        HeroSave heroinfo = new HeroSave(GameManager.GetInstance().savedata.GetHeroSave(process.rewarddata.id));
                        heroinfo.step = 1;
                        NewHeroPanel.GetInstance().Refresh(heroinfo, () =>
                        {
                            NewHeroPanel.GetInstance().Close();
                            ShowAllRewardManager.GetInstance().doNextShow();
                        }
                        );
                        // The power change is shown only when a starting power was passed in and
                        // it has changed. Example: 1200 before and 1350 after shows 150. For a new
                        // hero it appears as the hero panel opens; for an owned hero it appears
                        // after that panel closes.
                        if (oldpower > 0
                            && oldpower != GameManager.GetInstance().GetFightPower())
                        {
                            PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
                        }
                    }
                    else if (process.actiontype == RewardActionType.Get)
                    {
                        if (process.rewarddata.type == RewardType.Hero)
                        {
                            HeroSave heroinfo = new HeroSave(GameManager.GetInstance().savedata.GetHeroSave(process.rewarddata.id));
                            heroinfo.step = 1;
                            NewHeroPanel.GetInstance().Refresh(heroinfo, () =>
                            {
                                NewHeroPanel.GetInstance().Close();
                                ShowAllRewardManager.GetInstance().doNextShow();
                                if (oldpower > 0
                                    && oldpower != GameManager.GetInstance().GetFightPower())
                                {
                                    PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
                                }

                            }
                                );

                        }
                        else
                        {
                            // Non-hero rewards, such as a refund, use OneItemPanel. If more
                            // rewards remain, closing it moves the chain on; otherwise the panel
                            // just closes.
                            OneItemPanel.GetInstance().ClearRewardQue();
                            OneItemPanel.GetInstance().AddItem(process.rewarddata);
                            OneItemPanel.GetInstance().CheckShowFirst(() =>
                            {
                                if (!ShowAllRewardManager.GetInstance().CheckShowOver())
                                {
                                    OneItemPanel.GetInstance().Close(
                                        ShowAllRewardManager.GetInstance().doNextShow);
                                }
                                else
                                {
                                    OneItemPanel.GetInstance().Close();
                                }
                            });
                        }
                    }
                    else//不该路过
                    {
                        // Advances the chain so that an unexpected action type does not leave the
                        // display stuck.
                        ShowAllRewardManager.GetInstance().doNextShow();
                    }
                });
                if (TeamPanel.GetInstance().transform)
                {
                    TeamPanel.GetInstance().RefreshAll();
                }
            }
            RefreshRedPoint();
        }
        );


    }
	
	/// <summary>
	/// Refreshes the main menu heroes and the account bars so they show the draw results before the
	/// panel is released.
	/// </summary>
	public override void Dispose ()
	{
		if (MainMenu.GetInstance () != null) {
			MainMenu.GetInstance().RefreshHero ();
		}
        UIManager.GetInstance().RefershAccount();
		base.Dispose ();
	}
    /// <summary>
    /// Set as openAct in Show, so the tutorial continues when the panel opens, as long as the guide
    /// is not over.
    /// </summary>
    void CheckGuide()
    {
        if (!GuideStage.GetInstance().guideOver)
        {
            GuideStage.GetInstance().GoOnGuide();
        }
    }
	public override void Show (bool b)
	{
		// gcom or transform is null on first open and after Show(false) has disposed the panel, so
		// the package is loaded and Init runs again in both cases.
		if (gcom == null || transform == null) {
			UIPackage.AddPackage("ui/pub");
			GComponent comtest = UIPackage.CreateObject ("pub", "PubPanel").asCom;
			GRoot.inst.AddChild (comtest);	
			Init (comtest);	
			gcom.fairyBatching = true;
			gcom.MakeFullScreen ();
            RefreshRedPoint();
            openAct = CheckGuide;
		}
        if (b)
        {
            // The navigation table is built before base.Show so the cursor is in place when the
            // panel appears.
            refreshBtn(true);
        }
		base.Show (b);
		if (b) {
            // Returning to this panel from another one recalculates the red dots, since purchases
            // or progress elsewhere may change them.
            control.onPanelBack = () =>
            {
                RefreshRedPoint();
            };
            UIManager.GetInstance().RefershAccount();
            if (TeamPanel.GetInstance().gcom != null)
            {
                TeamPanel.GetInstance().gcom.visible = false;
            }
            MainMenu.GetInstance().gcom.visible = false;
			UIControlG.GetInstance().addUI (transform.gameObject);
            
		} else {
            // Closing unregisters the panel, removes the "ui/pub" package and disposes the panel.
            // The main menu is shown again only if the equipment panel is visible.
            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/pub");
            Dispose();
            if (EquipPanel.GetInstance().gcom!=null&&EquipPanel.GetInstance().gcom.visible)
            {
                MainMenu.GetInstance().gcom.visible = true;
            }
		}
	}
   	
    /// <summary>
    /// Returns true only when it lights the red dots. Every dot is first reset to 0, so dots from a
    /// previous call never remain.
    /// </summary>
    public bool RefreshRedPoint()
    {
        List<HeroInfo> bheros = GameManager.GetInstance().localdata.GetHeroInfoByQuality(Quality.B);
        // bbb is true when every B hero is owned and at step 5 or higher, and also when there are
        // no B heroes. A true value keeps the coin button's dot off.
        bool bbb = true;
        for (int i = 0; i < bheros.Count; i++)
        {
            HeroSave sss = GameManager.GetInstance().savedata.GetHeroSave(bheros[i].id);
            if (sss == null || sss.step < 5)
            {
                bbb = false;
                break;
            }
        }
        MainMenu.GetInstance().pubbtn.asCom.GetController("redpoint").selectedIndex = 0;

        if (coinBtn != null&&coinBtn.visible)
        {
            coinBtn.asCom.GetController("redpoint").selectedIndex = 0;
        }
        if (equipCoinBtn != null&&equipCoinBtn.visible)
        {
            equipCoinBtn.asCom.GetController("redpoint").selectedIndex = 0;
        }

        //新手引导
        if (GameManager.GetInstance().savedata.account.guide[2] > 0)
        {
            // Since equipCoinPrice (50000) is above coinPrice (10000), this effectively needs at
            // least 50000 coin. Example: 30000 coin leaves every dot off and returns false. 60000
            // coin with B heroes unfinished lights the coin, equipment and menu dots and returns
            // true.
            if (GameManager.GetInstance().savedata.account.coin >= coinPrice||bbb)
            {
                if (GameManager.GetInstance().savedata.account.coin >= equipCoinPrice)
                {
                    if (coinBtn != null && coinBtn.visible&&!bbb)
                    {
                        coinBtn.asCom.GetController("redpoint").selectedIndex = 1;
                    }
                    if (equipCoinBtn != null&&equipCoinBtn.visible)
                    {
                        equipCoinBtn.asCom.GetController("redpoint").selectedIndex = 1;
                    }
                    MainMenu.GetInstance().pubbtn.asCom.GetController("redpoint").selectedIndex = 1;
                    return true;
                }
            }
        }
        return false;
    }
}
