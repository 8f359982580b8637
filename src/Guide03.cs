/*
 * Runs a tutorial overlay whose steps are the pages of controller c1, page i being child i with
 * its own ContinueBtn. Show(true) builds the component, sets up page 0 and hooks OnChanged to c1,
 * and each accepted ContinueBtn click moves c1 to the next page. OnChanged first runs the action
 * the previous page queued, then, by the new page's name, types dialogue or places ContinueBtn
 * over a button of another panel and queues that panel's action. An action that hides the overlay
 * pauses the tour until GoOnGuide resumes it, and after the last page Show(false) saves progress
 * and disposes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FairyGUI;


/// <summary>
/// 指引对话
/// </summary>
public class Guide03 : GPanelBase
{
	/// <summary>
	/// Types each dialogue page's title; its finish flag gates ContinueButton, so clicks during
	/// typing are ignored.
	/// </summary>
	private Typer typer;
	/// <summary>
	/// After OnChanged sets up page n this holds n + 1, the page the next click moves to;
	/// Show(true) resets it to 0.
	/// </summary>
	private int guideIndex;
	/// <summary>
	/// Step queued by the page now shown, run and cleared at the start of the next OnChanged, that
	/// is, once the player clicks past this page.
	/// </summary>
	private Action action;
	/// <summary>
	/// Host component that calls Update every frame and runs the WaitContinue coroutine.
	/// </summary>
	private MonoComponent mono;
	private static Guide03 _instance;

	#region 主要
	public static Guide03 GetInstance()
	{
		if (_instance == null)
		{
			_instance = new Guide03();
		}
		return _instance;
	}

	/// <summary>
	/// One key-navigation control per c1 page, at the same index as the page and its child.
	/// </summary>
	List<ControlUITVG> controls = new List<ControlUITVG>();
	// 选择召唤前的
	public override void Init(GComponent c)
	{
		base.Init(c);
		// Assumes child i is the page for c1 index i: each page is stretched full screen, and its
		// ContinueBtn is wired to ContinueButton and made the only button of control i.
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
		gcom.GetChild("icon").asCom.MakeFullScreen();
		typer = gcom.displayObject.gameObject.AddComponent<Typer>();

		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
		mono.OnUpdate = Update;
	}

	/// <summary>
	/// The 关闭队伍 page clears this for two seconds; while it is false, ContinueButton and the quit
	/// keys do nothing.
	/// </summary>
	Boolean canContinue = true;

	void Update()
	{
		if (canContinue)
		{
			// Escape or Keypad3 quits through MainMenu unless a NoticePanel is showing.
			if (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape) || ControlUITVG.GetKeyDownForChannel(KeyCode.Keypad3))
			{
				if (NoticePanel.GetInstance().gcom == null || !NoticePanel.GetInstance().gcom.visible)
				{
					MainMenu.GetInstance().Quit(false);
				}
			}
		}
	}

	public bool guideOver = true;
	void ContinueButton()
	{

		// Example with 5 pages: after page 4 is set up guideIndex is 5, so the next finished click
		// ends the guide. Before that, a click closes the current page's control (guideIndex - 1)
		// and switches c1 to page guideIndex, which raises c1's onChanged and so reaches
		// OnChanged.
		if (typer.finish && canContinue)
		{
			if (guideIndex >= controls.Count)
			{
				Show(false);
				// Runs after Show(false) has disposed this panel, so it touches only
				// LevelDetailPanel and the key-control flag.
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

	void OnChanged()
	{
		if (action != null)
		{
			action();
			action = null;
		}
		// If the action just hid the overlay, stop without advancing guideIndex; GoOnGuide later
		// shows it and calls OnChanged again, which then sets up this same page with no action
		// pending.
		if (!gcom.visible)
		{
			return;
		}

		UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);

		// Dialogue pages retype their title and load a speaker preview from Resources at hylm/
		// plus the page's leaderID text.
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
				// Any speaker other than leader gets the looping idle track and switches the
				// page's c2 controller to 1.
				s.state.SetAnimation(0, "idle", true);
				gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
			}

			s.timeScale = 0;
			var goWrapper = new GoWrapper(s.gameObject);
			gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(goWrapper);
			// GoWrapper moves the skeleton under its own object, so destroying the prefab instance
			// here removes only its remaining parts.
			GameObject.Destroy(obj);

			if (GetControllerNowName("c1").EndsWith("对召唤进行说明"))
			{
				action = ClosePubPanel;
			}
		}
		else if (GetControllerNowName("c1").StartsWith("引导选择战娘"))
		{
			// Non-dialogue pages place ContinueBtn at the root position of a real control, so the
			// player clicks the guide's copy and the queued action performs the step on the real
			// panel.
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = ChooseHeroPanel.GetInstance().btnlist[0].gcom.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").icon = ChooseHeroPanel.GetInstance().btnlist[0].gcom.icon;

			action = ChooseHero;
		}
		else if (GetControllerNowName("c1").StartsWith("引导选择空位"))
		{
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = TeamPanel.GetInstance().btnlist[4].gcom.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			action = GotoChooseHero;
		}
		else if (GetControllerNowName("c1").StartsWith("引导选择有人阵位"))
		{
			// This page places ContinueBtn1 and a mask over the team slot and queues no action, so
			// leaving it runs nothing.
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn1").position = TeamPanel.GetInstance().btnlist[4].gcom.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			gcom.GetChildAt(guideIndex).asCom.GetChild("mask").position = TeamPanel.GetInstance().btnlist[4].gcom.LocalToRoot(new Vector2(0, 0), GRoot.inst);

			GameObject obj = GameObject.Instantiate(Resources.Load("hylm/leader")) as GameObject;
			SkeletonAnimation s = obj.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();
			s.transform.localScale = new Vector3(120, 120, 120);
			s.timeScale = 0;
			var goWrapper = new GoWrapper(s.gameObject);
			gcom.GetChildAt(guideIndex).asCom.GetChild("icon").asCom.GetChild("leader").asGraph.SetNativeObject(goWrapper);
			GameObject.Destroy(obj);
		}
		else if (GetControllerNowName("c1").StartsWith("引导进入队伍"))
		{
			gcom.GetChild("icon").asCom.GetChild("icon").asCom.icon= "ui://Lib/c1010004_icon";
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = MainMenu.GetInstance().teambtn.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			action = GotoTeamPanel;
		}
		else if (GetControllerNowName("c1").StartsWith("进入召唤"))
		{
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = MainMenu.GetInstance().pubbtn.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			action = GotoPubPanel;
		}
		else if (GetControllerNowName("c1").StartsWith("免费金币召唤"))
		{
			action = GoPub;
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = PubPanel.GetInstance().gcom.GetChild("coinBtn").LocalToRoot(new Vector2(0, 0), GRoot.inst);

		}
		else if (GetControllerNowName("c1").StartsWith("引导进入闯关"))
		{
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().battlebtn.LocalToRoot(new Vector2(0, 0), GRoot.inst);
			action = Battle;
		}
		else if (GetControllerNowName("c1").StartsWith("引导进入章节"))
		{
			GameObject obj = GameObject.Instantiate(Resources.Load("hylm/monster0" + ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].monsterId)) as GameObject;
			SkeletonAnimation s = obj.transform.FindChild("skeleton").GetComponent<SkeletonAnimation>();

			// Moving hp under the skeleton carries it into the wrapper, so it survives the Destroy
			// below.
			obj.transform.FindChild("hp").parent = s.transform;
			s.transform.localScale = new Vector3(80, 80, 80);
			s.transform.localRotation = new Quaternion(0, -180, 0, 0);
			s.state.SetAnimation(0, "idle", true);
			var goWrapper = new GoWrapper(s.gameObject);
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("icon").asGraph.SetNativeObject(goWrapper);
			GameObject.Destroy(obj);

			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").text = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].chapterinfo.name;
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("starText").asTextField.text = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].starText.text;
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].gcom.LocalToRoot(new Vector2(0, 0), GRoot.inst);

			action = Chapter;

		}
		else if (GetControllerNowName("c1").StartsWith("引导进入战斗"))
		{
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = LevelDetailPanel.GetInstance().details.GetChild("BattleBtn").LocalToRoot(new Vector2(0, 0), GRoot.inst);
		}
		else if (GetControllerNowName("c1").StartsWith("关闭队伍"))
		{
			// ExitTeam runs on the next step, which WaitContinue triggers after two seconds;
			// canContinue is false until then.
			action = ExitTeam;
			mono.StartCoroutine(WaitContinue());
			canContinue = false;
		}

		guideIndex++;
	}

	/// <summary>
	/// Restores canContinue before calling ContinueButton, which would otherwise ignore the call.
	/// </summary>
	IEnumerator WaitContinue()
	{
		yield return new WaitForSeconds(2);
		canContinue = true;
		ContinueButton();
	}

	private void ExitTeam()
	{
		TeamPanel.GetInstance().Close();
	}

	private void Chapter()
	{
		ChooseLevelPanel.GetInstance().mapPageList[0].openChapterID(1, 2);
		gcom.visible = false;
	}

	private void Battle()
	{
		ChooseLevelPanel.GetInstance().RefreshWithLevelID(GameManager.GetInstance().savedata.NewLevelID,false);
		gcom.visible = false;
	}

	private void ClosePubPanel()
	{
		NewHeroPanel.GetInstance().onBackBtn();
		PubPanel.GetInstance().Show(false);
	}

	private void GoPub()
	{
		gcom.visible = false;
		PubPanel.GetInstance().coinBuyAction(true);
	}

	private void GotoPubPanel()
	{

		PubPanel.GetInstance().Show(true);
	}

	private void GotoChooseHero()
	{
		TeamPanel.GetInstance().OnClick(5);
	}

	private void GotoTeamPanel()
	{
		TeamPanel.GetInstance().Show(true);
	}

	private void ChooseHero()
	{
		// Hides the overlay and turns key control off; GoOnGuide turns both back on.
		TeamPanel.GetInstance().control.ChangeChooseBtn(5);
		ChooseHeroPanel.GetInstance().ClickHero(ChooseHeroPanel.GetInstance().btnlist[0].herosave);
		gcom.visible = false;
		UIControlG.CanResponseKeyControlUITV = false;
	}

	private void GuideOver()
	{
		LevelDetailPanel.GetInstance().toBattleBtn();
		if (LevelDetailPanel.GetInstance().control.nowBtn != null)
			LevelDetailPanel.GetInstance().control.nowBtn.Choose(false);
		UIControlG.CanResponseKeyControlUITV = false;
	}



	/// <summary>
	/// Entry point for other panels once a hiding action's step is done: re-enables key control and
	/// sets up the page c1 already shows.
	/// </summary>
	public void GoOnGuide()
	{
		UIControlG.CanResponseKeyControlUITV = true;
		gcom.visible = true;
		OnChanged();
	}



	public override void Show(bool b)
	{
		if (gcom == null || transform == null)
		{
			UIPackage.AddPackage("ui/dirchoose");
			UIPackage.AddPackage("ui/pub");
			UIPackage.AddPackage("ui/chooselevel");
			UIPackage.AddPackage("ui/guide");
			UIPackage.AddPackage("ui/team");
			GComponent go = FairyGUI.UIPackage.CreateObject("guide", "guide03").asCom;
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
			// Page 0 is set up by a direct call before subscribing, leaving guideIndex at 1.
			OnChanged();
			UIControlG.GetInstance().addUI(controls[0].gameObject);
			GetController("c1").onChanged.Add(OnChanged);
		}
		else
		{
			guideOver = true;
			UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
			UIPackage.RemovePackage("ui/guide");

			// Bumps the first guide counter, saves all four through SetGuide, then refreshes
			// MainMenu's unlock state.
			GameManager.GetInstance().savedata.account.guide[0] ++;
			GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);
			MainMenu.GetInstance().SetUnlockProcess();

			Dispose();


			DirChoosePanel.GetInstance().DisposeByOtherPanel();
		}
	}
	#endregion
}
