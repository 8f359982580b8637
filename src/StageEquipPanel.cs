/*
 * Shows equipment step-up results one at a time from a queue: callers clear the queue, add entries
 * and call CheckShowFirst with a close action. Each close, by the back button or by that action
 * calling Close, shows the next queued entry instead of closing until the queue is empty. When
 * hidden, the panel unloads the shared rewardget package only if ShowAllRewardManager allows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Carries one upgrade: the saved equipment plus its stage before and after.
/// </summary>
public struct EquipStageUpInfo{
	public EquipSave save;
	public int oldstage;
	public int nowstage;

	public EquipStageUpInfo(EquipSave i,int o,int n){
		save = i;
		oldstage = o;
		nowstage = n;
	}
}

public class StageEquipPanel : GPanelBase
{
	Action OnCloseAction;//按返回健或者界面上的按钮隐藏时执行的方法

	private static StageEquipPanel _instance;
	RewardItem rewardItem;


	Queue<EquipStageUpInfo> rewardQue = new Queue<EquipStageUpInfo>();

	MonoComponent mono;

	public StageEquipPanel()
	{
	}

	//获取单例
	public static StageEquipPanel GetInstance()
	{
		if (_instance == null) {
			_instance = new StageEquipPanel();
		}
		return _instance;
	}

	public override void Init (FairyGUI.GComponent c)
	{
		base.Init (c);
		// 注册UI返回键按钮
		ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

		FairyGUI.GObject closebtn = c.GetChild ("CloseBtn");
		closebtn.onClick.Add (onbackBtn);
		control.backBtn = UIManager.GetInstance ().AddTvBtnG (closebtn);

		rewardItem = new RewardItem ();
		rewardItem.Init (c.GetChild ("Item").asCom);

		//设置返回键按钮
		List<TVBtnG> allbtns = new List<TVBtnG> ();
		allbtns.Add (control.backBtn);
		control.refreshButtonsTable(allbtns, allbtns.Count,1,1,0,0);

		//注册控制器
		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
	}



	//TV版返回键
	public void onbackBtn()
	{
		// The stored action is responsible for closing; the callback from ShowAllRewardManager
		// calls Close itself.
		if (OnCloseAction != null) {
			OnCloseAction ();
		} else {
			Close ();
		}
	}

	public override void Close ()
	{
		// A queued entry replaces the current one on screen instead of closing, and the close
		// action is kept until the last entry is closed.
		if (CheckShow ()) {
		} else {
			this.OnCloseAction = null;
			base.Close ();
		}
	}




	//强化完一次时调用
	public void ClearRewardQue(){
		rewardQue.Clear ();
	}
	//可以排队
	public void AddItem(EquipSave equip,int oldstage,int nowstage){
		rewardQue.Enqueue (new EquipStageUpInfo(equip,oldstage,nowstage));
	}
		

	//此方法用于在升级完成之后 开始手动显示奖励并查看奖励 后面可继续添加其他动作 全部为 addItem添加的类型
	public bool CheckShowFirst(Action _OnCloseAction = null){
		this.OnCloseAction = _OnCloseAction;
		// With an empty queue nothing is shown and false is returned, but the close action is
		// still stored.
		if (rewardQue.Count > 0) {
			this.Show (true);
			EquipStageUpInfo stageUpInfo = rewardQue.Dequeue ();
			refresh (stageUpInfo);
			//Have nextAct  开启 等待下一步动作
			return true;
		}
		//No nextAct
		//关闭 通知上一界面
		return false;
	}

	public bool CheckShow(){
		if (rewardQue.Count > 0) {
			this.Show (true);
			EquipStageUpInfo stageUpInfo = rewardQue.Dequeue ();
			refresh (stageUpInfo);
			//Have nextAct  开启 等待下一步动作
			return true;
		}
		//No nextAct
		//关闭 通知上一界面
		return false;
	}


	void refresh(EquipStageUpInfo stageUpInfo){
		Debug.Log (" StageEquipPanel ~"+stageUpInfo.oldstage +" =>"+ stageUpInfo.nowstage);
		// The reward item shows the equipment id as an Equip reward with count 1.
		rewardItem.Refresh (new Reward (RewardType.Equip, stageUpInfo.save.id,1),0,true);

		EquipInfo equipinfo = stageUpInfo.save.GetInfo ();
		gcom.GetChild ("title").text = equipinfo.name;
		// The old stage's addition is shown with its description, the new one only as a plus
		// value.
		EquipAddition before = GameManager.GetInstance ().GetEquipAddition (equipinfo, stageUpInfo.oldstage);
		gcom.GetChild ("numText1").text = before.info.des+": "+before.value;
		EquipAddition now = GameManager.GetInstance ().GetEquipAddition (equipinfo,stageUpInfo.nowstage);
		gcom.GetChild ("numText2").text = "+" + now.value;
		gcom.GetChild ("stepBefore").text = GameManager.GetInstance ().GetStarUrl() + stageUpInfo.oldstage;
		gcom.GetChild ("stepAfter").text = GameManager.GetInstance ().GetStarUrl() + stageUpInfo.nowstage;

		// Quality picks the c1 page: S gives 1, A gives 2, B gives 3; any other quality leaves the
		// page as it was.
		switch (equipinfo.quality) {
		case Quality.B:
			SetControllerState ("c1", 3);
			break;
		case Quality.A:
			SetControllerState ("c1", 2);
			break;
		case Quality.S:
			SetControllerState ("c1", 1);
			break;

		}
	}
	//FairyGUI总是显示不出来 只好代码控制
	IEnumerator FlyWord(){
		// Started on every Show(true), so c3 switches one second after each display.
		yield return new WaitForSeconds (1f);
		SetControllerState ("c3", 1);
	}

	public override void Show (bool b)
	{
		if(gcom == null ||transform == null)
		{
				
			if (FairyGUI.UIPackage.GetByName ("rewardget") == null) {
				FairyGUI.UIPackage.AddPackage ("ui/rewardget");
			}
			FairyGUI.GComponent gcom = FairyGUI.UIPackage.CreateObject ("rewardget", "StageEquipPanel").asCom;
			FairyGUI.GRoot.inst.AddChild (gcom);

			this.Init (gcom);
			//背包格子多会卡 静态化UI显示
			gcom.fairyBatching = true;
			gcom.MakeFullScreen ();

			//添加打开完成后执行的方法
			this.openAct = ()=>{
				this.SetControllerState("c2",1);
			};
		}

		base.Show (b);
		if (b) {
			UIControlG.GetInstance ().addUI (this.transform.gameObject);
			mono.StartCoroutine (FlyWord());
		} else {
			UIControlG.GetInstance ().closeUI (this.transform.gameObject);
			// The package is removed only when the ShowAllRewardManager sequence is over and
			// removal is allowed, since that panel is built from the same package.
			if (FairyGUI.UIPackage.GetByName ("rewardget") != null && ShowAllRewardManager.GetInstance ().CanRemovePackage) {
				FairyGUI.UIPackage.RemovePackage ("ui/rewardget");
			}
			Dispose ();
		}
	}
}
