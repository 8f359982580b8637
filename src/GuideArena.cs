/*
 * Runs the arena tutorial overlay. Pages whose c1 name starts with 说 are typed out with a frozen
 * speaker preview, and other pages get only their key control. A ContinueBtn click moves c1 to the
 * next page once typing ends. The page ending in 打开规则说明 queues ShowDes, which opens ArenaPanel's
 * rules and hides the overlay until GoOnGuide resumes it. After the last page, Show(false) bumps
 * the second guide counter, and GuideOver hides RankNotePanel and moves ArenaPanel's selection to
 * its BattleBtn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FairyGUI;


/// <summary>
/// 指引对话
/// </summary>
public class GuideArena : GPanelBase
{
	private Typer typer;
	private int guideIndex;
	private static GuideArena _instance;


	public static GuideArena GetInstance()
	{
		if (_instance == null)
		{
			_instance = new GuideArena();
		}
		return _instance;
	}

	List<ControlUITVG> controls = new List<ControlUITVG>();
	public override void Init(GComponent c)
	{
		base.Init(c);
		// Has no per-frame hook, so no quit keys. Page i's ContinueBtn becomes both the only
		// button and the backBtn of control i.
		for (int i = 0; i < GetControllerPageCount("c1"); ++i)
		{
			controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());
			GObject backobj = c.GetChildAt(i).asCom.GetChild("ContinueBtn");
			c.GetChildAt(i).asCom.MakeFullScreen();
			backobj.onClick.Add(ContinueButton);
			List<TVBtnG> list = new List<TVBtnG>();
			list.Add(UIManager.GetInstance().AddTvBtnG(backobj));
			controls[i].backBtn = UIManager.GetInstance().AddTvBtnG(backobj);
			controls[i].refreshButtonsTable(list, 1, 1, 1, 0, 0);
		}

		typer = gcom.displayObject.gameObject.AddComponent<Typer>();
	}

	public bool guideOver = true;
	public bool actionGuide = true;
	void ContinueButton()
	{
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
		// An action that hid the overlay stops setup here with guideIndex unchanged, and GoOnGuide
		// sets up the same page later.
		if (!gcom.visible)
		{
			return;
		}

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

			// ShowDes runs when this page is left and hides the overlay.
			if (GetControllerNowName("c1").EndsWith("打开规则说明"))
			{
				action = ShowDes;
			}
		}
		guideIndex++;
	}
	private void ShowDes()
	{
		ArenaPanel.GetInstance().ShowDes();
		gcom.visible = false;
	}
	private void GuideOver()
	{
		// Runs after Show(false) has disposed this panel, so it touches only RankNotePanel and
		// ArenaPanel.
		RankNotePanel.GetInstance().Show(false);
		ArenaPanel.GetInstance().control.ChangeChooseBtn(ArenaPanel.GetInstance().gcom.GetChild("BattleBtn").displayObject.gameObject.GetComponent<TVBtnG>());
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
			GComponent go = FairyGUI.UIPackage.CreateObject("guide", "guideArena").asCom;
			GRoot.inst.AddChild(go);
			go.sortingOrder = 450;
			Init(go);
			gcom.fairyBatching = true;
		}
		base.Show(b);
		if (b)
		{
			guideOver = false;
			guideIndex = 0;
			OnChanged();
			UIControlG.GetInstance().addUI(controls[0].gameObject);
			GetController("c1").onChanged.Add(OnChanged);
		}
		else
		{
			guideOver = true;
			UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
			UIPackage.RemovePackage("ui/guide");

			// This guide bumps the second counter, while the other guides bump the first.
			GameManager.GetInstance().savedata.account.guide[1] ++;
			GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);

			Dispose();
		}
	}

}
