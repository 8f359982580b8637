/*
 * Offers one randomly chosen S-quality hero for 200 and grants it on purchase. Show(true) builds
 * the UI from the "send" package when none exists, then Refresh picks a hero and fills the name,
 * types, three skill icons and an idle spine animation. BuyBtn checks the money, grants the hero
 * through the reward system, hides the panel and lets ShowAllRewardManager play each reward step.
 * Show(false) removes the package and disposes the panel, so the next Show(true) builds it again.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class SendHeroPanel : GPanelBase
{
    /// <summary>
    /// HeroSave built from the granted hero's save, with step set to 1 before it is passed to
    /// NewHeroPanel.
    /// </summary>
    HeroSave herosave;
    /// <summary>
    /// Hero on offer; Refresh sets it on each Show(true) and BuyBtn reads it.
    /// </summary>
    HeroInfo randhero;
	static SendHeroPanel _instance;

	public SendHeroPanel ()
	{
	}
	
	public static SendHeroPanel GetInstance()
	{
		if (_instance == null) {
			_instance = new SendHeroPanel ();
		}
		return _instance;
	}

	public override void Init (GComponent c)
	{
		base.Init (c);
		// Makes the close button the remote-control back target and the buy button the only entry
		// in the navigable button table.
		ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG> ();
		GObject closeBtn = c.GetChild ("CloseBtn");
		closeBtn.onClick.Add (Close);	
		control.backBtn = UIManager.GetInstance ().AddTvBtnG (closeBtn);
        GObject buyBtn = c.GetChild("BuyBtn");
        buyBtn.onClick.Add(BuyBtn);
        List<TVBtnG> ls = new List<TVBtnG>();
        ls.Add(UIManager.GetInstance().AddTvBtnG(buyBtn));
        control.refreshButtonsTable(ls, ls.Count, ls.Count, 1);
        gcom.GetChild("price").text = "200";
	}

    void BuyBtn()
    {
        if (GameManager.GetInstance().IsMoneyEnough(2, 200, true))
        {

            // Read before the reward is granted so the callbacks can show the fight-power
            // difference afterwards.
            int oldpower = GameManager.GetInstance().GetFightPower();
            List<Reward> lstreward = new List<Reward>();
            lstreward.Add(new Reward(RewardType.Hero, randhero.id, 1));
            List<RewardProcess> prosslist = GameManager.GetInstance().ToGetReward(lstreward, true);
            // The panel is hidden and disposed before rewards play, so the callbacks below rely on
            // captured locals rather than this panel's UI.
            Show(false);
            // Called for each reward step; only Get and GetNew steps show anything here.
            ShowAllRewardManager.GetInstance().BeginShow(prosslist, false, (RewardProcess process, int index) =>
            {
                if (process.actiontype == RewardActionType.GetNew
                    || process.actiontype == RewardActionType.Get)
                {
                    if (process.rewarddata.type == RewardType.Hero)
                    {
                        herosave = new HeroSave(GameManager.GetInstance().savedata.GetHeroSave(process.rewarddata.id));
                        herosave.step = 1;
                        NewHeroPanel.GetInstance().Refresh(herosave, () =>
                        {
                            NewHeroPanel.GetInstance().Close();
                            ShowAllRewardManager.GetInstance().doNextShow();
                            // For Get, the power change shows after NewHeroPanel closes; for
                            // GetNew (below) it shows straight away.
                            if (process.actiontype == RewardActionType.Get
                                && oldpower != GameManager.GetInstance().GetFightPower())
                            {
                                PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
                            }
                        }
                            );
                            if (process.actiontype == RewardActionType.GetNew
                                && oldpower != GameManager.GetInstance().GetFightPower())
                            {
                                PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
                            }
                    }
                    else
                    {
                        // Clearing the queue first shows only this item; on close the next step
                        // runs unless CheckShowOver reports the sequence finished.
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
            }
            , false);
            // Counted only when the money check passed.
            GameManager.GetInstance().savedata.AddBuySendHeroCount();
        }
    }

    void Refresh()
    {
        List<HeroInfo> slist = GameManager.GetInstance().localdata.GetHeroInfoByQuality(Quality.S);
        // Walks backwards so RemoveAt does not skip entries; heroes whose save step is 5 or more
        // are dropped.
        for (int i = slist.Count - 1; i >= 0; i--)
        {
            HeroSave s = GameManager.GetInstance().savedata.GetHeroSave(slist[i].id);
            if (s != null && s.step >= 5)
            {
                slist.RemoveAt(i);
            }
        }
        // The integer Range excludes its upper bound, so with 4 candidates the index is 0 to 3.
        randhero = slist[Random.Range(0, slist.Count)];
        GGraph graph = gcom.GetChild("hero").asGraph;
        // Prefab path is "hylm/hero0" plus the id, e.g. id 12 loads "hylm/hero012".
        GameObject hero = Object.Instantiate(Resources.Load("hylm/hero0" + randhero.id)) as GameObject;
        SkeletonAnimation heroanim = hero.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
        heroanim.transform.localScale = new Vector3(100f, 100f, 100f);
        heroanim.state.SetAnimation(0, "idle", true);
        GoWrapper heroaniwrapper = new GoWrapper(heroanim.gameObject);
        graph.SetNativeObject(heroaniwrapper);
        // The skeleton child has already been handed to the wrapper when the instantiated root is
        // destroyed.
        Object.Destroy(hero);
        DicInfo di = GameManager.GetInstance().localdata.GetDicInfoByHeroID(randhero.id);

        gcom.text = randhero.name;
        gcom.GetChild("des").text = di.damageType;
        gcom.GetChild("attackType").text = di.attackType;

        HeroInfo heroinfo = GameManager.GetInstance().localdata.GetHeroInfo(randhero.id);
        // skilllist entries 0 to 2 fill children skill1 to skill3 with icons from the Lib package.
        for (int i = 1; i <= 3; i++)
        {
            SkillInfo sinfo = GameManager.GetInstance().localdata.GetSkillInfo(heroinfo.skilllist[i - 1]);
            gcom.GetChild("skill" + i).icon = @"ui://Lib/" + sinfo.icon;
        }

    }

	public override void Show (bool b)
	{
        if (b)
        {
            // Opening is refused when GetHeroCanGet reports no S-quality hero available, so
            // Refresh has at least one candidate.
            if (GameManager.GetInstance().GetHeroCanGet(Quality.S) < 1)
            {
                return;
            }
        }
		// True on first use and after Show(false) disposed the component.
		if (gcom == null || transform == null) {
			UIPackage.AddPackage("ui/send");
			GComponent comtest = UIPackage.CreateObject ("send", "SendHeroPanel").asCom;
			GRoot.inst.AddChild (comtest);	
			Init (comtest);	
			gcom.fairyBatching = true;
			gcom.MakeFullScreen ();
		}
		base.Show (b);
		if (b) {
            Refresh();
			UIControlG.GetInstance().addUI (transform.gameObject);
            GameManager.GetInstance().savedata.AddClickSendHeroBtnCount();
		} else {
			UIControlG.GetInstance().closeUI (transform.gameObject);			
			// Hiding unloads the package and disposes the panel, then refreshes the account
			// display.
			UIPackage.RemovePackage ("ui/send");
			Dispose ();
            UIManager.GetInstance().RefershAccount();
		}
	}	
}
