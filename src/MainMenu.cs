/*
 * Runs the main menu panel: it builds the menu component, wires each button to open its panel, and
 * lays the buttons out in a remote-control focus grid. One shared instance is created on first
 * request. Show(true) builds and runs Init when the component is missing, then refreshes red
 * points, the random monster board and the team figures, and reopens a sub-panel chosen by
 * backtype. Show(false) stops coroutines and disposes the component. A MonoComponent forwards each
 * frame to Update, which drives a 60-second login and auto-save check, a 3-second training red
 * point refresh and the announcement timer that starts the scrolling coroutine.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using FairyGUI;
using UnityEngine;
using GSDKUnityLib;
using LitJson;
using Spine.Unity;

public class MainMenu : GPanelBase {
	/// <summary>
	/// One-shot flag: when set, the next RefreshRedPoint clears it, shows the cloud-save notice,
	/// moves focus to the settings button and re-evaluates the settings lock.
	/// </summary>
	public bool saveRedPoint=false;	
	/// <summary>
	/// Minimum minutes between automatic cloud saves, compared against the account's autoSaveTime
	/// in doSaveUpdate.
	/// </summary>
	int saveSpace = 20;
	/// <summary>
	/// Announcement countdown in seconds. It only runs while this panel's control is the one shown.
	/// -20 marks a scroll in progress, and it is reset to checkAnnounceTimeConst when a scroll ends
	/// or the panel hides.
	/// </summary>
	float checkAnnounceTime = 3.0f;
	int checkAnnounceTimeConst = 60;
	/// <summary>
	/// -1 means no announcement has been shown yet, so the first pick is random.
	/// </summary>
	int announceIndex = -1;
	private GTextField announceText;
	mainHero leader;
	public List<mainHero> herolist = new List<mainHero>();
	public ControlUITVG control;
	public BackMainType backtype;
	MonoComponent mono;
	/// <summary>
	/// Starts at 0, so the first Update immediately refreshes the training red point and re-arms
	/// the 3-second interval.
	/// </summary>
	float timer;
	float checksecondtime = 60f;
	AccountUI accountui;
	public GObject pubbtn;
	public GObject battlebtn;
	public GObject trainbtn;
	public GObject equipbtn;
	public GObject herobtn;
	public GObject teambtn;
	public GObject dicbtn;
	public GObject arenabtn;
	public GObject shopbtn;
	public GObject giftbtn;
	public GObject settingbtn;
	public MainMenu () {
	}
	static MainMenu _instance;
	/// <summary>
	/// The instance survives Show(false) disposing its component; Show rebuilds the component when
	/// gcom or transform is gone.
	/// </summary>
	public static MainMenu GetInstance(){
		if(_instance==null){
			_instance = new MainMenu();
		}
		return _instance;
	}

	/// <summary>
	/// Order matters: control must exist before the back button is assigned to it, and accountui
	/// before RefreshRedPoint, which calls accountui.Refresh.
	/// </summary>
	public override void Init(GComponent c){
		base.Init (c);
		herolist.Clear ();
		control = c.displayObject.gameObject.AddComponent<ControlUITVG> ();
		GObject closeBtn = c.GetChild("CloseBtn");
		closeBtn.onClick.Add(QuitChooseYes);
		control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);

		announceText = c.GetChild("announce").asCom.GetChild("n4").asCom.GetChild("title").asTextField;

		battlebtn = c.GetChild("BattleBtn");
		trainbtn = c.GetChild("TrainBtn");
		teambtn = c.GetChild("TeamBtn");
		pubbtn = c.GetChild("PubBtn");
		dicbtn = c.GetChild("DicBtn");
		equipbtn = c.GetChild("EquipBtn");
		arenabtn = c.GetChild("ArenaBtn");
		shopbtn = c.GetChild("ShopBtn");
		giftbtn = c.GetChild("GiftcodeBtn");
		herobtn = c.GetChild("HeroBtn");
		settingbtn = c.GetChild("SettingBtn");
		GObject testbtn = c.GetChild("TestBtn");

		battlebtn.onClick.Add(BattleBtn);
		trainbtn.onClick.Add(TrainBtn);
		teambtn.onClick.Add(TeamBtn);
		pubbtn.onClick.Add(PubBtn);
		dicbtn.onClick.Add(DicBtn);
		equipbtn.onClick.Add(EquipBtn);
		shopbtn.onClick.Add(ShopBtn);
		giftbtn.onClick.Add(GiftBtn);
		arenabtn.onClick.Add(ArenaBtn);
		herobtn.onClick.Add(HeroBtn);
		settingbtn.onClick.Add(SettingBtn);
		testbtn.onClick.Add(TestBtn);

		// Battle and arena buttons use the "size" controller's second page, matching the
		// "mainchoose2" effect given to them below.
		battlebtn.asButton.GetController("size").selectedIndex = 1;
		arenabtn.asButton.GetController("size").selectedIndex = 1;

		UIManager.GetInstance().AddBtnChooseFx(teambtn,"mainchoose");
		UIManager.GetInstance().AddBtnChooseFx(trainbtn,"mainchoose");
		UIManager.GetInstance().AddBtnChooseFx(pubbtn,"mainchoose");
		UIManager.GetInstance().AddBtnChooseFx(shopbtn,"mainchoose");
		UIManager.GetInstance().AddBtnChooseFx(herobtn,"mainchoose");
		UIManager.GetInstance().AddBtnChooseFx(equipbtn,"mainchoose");
		UIManager.GetInstance().AddBtnChooseFx(dicbtn,"mainchoose");
		UIManager.GetInstance().AddBtnChooseFx(giftbtn,"mainchoose");
		UIManager.GetInstance().AddBtnChooseFx(battlebtn,"mainchoose2");
		UIManager.GetInstance().AddBtnChooseFx(arenabtn,"mainchoose2");
		UIManager.GetInstance().AddBtnChooseFx(settingbtn,"mainchoose2");

		// Builds the focus grid as 27 slots; null slots hold no button. The call passes 27 slots,
		// 27 / 3 = 9, then 3.
		List<TVBtnG> list = new List<TVBtnG>();
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (UIManager.GetInstance ().AddTvBtnG (testbtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (settingbtn));
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (null);
		list.Add (UIManager.GetInstance ().AddTvBtnG (arenabtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (giftbtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (shopbtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (dicbtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (equipbtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (trainbtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (pubbtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (herobtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (teambtn));
		list.Add (UIManager.GetInstance ().AddTvBtnG (battlebtn));
		control.refreshButtonsTable(list,list.Count,list.Count/3,3,8,2);

		accountui = new AccountUI();
		accountui.Init (gcom.GetChild ("account").asCom);
		UIManager.GetInstance().accountlist.Add(accountui);
		accountui.Refresh();

		mono = c.displayObject.gameObject.AddComponent<MonoComponent> ();
		mono.OnUpdate = Update;

		SetUnlockProcess();
		RefreshRedPoint();
		// Each time a sub-panel returns to this one, red points are refreshed first, then any
		// guide that has come due is started.
		control.onPanelBack = this.RefreshRedPoint;
		control.onPanelBack += () => GameManager.GetInstance().CheckGuide();//回到主界面时开始到期的引导

		// The gift code button is hidden on the internal network unless local gifts are enabled.
		if (GSDKpay.IsInternalNetwork && !GameManager.isLocalGift()) {
			gcom.GetChild ("GiftcodeBtn").visible = false;
		}
	}
	//这个函数用于更新红点 在所有关闭界面时触发
	public void RefreshRedPoint(){
		// Also forces the menu visible again, since this runs whenever a covering panel closes.
		gcom.visible = true;
		PubPanel.GetInstance().RefreshRedPoint();
		ChooseLevelPanel.GetInstance().RefreshRedPoint();
		HeroPanel.GetInstance().RefreshRedPoint();
		accountui.Refresh();

		// Clears any speech bubbles left on the team figures.
		for (int i = 0; i < herolist.Count; i++) {
			herolist [i].ClearTalk ();
		}
		// The team red point needs both the saved flag at 1 and CheckCanUpHero returning true.
		if((GameManager.GetInstance().savedata.account.teamRedPoint == 1) && GameManager.GetInstance().CheckCanUpHero()){
			teambtn.asCom.GetController("redpoint").selectedIndex = 1;
		} else {
			teambtn.asCom.GetController("redpoint").selectedIndex = 0;
		}

		if (saveRedPoint) {
			saveRedPoint = false;
			NoticePanel.GetInstance().Refresh ("云存档功能已开启！", false, () => {
				control.ChangeChooseBtn(settingbtn.displayObject.gameObject.GetComponent<TVBtnG>());
			}, false,false);
			RefreshSave ();
		}
	}

	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, the settings button unlocks when the account is
	/// bound (saveaccount not "0" and saveid not 0) or when the pay action is non-zero. The button
	/// is hidden entirely on the internal network platform or one named channel.
	/// </summary>
	private void RefreshSave(){
		if(GSDK.Instance.IsInternalNetworkPlatform() || GSDK.Instance.GSDKChannelName == "cyberTV"){
			settingbtn.visible = false;
		}else if (GameManager.GetInstance().savedata.account.saveaccount != "0"
			&& GameManager.GetInstance().savedata.account.saveid != 0||int.Parse(GameManager.GetInstance().savedata.GetAction("pay")) != 0){
			settingbtn.asCom.GetController ("lock").selectedIndex = 0;
		} else {
			settingbtn.asCom.GetController ("lock").selectedIndex = 1;
		}
	}

	private void checkSecondDay(){
		GameManager.GetInstance().savedata.Login();
	}
	/// <summary>
	/// A small state machine: while counting down it only decrements. Once the value drops into
	/// (-10, 0) it jumps to -20 so the coroutine starts exactly once. It stays at -20 until
	/// ShowAnnounce sets it back to 60. Example: 3.0 minus about 180 frames of 0.0167 s reaches
	/// -0.006, so the scroll starts.
	/// </summary>
	private void CheckAnnounce(){
		if (GameManager.GetInstance ().AnnounceList.Count > 0) {
			if (checkAnnounceTime >= 0 && UIControlG.NowShowControlUITV == control) {
				checkAnnounceTime -= UnityEngine.Time.deltaTime;

			} else if (checkAnnounceTime < 0 && checkAnnounceTime > -10) {
				checkAnnounceTime = -20;
				mono.StartCoroutine (ShowAnnounce ());
			}
		}
	}

	/// <summary>
	/// First call picks a random index. Later calls step forward and wrap; with 3 announcements and
	/// a random start of 2, the next index is 0.
	/// </summary>
	void SetAnnounceIndex() //设置公告index
	{
		if (announceIndex == -1) {
			announceIndex = UnityEngine.Random.Range (0, GameManager.GetInstance ().AnnounceList.Count);
		} else {
			announceIndex++;
			if (announceIndex >= GameManager.GetInstance ().AnnounceList.Count) {
				announceIndex = 0;
			}
		}
	}

	IEnumerator ShowAnnounce(){ //设置公告
		SetAnnounceIndex();
		announceText.text = GameManager.GetInstance ().AnnounceList [announceIndex];

		// Waits until the menu is visible so the scroll is not played behind another panel.
		do {
			yield return new WaitForEndOfFrame ();
		} while( gcom.visible == false);
		SetControllerState ("announce", 1);
		// Holds the text still for 3 seconds before scrolling.
		yield return new WaitForSeconds (3);
		announceText.position = new Vector3 (0, 6);
		// Moves left at 30 units per second until fully off the left edge. A 300-wide text
		// starting at x = 0 needs about 10 seconds to reach -300.
		while(announceText.position.x > -announceText.width){
			announceText.position = new Vector3 (announceText.position.x - 30 * UnityEngine.Time.deltaTime,
				announceText.position.y);
			yield return new WaitForFixedUpdate ();
		}
		SetControllerState ("announce", 0);
		// Restarts the 60-second countdown, which CheckAnnounce then runs down before the next
		// announcement.
		checkAnnounceTime = checkAnnounceTimeConst;
	}

	void doSaveUpdate(){
		// GetAction("pay") must return an integer string or int.Parse throws. No auto-save without
		// payment and a bound save account.
		if (int.Parse(GameManager.GetInstance().savedata.GetAction("pay")) == 0
			|| GameManager.GetInstance().savedata.account.saveaccount == "0"
			|| GameManager.GetInstance().savedata.account.saveid == 0) {
			return;
		}
		// Saves once 20 or more minutes have passed since the account's autoSaveTime.
		if((DateTime.Now-GameManager.GetInstance().savedata.account.autoSaveTime).TotalMinutes>=saveSpace){
			SaveGame ();
		}
	}

	public void SaveGame(){
		// Repeats the doSaveUpdate guard so direct callers cannot upload without payment and a
		// bound account.
		if (int.Parse(GameManager.GetInstance().savedata.GetAction("pay")) == 0
			|| GameManager.GetInstance().savedata.account.saveaccount == "0"
			|| GameManager.GetInstance().savedata.account.saveid == 0) {
			return;
		}
		ServerSaveData.GetInstance().UpdateSaveData((result)=>{
			// A result of exactly "Error" is skipped. Anything else is parsed as JSON, and status
			// 0 counts as success.
			if(!result.Equals("Error")){
				Debug.Log("存档时间："+DateTime.Now.ToString());
				JsonData jd = JsonMapper.ToObject(result);
				int status = (int)jd["status"];
				if(status == 0){
					Debug.Log("存档成功！");
				} else {
					Debug.LogError("存档失败！错误码："+status);
				}
			}
		});
	}

	/// <summary>
	/// Called every frame through the MonoComponent set up in Init.
	/// </summary>
	void Update () {
		checksecondtime -= UnityEngine.Time.deltaTime;
		if (checksecondtime < 0) {
			//重新设置时间
			checksecondtime = 60f;

			// Every 60 seconds the saved data's Login runs and the auto-save interval is checked.
			checkSecondDay();
			doSaveUpdate ();

		}
		timer -= UnityEngine.Time.deltaTime;
		if (timer < 0) {
			timer = 3.0f;
			TrainPanel.GetInstance().RefreshRedPoint ();
		}
		CheckAnnounce ();
	}
	/// <summary>
	/// Maps guide[0] to a page of controller c1: 0–2 go to page 0, 3 to 1, 4–5 to 2, 6 to 3, 7 to 4
	/// and 8 to 5. Any other value gives 6, or 7 or 8 when guide[2] is 1 or 2. Example: guide[0] =
	/// 9 and guide[2] = 2 select page 8.
	/// </summary>
	public void SetUnlockProcess(){//设置不同的解锁进度
		RefreshSave();
		switch (GameManager.GetInstance ().savedata.account.guide [0]) {
		case 0:
		case 1:
		case 2:
			SetControllerState("c1",0);
			break;
		case 3:
			SetControllerState("c1",1);
			break;
		case 4:
		case 5:
			SetControllerState("c1",2);
			break;
		case 6:
			SetControllerState("c1",3);
			break;
		case 7:
			SetControllerState("c1",4);
			break;
		case 8:
			SetControllerState("c1",5);
			break;
		default:
			SetControllerState("c1",6);
			if(GameManager.GetInstance().savedata.account.guide[2] == 1){
				SetControllerState("c1",7);
			}else if(GameManager.GetInstance().savedata.account.guide[2] == 2){
				SetControllerState("c1",8);
			}
			break;
		}
	}
	/// <summary>
	/// One named channel gets Quit() and every other channel gets Quit(true). Only the fourth
	/// argument passed to NoticePanel.Refresh differs.
	/// </summary>
	private void QuitChooseYes(){
		if (GSDK.Instance.GSDKChannelName == "domyTV") {
			Quit ();
		} else {
			Quit (true);
		}
	}
	//返回按钮
	public void Quit(bool chooseYes = false){
		// When the platform supplies its own exit flow, it decides; a false answer leaves the game
		// running.
		if (GSDK.Instance.hasPlatformExitGame ()) {
			GSDK.Instance.platformExitGame ((exit)=>{
				if(exit){
					GSDK.Instance.OnAppExiting();//直接退出游戏,清除本地缓存之类
				}
				//不退出就不退出 什么都不做
			});
		} else{
			if (chooseYes) {
				NoticePanel.GetInstance ().Refresh ("是否退出游戏？", true,() => {QuitYes();},false,false);
			} else {
				NoticePanel.GetInstance ().Refresh ("是否退出游戏？", true,() => {QuitYes();},true,false);
			}
		}
	}

	private void QuitYes(){
		Application.Quit();
	}
	private void BattleBtn(){
		// Refuses to open the level chooser while the team has no member.
		if (GameManager.GetInstance().TeamIsEmpty()) {
			NoticePanel.GetInstance().Refresh("至少上阵1个战娘才能\n参加战斗！",false,null,false,false);
		} else {
			ChooseLevelPanel.GetInstance().RefreshWithLevelID(GameManager.GetInstance().savedata.NewLevelID, false);
		}
	}
	private void TeamBtn(){
		TeamPanel.GetInstance().Show(true);
	}
	private void PubBtn(){
		PubPanel.GetInstance().Show(true);
	}
	private void DicBtn(){
		DicPanel.GetInstance().Refresh();
	}
	private void EquipBtn() {
		EquipPanel.GetInstance ().Show (true);

	}
	private void ShopBtn() {
		ShopPanel.GetInstance().Show(true);
	}
	private void TrainBtn() {
		TrainPanel.GetInstance().Show(true);
	}
	private void GiftBtn() {
		GiftPanel.GetInstance().Show(true);
	}
	private void ArenaBtn(){
		ArenaPanel.GetInstance ().Show (true);
	}
	private void HeroBtn() {
		HeroPanel.GetInstance().open(0);
	}
	private void SettingBtn() {
		// Uses the same unlock condition as RefreshSave. When locked, the notice's callback opens
		// the shop.
		if(GameManager.GetInstance().savedata.account.saveaccount != "0"
			&& GameManager.GetInstance().savedata.account.saveid != 0||int.Parse(GameManager.GetInstance().savedata.GetAction("pay")) != 0){
			SettingPanel.GetInstance().Show(true);
			settingbtn.asCom.GetController ("redpoint").selectedIndex = 0;
		} else {
			NoticePanel.GetInstance().Refresh("充值任意金额开启云存档功能!",false,()=>{ShopBtn();},false,false);
		}
	}
	private void TestBtn() {
		TestPanel.GetInstance().Show(true);
	}
	/// <summary>
	/// Picks one random monster for the board. Map scenes below 5 restrict the pool to fixed
	/// monster IDs: scene 2 uses 9–16; scenes 1, 3 and 4 use 1–8; any other value below 5 uses only
	/// ID 1. Later scenes use the full monster list, and an empty list makes the lookup throw.
	/// </summary>
	public void RefreshBoard(){
		List<MonsterInfo> listb = new List<MonsterInfo> ();
		if (GameManager.GetInstance().savedata.NewMapSceneID < 5) {
			int begin;
			int end;
			switch (GameManager.GetInstance().savedata.NewMapSceneID) {
			case 1:
				begin = 1;
				end = 8;
				break;
			case 2:
				begin = 9;
				end = 16;
				break;
			case 3:
				begin = 1;
				end = 8;
				break;
			case 4:
				begin = 1;
				end = 8;
				break;
			default:
				begin = 1;
				end = 1;
				break;
			}
			for (int i = begin; i <= end; i++) {
				MonsterInfo a = GameManager.GetInstance ().localdata.GetMonsterInfo (i);
				listb.Add (a);
			}
		} else {
			listb = GameManager.GetInstance().localdata.monsterlist;
		}
		// Random.Range with ints excludes the upper bound, so the index stays within 0 to Count -
		// 1.
		MonsterInfo info = listb [UnityEngine.Random.Range (0, listb.Count)];
		gcom.text = info.name;
		gcom.icon = "ui://Lib/" + info.icon;
		gcom.GetChild ("des").asTextField.text = info.note;
	}
	/// <summary>
	/// The leader is created once and only refreshed afterwards. herocom collects every child in
	/// the TeamList group as the pool of free slots for team figures.
	/// </summary>
	public void RefreshHero(){
		if (leader == null || leader.transform == null) {
			leader = InitSkeletonObj ("leader", gcom.GetChild ("leader").asCom,true);
		} else {
			leader.Refresh ();
		}
		List<GComponent> herocom = new List<GComponent> ();
		GGroup group = gcom.GetChild ("TeamList").asGroup;
		for (int i = 0; i < gcom.numChildren; i++) {
			GObject child = gcom.GetChildAt (i);
			if (child.group == group) {
				herocom.Add (child.asCom);
			}
		}
		List<int> herolistid = new List<int> ();
		// Walks backwards so RemoveAt does not skip entries. Figures no longer on the team are
		// hidden and dropped, and kept figures take their slot out of the free pool.
		for (int i = herolist.Count - 1; i >= 0; i--) {
			if (GameManager.GetInstance ().savedata.IsOnBattle (herolist [i].heroid) == 0) {
				herolistid.Remove (herolist [i].heroid);
				herolist [i].Show (false);
				herolist [i] = null;
				herolist.RemoveAt (i);
			} else {
				herolistid.Add (herolist [i].heroid);
				herocom.Remove (herolist [i].gcom);
				herolist [i].Refresh ();
			}
		}
		// Each positive team ID not already shown gets a random free slot. The loop stops when
		// slots run out, and unused slots are hidden afterwards.
		for (int i = 0; i < GameManager.GetInstance ().savedata.account.teamlist.Count; i++) {
			if (GameManager.GetInstance ().savedata.account.teamlist [i] > 0
				&& !herolistid.Contains (GameManager.GetInstance ().savedata.account.teamlist [i])) {
				if(herocom.Count<=0){break;}
				int index = UnityEngine.Random.Range (0, herocom.Count);
				mainHero temp = InitSkeletonObj ("hero0" +GameManager.GetInstance ().savedata.account.teamlist [i], herocom [index], false);
				herocom.RemoveAt (index);
				temp.heroid = GameManager.GetInstance ().savedata.account.teamlist [i];
				temp.Refresh ();
				herolist.Add (temp);
			}
		}
		for (int i = 0; i < herocom.Count; i++) {
			herocom [i].visible = false;
		}

		// Reapplies the last hide state so new figures inherit it.
		HideHero (hiding);
	}
	bool hiding = false;
	/// <summary>
	/// leader must already exist, so RefreshHero has to run before this.
	/// </summary>
	public void HideHero(bool b){
		hiding = b;
		leader.noTalk = b;
		for (int i = 0; i < herolist.Count; i++) {
			herolist [i].noTalk = b;
		}
	}
	mainHero InitSkeletonObj(string n,GComponent gcom,bool isleader){
		mainHero mh = new mainHero();
		mh.Init (gcom);
		GGraph component = gcom.GetChild ("icon").asGraph;
		// Loads the "hylm/" prefab named n and reuses its "skeleton" child. The "hp" child is
		// moved under the skeleton so it follows the flip below.
		GameObject temp = UnityEngine.Object.Instantiate (Resources.Load ("hylm/" + n)) as GameObject;
		SkeletonAnimation animation = temp.transform.FindChild ("skeleton").GetComponent<SkeletonAnimation>();
		temp.transform.FindChild ("hp").parent = animation.transform;
		// Scale 100, with x flipped to -100 half the time for variety; the leader always faces +1.
		animation.transform.localScale = new Vector3(100 * (UnityEngine.Random.Range(0, 100) < 50 || isleader? 1: -1),100,100);
		// Uses a copy of the material with a different shader, set as customMat, so the shared
		// material is left unchanged.
		Material material = new Material (animation.meshRenderer.material);
		material.shader = Shader.Find ("Spine/SkeletonGhostG");
		
		animation.customMat = material;
		Spine.Unity.SkeletonRenderer skeletonRenderer = animation;

		// The skeleton is shown inside the FairyGUI "icon" graph through a GoWrapper with stencil
		// support. The prefab root left over is destroyed.
		GoWrapper wrapper = new GoWrapper (skeletonRenderer.gameObject);
		wrapper.supportStencil = true;
		component.asGraph.SetNativeObject (wrapper);
		GameObject.Destroy (temp);
		component.visible = true;
		mh.skeleton = animation;
		mh.leader = isleader;
		return mh;
	}
	public override void Show(bool b){
		// Rebuilds the component on first show or after a previous hide disposed it.
		if (gcom == null || transform == null) {
			UIPackage.AddPackage ("ui/main");
			GComponent m_gcom = UIPackage.CreateObject("main", "MainMenu").asCom;
			GRoot.inst.AddChild(m_gcom);
			Init(m_gcom);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
			SetUnlockProcess();
		}
		base.Show(b);
		if (b) {
			RefreshRedPoint();

			UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
			RefreshBoard();
			RefreshHero();
			AudioManager.GetInstance().ChangeBGM("08_pub_bgm_loop");
			// Reopens the screen the player came back from. After a lost level, the level chooser
			// only reopens when CheckSend(false) returns false.
			switch(backtype){
			case BackMainType.ROOT:
				break;
			case BackMainType.LEVELWIN:
			case BackMainType.LEVELLOSE:
				if(backtype == BackMainType.LEVELLOSE){
					if(!GameManager.GetInstance().CheckSend(false)){//失败反而有气但之前主动关了 这时又点返回了？
						ChooseLevelPanel.GetInstance().RefreshWithLevelID(BattleManager.GetInstance().currentlevel.id,true);
					}
				}else{
					ChooseLevelPanel.GetInstance().RefreshWithLevelID(BattleManager.GetInstance().currentlevel.id,true);
				}
				break;
			case BackMainType.AIWIN:
				control.ChangeChooseBtn(gcom.GetChild("ArenaBtn").displayObject.gameObject.GetComponent<TVBtnG>());
				ArenaPanel.GetInstance ().Show (true);
				break;
			case BackMainType.AILOSE:
				control.ChangeChooseBtn(gcom.GetChild("ArenaBtn").displayObject.gameObject.GetComponent<TVBtnG>());
				ArenaPanel.GetInstance ().Show (true);
				GameManager.GetInstance().CheckSend(false);
				break;
			case BackMainType.TRAIN:
				control.ChangeChooseBtn(trainbtn.displayObject.gameObject.GetComponent<TVBtnG>());
				TrainBtn();
				break;
			case BackMainType.Hero:
				control.ChangeChooseBtn(pubbtn.displayObject.gameObject.GetComponent<TVBtnG>());
				PubBtn();
				PubPanel.GetInstance().control.ChangeChooseBtn(2);
				break;
			case BackMainType.Equip:
				control.ChangeChooseBtn(pubbtn.displayObject.gameObject.GetComponent<TVBtnG>());
				PubBtn();
				PubPanel.GetInstance().control.ChangeChooseBtn(4);
				break;
			case BackMainType.EquipNotIn:
				control.ChangeChooseBtn(equipbtn.displayObject.gameObject.GetComponent<TVBtnG>());
				break;
			case BackMainType.GUIDE:
				Debug.Log("GUIDE");
				break;
			}
			GameManager.GetInstance ().CheckGuide ();

		} else {
			UIPackage.RemovePackage("ui/main");
			// Stopping coroutines can interrupt a scroll while the timer sits at -20. The reset
			// below re-arms the announcement countdown for the next show.
			mono.StopAllCoroutines();
			checkAnnounceTime = checkAnnounceTimeConst;
			Dispose();
		}
	}
}
