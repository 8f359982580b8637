/*
 * Runs the training tutorial overlay: c1 pages map to children, ContinueBtn clicks advance c1, and
 * OnChanged runs the previous page's queued action before setting up the new page by its name. Its
 * pages place ContinueBtn over MainMenu's train button, TrainPanel's first slot, the first hero
 * button and TrainDetailPanel's quick button. Show(false) bumps the first guide counter and
 * disposes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;


/// <summary>
/// 指引对话
/// </summary>
public class Guide04 : GPanelBase
{
	private Typer typer;
	/// <summary>
	/// After OnChanged sets up page n this is n + 1; ContinueButton ends the guide once it reaches
	/// controls.Count.
	/// </summary>
	private int guideIndex;
	private MonoComponent mono;
	private static Guide04 _instance;

	#region 主要
	public static Guide04 GetInstance()
	{
		if (_instance == null)
		{
			_instance = new Guide04();
		}
		return _instance;
	}

	List<ControlUITVG> controls = new List<ControlUITVG>();
	public override void Init(GComponent c)
	{
		base.Init(c);
		for (int i = 0; i < GetControllerPageCount("c1"); ++i)
		{
			controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());
			GObject backobj = c.GetChildAt(i).asCom.GetChild("ContinueBtn");
			c.GetChildAt(i).asCom.MakeFullScreen();
			backobj.onClick.Add(ContinueButton);
			List<TVBtnG> list = new List<TVBtnG>();
			list.Add(UIManager.GetInstance().AddTvBtnG(backobj));
			controls[i].refreshButtonsTable(list, 1, 1, 1, 0, 0);
		}

		typer = gcom.displayObject.gameObject.AddComponent<Typer>();

		mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
		mono.OnUpdate = Update;
	}

	/// <summary>
	/// Polled every frame through mono with no pause flag; Escape or Keypad3 quits unless a
	/// NoticePanel is visible.
	/// </summary>
	void Update()
	{
		if (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape) || ControlUITVG.GetKeyDownForChannel(KeyCode.Keypad3))
		{
			if (NoticePanel.GetInstance().gcom == null || !NoticePanel.GetInstance().gcom.visible)
			{
				MainMenu.GetInstance().Quit(false);
			}
		}
	}

	public bool guideOver = true;
	void ContinueButton()
	{
		// Acts only once typing is done; otherwise it closes the current page's control and
		// switches c1 to guideIndex, which reaches OnChanged through the handler Show adds.
		if (typer.finish)
		{
			if (guideIndex >= controls.Count)
			{
				Show(false);
				GuideOver();
			}
			else
			{
				if (guideIndex >= 1)
				{
					UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
				}
				SetControllerState("c1", guideIndex);
			}
		}
	}

	Action action;

	void OnChanged()
	{
		if (action != null)
		{
			action();
			action = null;
		}
		if (!gcom.visible)
		{
			return;
		}

		// Skips re-adding when this page's control is already showing, as when GoOnGuide re-enters
		// for the same page.
		if (controls[guideIndex] != UIControlG.NowShowControlUITV)
		{
			UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);
		}

		if (GetControllerNowName("c1").StartsWith("说"))
		{
			action = null;
			typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom, true);
			typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text, null);

			GameObject obj = GameObject.Instantiate(Resources.Load("hylm/" + gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text)) as GameObject;
			SkeletonAnimation s = obj.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
			s.transform.localScale = new Vector3(120, 120, 120);
			if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
			{
				s.state.SetAnimation(0, "idle", true);
				gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
			}

			s.timeScale = 0;
			var goWrapper = new GoWrapper(s.gameObject);
			gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(goWrapper);
			GameObject.Destroy(obj);
		}
		else if (GetControllerNowName("c1").StartsWith("引导进入训练场"))
		{
			// Leaving this page shows TrainPanel and locks its first slot; the next page's
			// FreeTrain unlocks it.
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().trainbtn.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			action = GotoTrain;
		}
		else if (GetControllerNowName("c1").StartsWith("引导免费解锁"))
		{
			action = FreeTrain;
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = TrainPanel.GetInstance().posList[0].islock.LocalToRoot(new Vector2(0, 0), GRoot.inst);
		}
		else if (GetControllerNowName("c1").StartsWith("进入训练场"))
		{
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = TrainPanel.GetInstance().posList[0].isunlock.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			action = GoTrain;
		}
		else if (GetControllerNowName("c1").StartsWith("选择战斗娘"))
		{
			// Calls UpToLvHeroSave for the first hero's id with 1 while the page is set up, not
			// when it is left.
			GameManager.GetInstance().savedata.UpToLvHeroSave(ChooseHeroPanel.GetInstance().btnlist[0].herosave.id, 1);
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = ChooseHeroPanel.GetInstance().btnlist[0].gcom.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			action = ChooseHero;
		}
		else if (GetControllerNowName("c1").StartsWith("引导快速完成"))
		{
			action = QuickTrain;
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = TrainDetailPanel.GetInstance().quickbtn.LocalToRoot(new Vector2(0, 0), GRoot.inst);
		}

		guideIndex++;
	}

	/// <summary>
	/// Hides the overlay, pausing the guide until GoOnGuide, then runs TrainDetailPanel's quick
	/// action.
	/// </summary>
	private void QuickTrain()
	{
		gcom.visible = false;

		TrainDetailPanel.GetInstance().QuickBtnAction(true);
	}

	private void ChooseHero()
	{
		ChooseHeroPanel.GetInstance().ClickHero(ChooseHeroPanel.GetInstance().btnlist[0].herosave);
		gcom.visible = false;
	}

	/// <summary>
	/// Runs at the start of the next OnChanged, when guideIndex already names the new page, so the
	/// tvchoose and pos changes land on that page's ContinueBtn.
	/// </summary>
	private void GoTrain()
	{
		TrainPanel.GetInstance().posList[0].OnClick();
		gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetController("tvchoose").selectedIndex = 1;
		gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("pos").text= ChooseHeroPanel.GetInstance().btnlist[0].gcom.GetChild("pos").text;
	}

	private void GotoTrain()
	{

		TrainPanel.GetInstance().Show(true);
		TrainPanel.GetInstance().posList[0].Lock();
	}

	private void FreeTrain()
	{
		TrainPanel.GetInstance().posList[0].Unlock();
	}

	private void GuideOver()
	{
	}



	public void GoOnGuide()
	{
		gcom.visible = true;
		OnChanged();
	}

	public override void Show(bool b)
	{
		if (gcom == null || transform == null)
		{
			UIPackage.AddPackage("ui/guide");
			UIPackage.AddPackage("ui/choosehero");
			UIPackage.AddPackage("ui/train");
			GComponent go = FairyGUI.UIPackage.CreateObject("guide", "guide04").asCom;
			GRoot.inst.AddChild(go);
			go.sortingOrder = 450;
			Init(go);
			gcom.fairyBatching= true;
		}
		base.Show(b);
		if (b)
		{
			guideOver = false;
			MainMenu.GetInstance().HideHero(true);
			guideIndex = 0;
			OnChanged();
			UIControlG.GetInstance().addUI(controls[0].gameObject);
			GetController("c1").onChanged.Add(OnChanged);
		}
		else
		{
			// Only this close path restores MainMenu's hero; Show(true) hides it.
			MainMenu.GetInstance().HideHero(false);
			guideOver = true;
			UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
			UIPackage.RemovePackage("ui/guide");

			GameManager.GetInstance().savedata.account.guide[0] ++;
			GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);

			Dispose();
		}
	}
	#endregion
}
