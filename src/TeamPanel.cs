/*
 * Runs the nine-slot team formation screen. Each slot button shows the hero saved at its position.
 * Clicking a slot opens either a hero chooser or an action menu, and focusing a slot shows that
 * hero's details. TeamPanel is a lazily created singleton that adds its FairyGUI package on
 * Show(true) and removes it on Show(false). TeamBtn objects read the shared account team list by
 * their 1-based position and call back into the singleton. Placing or removing a hero writes save
 * data first, then reports the fight power difference and refreshes every slot.
 */
using UnityEngine;
using System.Collections.Generic;
using FairyGUI;

public class TeamPanel:GPanelBase {
	
	//==============
	private static TeamPanel _instance;

    public ControlUITVG control;

    /// <summary>
    /// Id of the hero whose details are shown, with 0 meaning none. It lets RefreshAttribute skip
    /// redrawing when the same hero is focused again.
    /// </summary>
    private int heroidOld = 0;

    private HeroDetail detail = new HeroDetail();

    public List<TeamBtn> btnlist = new List<TeamBtn>();
	
	//=============
	
	private int currentposid;//当前点击的位置
	private int currentheroid;//当前点击的英雄

    /// <summary>
    /// Maps the order of slot buttons found in Init to position ids. The first button gets position
    /// 7, and the third gets position 1.
    /// </summary>
    private int[] posg = new int[] { 7,4,1,8,5,2,9,6,3};
	/// <summary>
	/// 初始化构造
	/// </summary>
	public TeamPanel () 
	{
		
	}
	
	public static TeamPanel GetInstance()
	{
		if(_instance == null)
		{
			_instance = new TeamPanel();
		}
		return _instance;
	}
	
	public override void Init(GComponent c)
	{
        // Init runs again whenever Show rebuilds the component after Dispose, so the old slot
        // wrappers are dropped first.
        btnlist.Clear();
		base.Init(c);

        control = c.displayObject.gameObject.AddComponent<ControlUITVG>(); 

        GObject closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);

		List<TVBtnG> list = new List<TVBtnG>();
		GGroup teamgroup = gcom.GetChild("teamgroup").asGroup;
		
		int count = gcom.numChildren;
		int j = 1;
		// Children are scanned in display order, and only those in teamgroup become slots. j
		// counts slots, so the j-th slot takes posg[j-1] as its position.
		for(int i=0;i<count;i++)//英雄位置
		{	
			GObject child = gcom.GetChildAt(i);
			if(child.group == teamgroup)
			{
				list.Add(UIManager.GetInstance().AddTvBtnG(child));

                TeamBtn btn = new TeamBtn();
                btn.posid = posg[j - 1];
				btn.Init(child.asCom);
                
				j+=1;
                btnlist.Add(btn);
			}
		}

		detail.Init(c.GetChild("detail").asCom);

        AccountUI accountUI = new AccountUI();
        accountUI.Init(gcom.GetChild("account").asCom);
        UIManager.GetInstance().accountlist.Add(accountUI);
      
		control.refreshButtonsTable(list,list.Count,3,list.Count/3,2,1);

        control.onPanelBack = () =>
            {
                gcom.visible = true;
            };
	}
	
	/// <summary>
	/// 选择英雄卡牌
	/// </summary>
	private void ChooseHero()
	{
		ChooseHeroPanel.GetInstance().RefreshByTeam(currentposid,currentheroid);
	}
	
	
	public void ClickHero(int heroid)
	{
        int oldPower = GameManager.GetInstance().GetFightPower();  

		// The hero is first removed from any slot it already holds. A positive return is that old
		// position, and the screen is refreshed before the hero is placed in the clicked slot.
		int oldPos = GameManager.GetInstance().savedata.SetHeroOffByHero(heroid);
        if (oldPos > 0)
        {
		    RefreshAll ();
        }
		GameManager.GetInstance().savedata.SetHeroOn(currentposid,heroid);
        // Power is sampled before the change so the popup gets the difference; for example, 1500
        // before and 1820 after shows 320.
        PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldPower);
		RefreshAll ();
		RefreshAttribute (heroid);
		// While the guide is unfinished, the popup's close action is replaced with one that clears
		// itself and then resumes the guide, so it fires once.
		if (!Guide03.GetInstance().guideOver)//召唤引导 上阵提示播完后继续
		{
			PowerChangePanel.GetInstance().closeAct = () => { PowerChangePanel.GetInstance().closeAct = null; Guide03.GetInstance().GoOnGuide(); };
		}
	}
	
	/// <summary>
	/// 英雄下阵
	/// </summary>
	private void HeroOff()
	{
        int oldPower = GameManager.GetInstance().GetFightPower();  
        GameManager.GetInstance().savedata.SetHeroOffByPos(currentposid);
        PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldPower);   
		RefreshAll ();
		RefreshAttribute (0);
	}
	
	/// <summary>
	/// 引导装备页面
	/// </summary>
	private void GotoEquip()
	{
		HeroPanel.GetInstance().open(currentheroid);
	}

	/// <summary>
	/// 引到训练场
	/// </summary>
	private void GotoTrain()
	{
		TrainPanel.GetInstance().Show(true);
	}
	
	public void OnClick(int posid)
	{
        currentposid = posid;
		// Position ids are 1-based while teamlist is 0-based, so position 1 reads teamlist[0]. A
		// value above 0 is a hero id.
		currentheroid = GameManager.GetInstance().savedata.account.teamlist [posid-1];

		if(currentheroid > 0)
		{
			// The equip and train options are offered only once this guide entry is positive;
			// otherwise the menu gets null for both.
			if(GameManager.GetInstance().savedata.account.guide[2] > 0)//高级引导
			{
				DirChoosePanel.GetInstance().Refresh(ChooseHero,HeroOff,GotoEquip,GotoTrain,currentheroid);
			}
			else
			{
				DirChoosePanel.GetInstance().Refresh(ChooseHero,HeroOff,null,null,currentheroid);
			}
		}
		else
		{
				ChooseHeroPanel.GetInstance().RefreshByTeam(currentposid,currentheroid);
		}

	}

    public void RefreshAll()
    {
        // The red-point check runs once and is passed to every slot, and TeamBtn shows it only on
        // empty slots.
        bool redPoint = GameManager.GetInstance().CheckCanUpHero();

        RefreshAttribute();
        for (int i = 0; i < btnlist.Count; i++)
        {
            btnlist[i].Refresh(redPoint);
        }
        RefreshFightPower();
    }

    private void RefreshFightPower()
    {
        UIManager.GetInstance().RefershAccount();
    }

	/// <summary>
	/// 刷新某个位置
	/// </summary>
	/// <param name="posid">位置</param>
	public void Refresh(int posid)
	{
		for(int i=0;i<btnlist.Count;i++)
        {
            if (btnlist[i].posid == posid)
            {
                // Passing false clears this slot's red point even when the check would be true.
                btnlist[i].Refresh(false);
            }
		}
        RefreshFightPower();
	}

    public void RefreshAttribute(int heroid)
    {
        if (heroid == 0)
        {
            SetControllerState("c1", 0);
            heroidOld = heroid;
        }
        else
        {
            if (heroidOld != heroid)
            {
                heroidOld = heroid;
                SetControllerState("c1", 1);
                detail.Refresh(heroid);
            }
        }
        
    }

    public void RefreshAttribute()
    {
        // Redraws the cached hero's details without comparing ids, so stat changes after a team
        // edit appear.
        if(heroidOld != 0)
        {
            detail.Refresh(heroidOld);
        }
    }

    public override void Dispose()
    {
        if (MainMenu.GetInstance() != null)//当关卡界面处理显示时，刷新此区域
        {
            MainMenu.GetInstance().RefreshHero();
        }
        base.Dispose();
    }
	
	public override void Show(bool b)
	{
		if(gcom==null || transform == null)
		{
            UIPackage.AddPackage("ui/team");
			GComponent root = (GComponent)FairyGUI.UIPackage.CreateObject("team","TeamPanel");
			GRoot.inst.AddChild(root);
			Init(root);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
		}
		base.Show(b);
		if(b)
		{
            GameManager.GetInstance().savedata.SetTeamRedPoint(0);//刷新红点
            if (ArenaPanel.GetInstance().gcom != null)
            {
                ArenaPanel.GetInstance().gcom.visible = false;
            }
            MainMenu.GetInstance().gcom.visible = false;

            // Clearing the cache forces the focused hero's details to be drawn again after
            // reopening.
            heroidOld = 0;//缓存数据，优化显示

			RefreshAll();
            UIControlG.GetInstance().addUI(transform.gameObject);

            // Finds the first occupied position and moves focus to the button holding it. If
            // teamlist[0] is set, position 1 sits at posg index 2, so button 3 is chosen.
            for (int i = 0; i < GameManager.GetInstance().savedata.account.teamlist.Count; i++)
            {
                if (GameManager.GetInstance().savedata.account.teamlist[i] > 0)//取得第一个上阵英雄
                {
                    for (int j = 0; j < posg.Length; j++)
                    {
                        if (posg[j] == i + 1)
                        {
                            transform.GetComponent<ControlUITVG>().ChangeChooseBtn(j + 1);
                            break;
                        }
                    }
                    break;
                }
            }
		}
		else
		{
			UIControlG.GetInstance().closeUI(transform.gameObject);
            FairyGUI.UIPackage.RemovePackage("ui/team");

			Dispose();
		}
	}


}

/// <summary>
/// One formation slot. TeamPanel.Init sets posid before calling Init here, and heroid mirrors the
/// team list entry at posid after each Refresh.
/// </summary>
public class TeamBtn: GPanelBase
{
	public int posid;//位置ID

    public int heroid;

	public TeamBtn()
	{

	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		TVBtnG mybtn = c.displayObject.gameObject.GetComponent<TVBtnG>();
		// Focusing this slot through TV navigation shows its hero's details, while a click opens
		// the slot's actions.
		mybtn.tvonchoose = OnChoose;

		c.onClick.Add(OnClick);
	}

	/// <summary>
	/// 老刷新
	/// </summary>
	public void Refresh(bool redPoint = false)
	{
		GObject root;
        root = gcom.GetChild("fx");

        // heroid is updated here so OnChoose reports the hero currently in this slot.
        heroid = GameManager.GetInstance().savedata.account.teamlist[posid - 1];
        if (heroid == 0)
		{
			if(redPoint)
            {
                SetControllerState("redpoint", 1);
            }
            else
            {
                SetControllerState("redpoint", 0);
            }
            SetControllerState("c1", 0);
            SetControllerState("c2", 0);
            root.visible = false;
		}
		else
		{
            SetControllerState("redpoint", 0);
            SetControllerState("c1", 1);

		    HeroInfo heroInfo = GameManager.GetInstance().localdata.GetHeroInfo(heroid);
            gcom.GetChild("heroName").asTextField.text = heroInfo.name;

            SetControllerState("c2", (int)heroInfo.quality);

            GObject icon = gcom.GetChild("icon");
            GameObject herojs = (GameObject)GameObject.Instantiate(Resources.Load("hylm/hero0" + heroid));
            SkeletonAnimation heroanimation = herojs.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
            heroanimation.gameObject.transform.localScale = new Vector3(100, 100, 100);
            heroanimation.state.SetAnimation(0, "idle", true);
            GoWrapper gw = new GoWrapper(heroanimation.gameObject);
            icon.asGraph.SetNativeObject(gw);
            UnityEngine.GameObject.Destroy(herojs);

            // Quality 2 and above gets a light effect loaded by a name built from the quality's
            // string form. Lower qualities hide the effect holder.
            if ((int)heroInfo.quality >= 2)
            {
                GameObject fx = (GameObject)GameObject.Instantiate(Resources.Load("hylm/fx/light" + heroInfo.quality.ToString()));
                gw = new GoWrapper(fx);
                root.asGraph.SetNativeObject(gw);
                root.visible = true;
            }
            else
            {
                root.visible = false;
            }
		}
	}

    private void OnChoose()
    {
        TeamPanel.GetInstance().RefreshAttribute(heroid);
    }

	private void OnClick()
	{
		TeamPanel.GetInstance().OnClick(posid);
    }

}
