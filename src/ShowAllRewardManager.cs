/*
 * Plays a reward sequence as a chain of panels: a reward list becomes step-by-step RewardProcess
 * entries, an optional chest-opening Spine animation runs first, and doNextShow then opens one
 * child panel per step. Each child panel gets a close callback that either calls doNextShow again
 * or, once every step is used, hides this panel and runs one queued callback. A BeginShow call
 * that arrives while the panel is visible is queued in OverCallBack and retried when the current
 * sequence ends. Each BeginShow resets the list and the showIndex and getIndex counters that the
 * steps share.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/*
 * 本类用于结算奖励然后展示奖励 统一管理
 * 根据奖励列表和服务器回馈来解析出分步奖励的内容逐个展示
 *
 */

public class ShowAllRewardManager : GPanelBase
{
	List<Reward> rewardlist;
	List<RewardProcess> rewardprocesslist;

	public bool isOnShow;

	int showIndex;
	int getIndex;
	Action<RewardProcess,int> GetAction;

	/// <summary>
	/// When true, Get and GetNew steps open a panel only for Equip or Hero rewards; other reward
	/// types are skipped without showing anything.
	/// </summary>
	bool OnlyShowGetFull;

	SkeletonAnimation boxSkeleton;
	FairyGUI.GObject iconGraph;

	public bool needRemovePackage=true;

	//奖励序列已结束且没有界面要求保留时，子界面关闭才可卸载 rewardget 包
	public bool CanRemovePackage {
		get { return !isOnShow && needRemovePackage; }
	}


	Queue<Action> OverCallBack = new Queue<Action>();



	private static ShowAllRewardManager _instance;



	public ShowAllRewardManager()
	{
	}

	public static ShowAllRewardManager GetInstance()
	{
		if (_instance == null) {
			_instance = new ShowAllRewardManager();
		}
		return _instance;
	}

	public override void Init (FairyGUI.GComponent c)
	{
		base.Init (c);
		// Reset on every Init, so a request to keep the package lasts only until the panel is
		// rebuilt.
		needRemovePackage = true;
		// 注册UI返回键按钮
		ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

		iconGraph = gcom.GetChild ("icon");
		// The chest is a Spine object loaded from Resources, scaled up 60 times and hosted in the
		// icon graph through a GoWrapper; its events start the sequence.
		GameObject obj = GameObject.Instantiate (Resources.Load ("hylm/box")) as GameObject;
		boxSkeleton = obj.GetComponent<SkeletonAnimation>();
		boxSkeleton.transform.localScale = new Vector3 (60f, 60f, 60f);
		boxSkeleton.initialSkinName = "1";
		boxSkeleton.Reset();
		boxSkeleton.state.SetAnimation(0, "idle1", true);
		GoWrapper goWrapper = new GoWrapper(boxSkeleton.gameObject);
		iconGraph.asGraph.SetNativeObject(goWrapper);
		boxSkeleton.state.Event += HandleEvent;
	}

	void HandleEvent (Spine.AnimationState state, int trackIndex, Spine.Event e) 
	{
		switch(e.Data.name)
		{
		case "open":
			AudioManager.GetInstance ().PlaySound ("play_magic_cast4");
			break;
		case "over":
			// When needShowOpen is set, the sequence starts from this event: the chest is
			// destroyed and the first step is shown.
			UnityEngine.Object.Destroy (boxSkeleton.gameObject);
			iconGraph.visible = false;
			doNextShow ();
			break;
		}
	}

	//当前正在显示时会自动排队
	public void SetOverCallBack(Action callback){
		OverCallBack.Enqueue (callback);
	}

	//展示获得的奖励 自动计算
	public void BeginShow(List<Reward> _rewardlist,bool needShowOpen=true,Action<RewardProcess,int> getaction = null,bool _OnlyShowGetFull = false){

		rewardlist = _rewardlist;

		//转换成逐步动作的列表
		rewardprocesslist = GameManager.GetInstance ().ToGetReward (rewardlist, true);
		BeginShow (rewardprocesslist, needShowOpen, getaction,_OnlyShowGetFull);
	}

	//展示获得的奖励 手动传过来
	public void BeginShow(List<RewardProcess> _prolist,bool needShowOpen=true,Action<RewardProcess,int> getaction = null,bool _OnlyShowGetFull = false){

		//当前正在显示时会自动排队
		if(gcom!=null&&gcom.visible)
		{
			this.SetOverCallBack (()=>
				{
					// The retry calls BeginShow again, so if the panel is still visible then, the
					// request goes back to the end of the queue.
					this.BeginShow(_prolist,needShowOpen,getaction,_OnlyShowGetFull);
				});
			return;
		}

		//原列表没有任何值时会导致window创建失败
		if (_prolist.Count == 0) {
			Debug.Log (" RewardProcess 长度为零 应该是调用ToGetReward没有正确传参");
			// Returns before Show, so nothing is displayed and no queued callback runs.
			return;
		}

		OnlyShowGetFull = _OnlyShowGetFull;
		Show (true);
		GetAction = getaction;
		rewardprocesslist = _prolist;
		showIndex = 0;
		getIndex = 0;
		isOnShow = true;

		if (needShowOpen) {
			// Avoids restarting the open animation and its sound when it is already on track 0.
			if (boxSkeleton.state.GetCurrent(0).animation.name != "open") {
				AudioManager.GetInstance ().PlaySound ("play_magic_cast16");
				boxSkeleton.state.SetAnimation(0, "open", false);
			}
		} else {
			if (boxSkeleton != null && boxSkeleton.gameObject != null) {
				UnityEngine.Object.Destroy (boxSkeleton.gameObject);
			}
			iconGraph.visible = false;
			doNextShow ();
		}
	}

	public bool CheckShowOver(){

		// With three steps this becomes true on the fourth doNextShow call, which hides and
		// disposes the panel.
		if (showIndex >= rewardprocesslist.Count) {
			isOnShow = false;
			Show (false);
			return true;
		}

		return false;
	}

	void CheckOverBack(){
		if (OverCallBack.Count>0) {
			// Only one callback is taken per finished sequence, leaving the rest for later
			// sequences.
			Action back=OverCallBack.Dequeue ();
			back.Invoke ();
		}
	}


	//该函数遇到弹窗界面时需要手动调用，并且该界面内再调用该函数 不然会停在该界面
	public void doNextShow(){
		if (CheckShowOver ()) {
			CheckOverBack ();
			return;
		}

		// The index advances before the step is read, so entry showIndex - 1 is the current one.
		showIndex++;

		RewardProcess pro = rewardprocesslist [showIndex - 1];

		if(pro.actiontype == RewardActionType.Get||pro.actiontype == RewardActionType.GetNew)
		{
			// getIndex counts only Get and GetNew steps from 1: for steps Get, EquipUpStep,
			// GetNew, GetAction receives 1 and then 2.
			getIndex++;
			if (GetAction != null) {
				// With a GetAction the caller owns the step and must call doNextShow itself to
				// continue.
				GetAction (pro,getIndex);
				return;
			}

			bool ShowGetOne = true;
			if (OnlyShowGetFull) {
				if (pro.rewarddata.type == RewardType.Equip || pro.rewarddata.type == RewardType.Hero) {
					ShowGetOne = true;
				} else {
					ShowGetOne = false;
				}
			}

			if (!ShowGetOne) {
				// A skipped step recurses straight into the next one, which may also end the
				// sequence.
				doNextShow ();
				return;
			}

			OneItemPanel.GetInstance ().ClearRewardQue ();
			OneItemPanel.GetInstance ().AddItem (pro.rewarddata);
			OneItemPanel.GetInstance ().CheckShowFirst (()=>{
				// Runs when the child panel is dismissed: if steps remain, the child closes and
				// the next step opens; otherwise this panel has already been hidden and one queued
				// callback runs.
				if(!this.CheckShowOver ())
				{
					OneItemPanel.GetInstance ().Close ();
					doNextShow ();
				}else{
					OneItemPanel.GetInstance ().Close ();
					CheckOverBack ();
				}
			}
			);
		}
		else if (pro.actiontype == RewardActionType.EquipPieceCompose) {
			EquipInfo equipinfo = GameManager.GetInstance ().localdata.GetEquipInfo (pro.rewarddata.id);
			PieceFullPanel.GetInstance ().ClearRewardQue ();
			PieceFullPanel.GetInstance ().AddItem (equipinfo);
			PieceFullPanel.GetInstance ().CheckShowFirst (()=>{
				if(!this.CheckShowOver ())
				{
					PieceFullPanel.GetInstance ().Close ();
					doNextShow ();
				}else{
					PieceFullPanel.GetInstance ().Close ();
					CheckOverBack ();
				}
			});
		} 
		else if (pro.actiontype == RewardActionType.EquipUpStep) {
			EquipSave equipsave = pro.equipsave;
			StageEquipPanel.GetInstance ().ClearRewardQue ();
			// Shows the step before and after the upgrade, so step 2 with UpCount 1 appears as 2
			// to 3.
			StageEquipPanel.GetInstance ().AddItem (equipsave, equipsave.step, equipsave.step + pro.UpCount);
			StageEquipPanel.GetInstance ().CheckShowFirst (()=>{
				// CheckShowOver runs before Close, so on the last step isOnShow is already false
				// when StageEquipPanel.Show(false) reads CanRemovePackage.
				if(!this.CheckShowOver ())
				{
					StageEquipPanel.GetInstance ().Close ();
					doNextShow ();
				}else{
					StageEquipPanel.GetInstance ().Close ();
					CheckOverBack ();
				}
			});
		}
		else if (pro.actiontype == RewardActionType.HeroUpStep) {
			HeroSave herosave = pro.herosave;
			StageHeroPanel.GetInstance ().Refresh ( new HeroStageUpInfo (herosave, herosave.step , herosave.step + pro.UpCount), () => {
				if (!this.CheckShowOver ()) {
					StageHeroPanel.GetInstance().Close ();
					doNextShow ();
				} else {
					StageHeroPanel.GetInstance().Close();
					CheckOverBack ();
				}
			});
		}
		else if (pro.actiontype == RewardActionType.NewHeroSkill) {
			int skllid = pro.heroskillid;
			HeroSave herosave = pro.herosave;
			Debug.Log ("show NewHeroSkill :" + skllid);
			// The hero is looked up again by id in the current save data instead of using the save
			// held by the step.
			UnlockSkillPanel.GetInstance().Refresh (GameManager.GetInstance().savedata.GetHeroSave(herosave.id),skllid,1,()=>{
				if(!this.CheckShowOver ())
				{
					UnlockSkillPanel.GetInstance ().Close ();
					doNextShow ();
				}else{
					UnlockSkillPanel.GetInstance ().Close ();
					CheckOverBack ();
				}
			});			
		}
	}


	public override void Show (bool b)
	{
		if(gcom == null ||transform == null)
		{
				
			// The rewardget package is loaded on demand, and the component is rebuilt whenever it
			// has no live gcom or transform.
			if (FairyGUI.UIPackage.GetByName ("rewardget") == null) {
				FairyGUI.UIPackage.AddPackage ("ui/rewardget");
			}
			FairyGUI.GComponent gcom = FairyGUI.UIPackage.CreateObject ("rewardget", "ShowAllRewardManager").asCom;
			FairyGUI.GRoot.inst.AddChild (gcom);

			this.Init (gcom);
			//背包格子多会卡 静态化UI显示
			gcom.fairyBatching = true;
			gcom.MakeFullScreen ();
		}

		base.Show (b);
		if (b) {
			UIControlG.GetInstance ().addUI (this.transform.gameObject);
		} else {
			UIControlG.GetInstance ().closeUI (this.transform.gameObject);
			Dispose ();
			// Closing the reward screen hands control back to any guide that is loaded and not yet
			// finished.
			if (Guide02.GetInstance ().transform != null && !Guide02.GetInstance ().guideOver) {
				Guide02.GetInstance ().GoOnGuide ();
			}
			if (GuideEquip.GetInstance ().transform != null && !GuideEquip.GetInstance ().guideOver) {
				GuideEquip.GetInstance ().GoOnGuide ();
			}
			if (GuideStage.GetInstance ().transform != null && !GuideStage.GetInstance ().guideOver) {
				GuideStage.GetInstance ().GoOnGuide ();
			}
		}
	}
}
