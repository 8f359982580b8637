/*
 * Shows a level-up confirmation popup for one hero. Refresh loads the hero's save record, lists
 * current and target-level stats side by side, works out the price and shows a Spine preview. Ok
 * spends the money, raises the level and passes the result to TrainHeroPanel. The single shared
 * instance comes from GetInstance. Show(true) builds the FairyGUI component when none exists, and
 * Show(false) disposes it. Ok reads herosave, toLevel and price as set by the latest Refresh, so
 * Refresh must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;

public class StrongPanel : GPanelBase  {
	private GObject lifeText,attText,defText,moveText,LvText;//属性

	private GObject lifeTextNow,attTextNow,defTextNow,moveTextNow,LvNowText;//属性

	private int price;
	
	private HeroSave herosave;
	private int toLevel;
	
	private static StrongPanel _instance;
	
	public StrongPanel()
	{
		
	}	
	
	public static StrongPanel GetInstance()
	{
		if(_instance == null)
		{
			_instance = new StrongPanel();
		}
		return _instance;
	}
	
	public override void Init(GComponent c)
	{
		base.Init(c);

		lifeText = c.GetChild("Life");//生命
		attText = c.GetChild("Att");//攻击
		defText = c.GetChild("Def");//防御
		moveText = c.GetChild("Move");//移动速度
		LvText = c.GetChild("oldNum");//等级

		LvNowText = c.GetChild("newNum");//等级
		lifeTextNow = c.GetChild("LifeNow");//生命
		attTextNow = c.GetChild("AttNow");//攻击
		defTextNow = c.GetChild("DefNow");//防御
		moveTextNow = c.GetChild("MoveNow");//移动速度
		
		// Adds the navigation controller. The close button becomes its back button and the confirm
		// button is the only table entry.
		ControlUITVG mycontrol = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		
		GObject yesbtn = gcom.GetChild("button");//确定按钮
		yesbtn.onClick.Add(Ok);
		GObject closebtn = gcom.GetChild("CloseBtn");
		closebtn.onClick.Add(CloseAct);
		
		mycontrol.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
		List<TVBtnG> list = new List<TVBtnG>();
		list.Add(UIManager.GetInstance().AddTvBtnG(yesbtn));
		mycontrol.refreshButtonsTable(list,list.Count,1,0,0,0);
	}
	private void CloseAct()//关闭页面
	{
		Close();
	}
	private void Ok()
	{
		if(GameManager.GetInstance().IsMoneyEnough(2,price,true))
		{
			// The level is read before UpToLvHeroSave, so TrainHeroPanel receives the level the
			// hero had before this upgrade.
			int oldlv = herosave.lv;
			HeroSave hero = GameManager.GetInstance().savedata.UpToLvHeroSave(herosave.id,toLevel);
			Show (false);

			TrainHeroPanel.GetInstance().Refresh(hero,oldlv);
		}
	}

	public void Refresh(HeroInfo heroInfo,int toLevel)
	{
		Show(true);

        SetControllerState("c1", (int)heroInfo.quality);

		GComponent m_BottomUI = gcom.GetChild("talk").asCom;
		m_BottomUI.GetChild("title2").text = "我要变强！";

		this.toLevel = toLevel;

		herosave = GameManager.GetInstance().savedata.GetHeroSave(heroInfo.id);
		Attribute att = GameManager.GetInstance().GetHeroAttribute(herosave);

		Attribute natt = GameManager.GetInstance().GetHeroAttribute(herosave.id,toLevel,herosave.step);
		
		LvNowText.text = toLevel+"级";
		lifeTextNow.text = natt.maxhp.ToString();
		attTextNow.text = natt.att.ToString();
		defTextNow.text = natt.def.ToString();
		moveTextNow.text = natt.speed.ToString();

        // The four target-value fields are all set to the widest of them so they line up; for
        // example, widths 40, 52, 36 and 44 all become 52.
        List<float> widthList = new List<float>();
        widthList.Add(lifeTextNow.asTextField.width);
        widthList.Add(attTextNow.asTextField.width);
        widthList.Add(defTextNow.asTextField.width);
        widthList.Add(moveTextNow.asTextField.width);
        widthList.Sort();
		lifeTextNow.asTextField.width = widthList[widthList.Count-1];
        attTextNow.asTextField.width = widthList[widthList.Count - 1];
        defTextNow.asTextField.width = widthList[widthList.Count - 1];
        moveTextNow.asTextField.width = widthList[widthList.Count - 1];
		
		
		LvText.text = herosave.lv +"级";
		lifeText.text = "生命：" + att.maxhp.ToString();
		attText.text = "攻击：" + att.att.ToString();
		defText.text = "防御：" + att.def.ToString();
		moveText.text = "速度：" + att.speed.ToString();
		
		// The training price is raised by 20 percent, truncated, then capped at 240. A base of 150
		// gives 180, and a base of 210 gives 252, which is cut to 240.
		price = (int)(GameManager.GetInstance().localdata.GetTrainPrice(herosave.lv,toLevel) * 1.2f);
		if(price > 240)//提价后最大不超过原最大值
		{
			price = 240;
		}
		gcom.GetChild("price").text = price+string.Empty;

        // The prefab path appends the id to a fixed prefix, so id 12 loads hylm/hero012. Its
        // skeleton child loops the idle animation inside the icon graph.
        GameObject herojs = (GameObject)GameObject.Instantiate(Resources.Load("hylm/hero0" + heroInfo.id));
        SkeletonAnimation heroanimation = herojs.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
        heroanimation.gameObject.transform.localScale = new Vector3(120, 120, 120);
        heroanimation.state.SetAnimation(0, "idle", true);

        GoWrapper gw = new GoWrapper(heroanimation.gameObject);
        gcom.GetChild("icon").asGraph.SetNativeObject(gw);
        GameObject.Destroy(herojs);
	}
	
	public override void Show(bool b)
	{
		if(gcom==null || transform == null)
		{
			GComponent root = (GComponent)FairyGUI.UIPackage.CreateObject("Lib", "StrongPanel");
			GRoot.inst.AddChild(root);
			Init(root);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
		}
		base.Show(b);
		if(b)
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
