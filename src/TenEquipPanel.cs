/*
 * Singleton panel that reveals up to ten rewards behind a Spine box animation. On first use, Show
 * creates the component from the rewardget package and runs Init. Refresh stores the rewards,
 * builds RewardProcess entries if none are given, fills the slots and starts the box's "open"
 * animation. The Spine "open" event plays the openAct transition. When that transition completes,
 * ShowAllRewardManager runs the processes and calls showover, which sets isshowover and reveals
 * the close button. Close is ignored before then; hiding the panel removes the package and
 * disposes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using ProtoBuf;
using DG.Tweening;

/*
 * 十坂炉
 */

public class TenEquipPanel : GPanelBase
{
	
	ControlUITVG control;
	SkeletonAnimation boxSkeleton;
	FairyGUI.GObject iconGraph;
	List<RewardProcess> rewardprocesslist;

	MonoComponent mono;

	/// <summary>
	/// Stops a repeated "open" event from replaying the transition during one showing; Show(true)
	/// resets it.
	/// </summary>
	bool aniStart;
	/// <summary>
	/// Becomes false in Refresh and true only in showover, the ShowAllRewardManager over callback.
	/// </summary>
	public bool isshowover = false;

	List<Reward> rewarddata = new List<Reward>();

	List<RewardItem> rewardItemlist = new List<RewardItem> ();
	// 静态实例变量
	private static TenEquipPanel _instance;

	public TenEquipPanel()
	{
	}

	//获取单例
	public static TenEquipPanel GetInstance()
	{
		if (_instance == null) {
			_instance = new TenEquipPanel();
		}
		return _instance;
	}

	public override void Init (FairyGUI.GComponent c)
	{
		base.Init (c);
		// 注册UI返回键按钮
		control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

		FairyGUI.GObject closebtn = c.GetChild ("CloseBtn");
		closebtn.onClick.Add (this.Close);
		control.backBtn = UIManager.GetInstance ().AddTvBtnG (closebtn);
		// Stays hidden until showover, which matches the guard in Close.
		closebtn.visible = false;//在打开动作完成之后执行打开

		rewardItemlist.Clear ();

		// Sets up ten slots named item1 to item10, each hidden until ShowReward fills it.
		for (int i = 0; i < 10; i++) {
			FairyGUI.GObject item = c.GetChild ("item"+(i+1));
			RewardItem reward = new RewardItem ();
			reward.Init (item.asCom);
			rewardItemlist.Add (reward);
			reward.gcom.visible = false;
		}

		//设置返回键按钮
		List<TVBtnG> allbtns = new List<TVBtnG> ();
		allbtns.Add (control.backBtn);
		control.refreshButtonsTable(allbtns, allbtns.Count,1,1,0,0);

		iconGraph = gcom.GetChild ("icon");
		// The box animation is loaded from Resources, scaled by 60 and placed in the "icon" graph.
		// Its events drive the reveal through HandleEvent.
		GameObject obj = GameObject.Instantiate (Resources.Load ("hylm/box")) as GameObject;
		boxSkeleton = obj.GetComponent<SkeletonAnimation>();
		boxSkeleton.transform.localScale = new Vector3 (60f, 60f, 60f);
		boxSkeleton.initialSkinName = "3";
		boxSkeleton.Reset();
		boxSkeleton.state.SetAnimation(0, "idle1", true);
		GoWrapper goWrapper = new GoWrapper(boxSkeleton.gameObject);
		iconGraph.asGraph.SetNativeObject(goWrapper);
		boxSkeleton.state.Event += HandleEvent;

		mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
	}



	public override void Close ()
	{
		if (!isshowover)
			return;
		
		base.Close ();
	}

	void HandleEvent (Spine.AnimationState state, int trackIndex, Spine.Event e) 
	{
		switch(e.Data.name)
		{
		case "open":
			if (gcom != null && !aniStart) {
				AudioManager.GetInstance ().PlaySound ("play_magic_cast4");
				aniStart = true;
				gcom.GetTransition ("openAct").Play (Complete);
				//延迟开始逐个显示
				mono.StartCoroutine (ShowBg ());
			}
			break;
		case "over":
			// On "over", the box object is destroyed and the graph is hidden.
			UnityEngine.Object.Destroy (boxSkeleton.gameObject);
			iconGraph.visible = false;
			break;
		}
	}

	void showover(){
		isshowover = true;
		control.backBtn.gobj.visible = true;
	}

	IEnumerator ShowBg(){
		// c2 switches 0.6 seconds after the open event, while openAct is still playing.
		yield return new WaitForSeconds (0.6f);
		SetControllerState ("c2", 1);
	}

	public void Refresh(List<Reward> rewardlist,List<RewardProcess> prolist = null){
		isshowover = false;
		rewarddata = rewardlist;

		if (prolist == null) {
			// Without a supplied list, the rewards are converted through ToGetReward with the flag
			// true.
			prolist = GameManager.GetInstance ().ToGetReward (rewardlist, true);
		}
		rewardprocesslist = prolist;

		Show (true);
		//显示已经获得的奖励
		ShowReward();

		// Skips restarting the open animation when track 0 is already playing it.
		if (boxSkeleton.state.GetCurrent(0).animation.name != "open") {
			AudioManager.GetInstance ().PlaySound ("play_magic_cast16");
			boxSkeleton.state.SetAnimation (0, "open", false);
		}
	}

	void ShowOne(RewardProcess pro,int index){
		ShowAllRewardManager.GetInstance ().doNextShow ();
	}

	void ShowReward(){
		for (int i = 0; i < rewarddata.Count; i++) {
			// Rewards beyond the tenth have no slot and are not shown; equipment slots
			// additionally get c4 state 1.
			if (i < rewardItemlist.Count) {
				rewardItemlist [i].gcom.visible = true;
				rewardItemlist [i].Refresh (rewarddata [i],1,true);
				if (rewarddata [i].type == RewardType.Equip) {
					rewardItemlist [i].SetControllerState ("c4",1);
				}
			}
		}
	}

	void Complete(){
		ShowAllRewardManager.GetInstance ().SetOverCallBack (showover);
		ShowAllRewardManager.GetInstance ().BeginShow (rewardprocesslist, false,null,true);
		// needRemovePackage is set false after BeginShow.
		ShowAllRewardManager.GetInstance ().needRemovePackage = false;

		SetControllerState ("c1", 1);
	}

	public override void Show (bool b)
	{
		// The panel is built lazily whenever it has no component or transform.
		if(gcom == null ||transform == null)
		{

			FairyGUI.UIPackage.AddPackage ("ui/rewardget");
			FairyGUI.GComponent gcom = FairyGUI.UIPackage.CreateObject ("rewardget", "TenEquipPanel").asCom;
			FairyGUI.GRoot.inst.AddChild (gcom);

			this.Init (gcom);
			//背包格子多会卡 静态化UI显示
			gcom.fairyBatching = true;
			gcom.MakeFullScreen ();
		}

		base.Show (b);
		if (b) {
			aniStart = false;
			UIControlG.GetInstance ().addUI (this.transform.gameObject);
		} else {
			// Hiding unregisters the panel, removes the package if it is loaded and disposes it;
			// the next Show(true) rebuilds it through the branch above.
			UIControlG.GetInstance ().closeUI (this.transform.gameObject);
			if (FairyGUI.UIPackage.GetByName ("rewardget") != null) {
				FairyGUI.UIPackage.RemovePackage ("ui/rewardget");
			}
			Dispose ();
		}
	}
}
