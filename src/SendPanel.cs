/*
 * Shows a paid panel offering one random S-quality hero from up to three displayed candidates,
 * then plays the reward sequence for the one bought. Show(true) first checks that at least three S
 * heroes can still be obtained, builds the panel on demand and then calls Refresh to pick and
 * render the candidates. BuyBtn draws from the herolist that Refresh filled, grants the reward and
 * hands each reward step to ShowAllRewardManager; hero rewards go on to BuyAction, which shows the
 * new hero and any fight-power change. Show(false) disposes the view, so the next Show rebuilds it
 * through Init.
 */
using FairyGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SendPanel : GPanelBase
{
    /// <summary>
    /// Lazily created by GetInstance and kept for the whole run, even after Show(false) disposes
    /// the panel's view.
    /// </summary>
    private static SendPanel _instance;
    /// <summary>
    /// Set inside the reward callback in BuyBtn and read later by BuyAction, so it must be assigned
    /// before the send box callback fires.
    /// </summary>
    private HeroSave herosave;
    /// <summary>
    /// Holds at most three candidates chosen by Refresh; BuyBtn draws its random pick from this
    /// list.
    /// </summary>
    private List<HeroInfo> herolist = new List<HeroInfo>();
    /// <summary>
    /// Coroutine host attached in Init, used by Show to start PlayMusic.
    /// </summary>
    private MonoComponent mono;

    public SendPanel()
    {
    }

    private void BuyBtn()
    {
        // The 200 here matches the price label set in Init, so change both together.
        if (GameManager.GetInstance().IsMoneyEnough(2, 200, true))
        {
            int id = this.herolist[UnityEngine.Random.Range(0, this.herolist.Count)].id;
            // Fight power is captured before the reward is granted so BuyAction can show the
            // difference afterwards.
            int oldpower = GameManager.GetInstance().GetFightPower();
            List<Reward> rewardarr = new List<Reward>();
            rewardarr.Add(new Reward(RewardType.Hero, id, 1));
            List<RewardProcess> rps = GameManager.GetInstance().ToGetReward(rewardarr, true);
            // The panel is hidden and disposed before the reward display starts; the callbacks
            // below only use fields and other panels, not this panel's view.
            this.Show(false);
            ShowAllRewardManager.GetInstance().BeginShow(rps, false, delegate (RewardProcess process, int index) {
                // Only Get and GetNew steps open a popup; any other action type passes through
                // this callback without showing anything.
                if ((process.actiontype == RewardActionType.GetNew) || (process.actiontype == RewardActionType.Get))
                {
                    if (process.rewarddata.type == RewardType.Hero)
                    {
                        this.herosave = new HeroSave(GameManager.GetInstance().savedata.GetHeroSave(process.rewarddata.id));
                        // The copy being displayed is set to step 1 before it is passed to
                        // NewHeroPanel in BuyAction.
                        this.herosave.step = 1;
                        SendBoxPanel.GetInstance().ShowHeroSendBox(delegate {
                            this.BuyAction(process, oldpower);
                        });
                    }
                    else
                    {
                        OneItemPanel.GetInstance().ClearRewardQue();
                        OneItemPanel.GetInstance().AddItem(process.rewarddata);
                        OneItemPanel.GetInstance().CheckShowFirst(delegate {
                            // While more reward steps remain, closing the item popup triggers
                            // doNextShow so the sequence continues; on the last step it just
                            // closes.
                            if (!ShowAllRewardManager.GetInstance().CheckShowOver())
                            {
                                OneItemPanel.GetInstance().Close(ShowAllRewardManager.GetInstance().doNextShow);
                            }
                            else
                            {
                                OneItemPanel.GetInstance().Close();
                            }
                        });
                    }
                }
            }, false);
            // Counted once per purchase as soon as BeginShow returns, without waiting for the
            // reward popups to finish.
            GameManager.GetInstance().savedata.AddBuySendCount();
        }
    }

    /// <summary>
    /// For an existing hero (Get) the power change is shown only after the hero panel closes; for a
    /// new hero (GetNew) it is shown at once. Either way nothing is shown when power did not
    /// change, e.g. oldpower 1500 and current 1620 shows +120.
    /// </summary>
    private void BuyAction(RewardProcess process, int oldpower)
    {
        NewHeroPanel.GetInstance().Refresh(this.herosave, delegate {
            NewHeroPanel.GetInstance().Close();
            ShowAllRewardManager.GetInstance().doNextShow();
            if ((process.actiontype == RewardActionType.Get) && (oldpower != GameManager.GetInstance().GetFightPower()))
            {
                PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
            }
        });
        if ((process.actiontype == RewardActionType.GetNew) && (oldpower != GameManager.GetInstance().GetFightPower()))
        {
            PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
        }
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        // Gives the panel keyboard or remote navigation with one back button and a one-entry
        // button table holding only BuyBtn.
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(this.Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
        GObject buyBtn = c.GetChild("BuyBtn");
        buyBtn.onClick.Add(this.BuyBtn);
        List<TVBtnG> controlBtns = new List<TVBtnG>();
        controlBtns.Add(UIManager.GetInstance().AddTvBtnG(buyBtn));
        control.refreshButtonsTable(controlBtns, controlBtns.Count, controlBtns.Count, 1, 0, 0);
        // Matches the cost checked in BuyBtn.
        this.gcom.GetChild("price").text = "200";
        GameObject fx = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/ItemSparkleYellow"));
        GoWrapper goWrapper = new GoWrapper(fx);
        this.gcom.GetChild("fx").asGraph.SetNativeObject(goWrapper);
        this.mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        AccountUI accountUI = new AccountUI();
        accountUI.Init(this.gcom.GetChild("account").asCom);
        // The account widget is registered with UIManager so RefershAccount can update it.
        UIManager.GetInstance().accountlist.Add(accountUI);
    }

    /// <summary>
    /// Plays the sound 0.4 seconds after the panel opens; it runs on the MonoComponent added in
    /// Init.
    /// </summary>
    private IEnumerator PlayMusic()
    {
        yield return new WaitForSeconds(0.4f);
        AudioManager.GetInstance().PlaySound("ui_alarm_quest");
    }

    /// <summary>
    /// Picks up to three distinct random S-quality heroes that are not yet saved or whose step is
    /// below 5, then fills the panel slots in order.
    /// </summary>
    private void Refresh()
    {
        List<HeroInfo> canherochoose = new List<HeroInfo>();
        for (int i = 0; i < GameManager.GetInstance().localdata.herolist.Count; i++)
        {
            if (GameManager.GetInstance().localdata.herolist[i].quality == Quality.S)
            {
                HeroSave herosave = GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().localdata.herolist[i].id);
                if ((herosave == null) || (herosave.step < 5))
                {
                    canherochoose.Add(GameManager.GetInstance().localdata.herolist[i]);
                }
            }
        }
        this.herolist.Clear();
        // Drawing and removing by random index gives distinct heroes; with five candidates it
        // stops after three, with two it stops when the pool empties.
        while (canherochoose.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, canherochoose.Count);
            this.herolist.Add(canherochoose[index]);
            canherochoose.RemoveAt(index);
            if (this.herolist.Count >= 3)
            {
                break;
            }
        }
        // Slots are the children of the panel that belong to the teamgroup group, matched to
        // herolist in child order.
        GGroup tg = this.gcom.GetChild("teamgroup").asGroup;
        int j = 0;
        for (int i = 0; i < this.gcom.numChildren; i++)
        {
            GObject child = this.gcom.GetChildAt(i);
            if (child.group == tg)
            {
                // Slots beyond the number of chosen heroes are skipped and keep their previous
                // content.
                if (j < this.herolist.Count)
                {
                    GGraph graph = child.asCom.GetChild("hero").asGraph;

                    // The prefab path is built from the hero id after a fixed prefix.
                    GameObject hero = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("hylm/hero0" + this.herolist[j].id));
                    SkeletonAnimation skeleton = hero.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
                    skeleton.transform.localScale = new Vector3(100f, 100f, 100f);
                    skeleton.state.SetAnimation(0, "idle", true);
                    GoWrapper goWrapper = new GoWrapper(skeleton.gameObject);

                    graph.SetNativeObject(goWrapper);
                    UnityEngine.Object.Destroy(hero);
                    child.text = this.herolist[j].name;
                }
                j++;
            }
        }
    }

    public override void Show(bool b)
    {
        // Opening is refused when fewer than three S heroes can still be obtained, which is how
        // many slots Refresh tries to fill.
        if (b && (GameManager.GetInstance().GetHeroCanGet(Quality.S) < 3))
        {
            return;
        }
        // The view is created on first use and again after Show(false) has disposed it.
        if ((this.gcom == null) || (this.transform == null))
        {
            UIPackage.AddPackage("ui/send");
            GComponent panel = UIPackage.CreateObject("send", "SendPanel").asCom;
            GRoot.inst.AddChild(panel);
            this.Init(panel);
            this.gcom.fairyBatching = true;
            this.gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            this.Refresh();
            UIControlG.GetInstance().addUI(base.transform.gameObject);
            // Each opening also counts a click through AddClickSendBtnCount.
            this.mono.StartCoroutine(this.PlayMusic());
            GameManager.GetInstance().savedata.AddClickSendBtnCount();
            if (UIManager.GetInstance())
            {
                UIManager.GetInstance().RefershAccount();
            }
        }
        else
        {
            // Closing unregisters the view, unloads the package and disposes the panel, so Init
            // runs again on the next Show(true).
            UIControlG.GetInstance().closeUI(base.transform.gameObject);
            UIPackage.RemovePackage("ui/send");
            this.Dispose();
            UIManager.GetInstance().RefershAccount();
        }
    }

    public static SendPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SendPanel();
        }
        return _instance;
    }
}
