/*
 * Shows the rewards from a sweep: Refresh builds the panel on first use through Show, fills up to
 * ten reward slots and sets the layout controllers. The open action then runs ShowItem, which
 * plays each slot's transition and passes the process list to ShowAllRewardManager. The close
 * button appears and isshowover turns true only when that manager's callback fires. Key input is
 * turned off by Show(true) and turned back on at the end of ShowItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using System.Security.Cryptography;
using System.Linq;
using LitJson;
using Spine.Unity;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class MopUpPanel : GPanelBase {
	public bool isshowover = false;
	private MonoComponent mono;
	private static MopUpPanel _instance;
	private List<RewardItem> rewarditemlist = new List<RewardItem>();
	private List<Reward> rewardlist;
	private List<RewardProcess> prolist;
	private int showcount;
	private GObject closebtn;
	private ControlUITVG control;
	private bool IsFree = false;
	
	public MopUpPanel () {
	}
	public static MopUpPanel GetInstance() {
		if (_instance == null) {
			_instance = new MopUpPanel();
		}
		return _instance;
	}
	public override void Init (GComponent c) {
		base.Init (c);
		control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		closebtn = c.GetChild ("CloseBtn");
		closebtn.onClick.Add(Close);

		control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

		closebtn.visible = false;

		rewarditemlist.Clear();
		// Builds the ten slots item1 to item10; showcount is capped at this number.
		for (int i = 0; i < 10; i++) {
			RewardItem item = new RewardItem();
			item.Init(c.GetChild("item" + (i+1)).asCom);
			rewarditemlist.Add(item);
		}

		List<TVBtnG> list = new List<TVBtnG>();
		list.Add(control.backBtn);

		control.refreshButtonsTable(list, list.Count, 1, 1);

		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();

	}
	public override void Close() {

		base.Close();
		// IsFree comes from the last Refresh, so the free-sweep notice appears only when that call
		// passed isuserfree.
		if (IsFree) {
			NoticePanel.GetInstance().Refresh("您使用了一次免费扫荡次数" + "\n" + "剩余免费扫荡次数：" + GameManager.GetInstance().savedata.account.freemopupcount, false);
		}
	}
	public void Refresh(List<Reward> _rewardlist, List<RewardProcess> _prolist, int num, bool isuserfree = false, bool isArena = false) {
		// This must run first, because on first use Show creates gcom, closebtn and the reward
		// slots used below.
		Show (true);
		if (isArena) {
			SetControllerState("c4",1);
		}
		IsFree = isuserfree;
		isshowover = false;
		rewardlist = _rewardlist;
		prolist = _prolist;
		closebtn.visible = false;

		showcount = rewardlist.Count;
		if (showcount > rewarditemlist.Count) {
			showcount = rewarditemlist.Count;
		}
		// For example, eight rewards set c1 to 5 and c3 to 2, while three rewards set c1 to 2.
		if (showcount >= 6) {
			SetControllerState ("c1", 5);
			SetControllerState ("c3", showcount-6);
		} else {
			SetControllerState("c1",showcount-1);
		}

		// Only visible slots take rewards, in order. If slot 2 of five is hidden, slots 0, 1, 3
		// and 4 get rewards 0 to 3.
		int i = 0;
		for (int j = 0; j < showcount; j++) {
			if (rewarditemlist[j].gcom.visible) {//因为经验从第3个开始的 所以要判断可见性
				i++;
				rewarditemlist[j].Refresh(rewardlist[i-1],1,true);
			}
		}

		gcom.GetChild("title").text = "[color=#F0E0B6,#F0B63A]扫荡    次[/color]";
		gcom.GetChild("num").text = "[color=#F0E0B6,#F0B63A]" + num + "[/color]";
	}
	public void OpenAction() {
		ShowAllRewardManager.GetInstance().SetOverCallBack(delegate {
			isshowover = true;
			closebtn.visible = true;
			control.showChooseBtn();
			
		});
		ShowAllRewardManager.GetInstance().BeginShow(prolist, false);
	}

	IEnumerator ShowItem() {

		// Slots appear 0.25 seconds apart, so five items take about 1.25 seconds before
		// OpenAction.
		for (int i = 1; i <= showcount; i++) {
			gcom.GetTransition ("item" + i).Play();
			yield return  new WaitForSeconds (0.25f);
		}
		OpenAction ();
		SetControllerState ("c2", 1);
		UIControlG.CanResponseKeyControlUITV = true;
	}
	public override void Show (bool b) {

		// The panel is built only when missing, so openAct is bound once for each built panel.
		if (gcom == null || transform == null) {

			if(UIPackage.GetByName("rewardget") == null) {
				UIPackage.AddPackage("ui/rewardget");
			}
			GComponent gcom = UIPackage.CreateObject ("rewardget", "MopUpPanel").asCom;
			GRoot.inst.AddChild (gcom);
			Init (gcom);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen ();

			openAct = delegate {
				mono.StartCoroutine(ShowItem());
			};
		}

		base.Show (b);

		if (b) {
			UIControlG.CanResponseKeyControlUITV = false;
			UIControlG.GetInstance().addUI(transform.gameObject);
		} else {
			UIControlG.GetInstance().closeUI(transform.gameObject);
			// Hiding unloads the package and disposes the panel, so the next Show builds it again.
			if(UIPackage.GetByName("rewardget") != null) {
				UIPackage.RemovePackage("ui/rewardget");
			}
			Dispose();
		}
	}
}
