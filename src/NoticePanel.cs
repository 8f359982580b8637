/*
 * Shared message box with an OK button and an optional Cancel button. Refresh opens it, sets the
 * text and lays out the remote-control buttons. It also chooses which button starts selected and
 * which one acts as back. OK closes the box and then runs the stored action, while Cancel only
 * closes. Unlike the other panels, it is hidden rather than disposed on close, and it sits in
 * front at sorting order 1000.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

//通用提示框 确定/取消
public class NoticePanel : GPanelBase
{
	static NoticePanel _instance;
	ControlUITVG control;
	TVBtnG okbtn;
	TVBtnG cancelbtn;
	Action okAction;

	public static NoticePanel GetInstance()
	{
		if (_instance == null) {
			_instance = new NoticePanel();
		}
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		control.isGetOldBut = false;
		GObject ok = c.GetChild("OkBtn");
		ok.onClick.Add(OkClick);
		okbtn = UIManager.GetInstance().AddTvBtnG(ok);
		GObject cancel = c.GetChild("CancelBtn");
		cancel.onClick.Add(Close);
		cancelbtn = UIManager.GetInstance().AddTvBtnG(cancel);
	}

	//text:提示内容 hasCancel:是否有取消按钮 okAct:点确定后执行 chooseCancel:默认选中取消 isPay:购买确认(显示相同)
	public void Refresh(string text, bool hasCancel = false, Action okAct = null, bool chooseCancel = false, bool isPay = false)
	{
		Show(true);
		okAction = okAct;
		gcom.GetChild("text").text = text;
		SetControllerState("c1", hasCancel ? 1 : 0);
		cancelbtn.gobj.visible = hasCancel;
		List<TVBtnG> list = new List<TVBtnG>();
		list.Add(okbtn);
		if (hasCancel) {
			list.Add(cancelbtn);
		}
		// Cancel is preselected only when it exists and chooseCancel is set.
		control.refreshButtonsTable(list, list.Count, list.Count, 1, hasCancel && chooseCancel ? 1 : 0, 0);
		control.backBtn = hasCancel ? cancelbtn : okbtn;
	}

	void OkClick()
	{
		// The action is copied first because closing clears okAction.
		Action act = okAction;
		Close();
		if (act != null) {
			act();
		}
	}

	public override void Show(bool b)
	{
		if (gcom == null || transform == null) {
			UIPackage.AddPackage("ui/Lib");
			GComponent c = UIPackage.CreateObject("Lib", "NoticePanel").asCom;
			GRoot.inst.AddChild(c);
			c.sortingOrder = 1000;
			Init(c);
			c.MakeFullScreen();
		}
		if (b) {
			UIControlG.GetInstance().addUI(transform.gameObject);
		} else {
			okAction = null;
			UIControlG.GetInstance().closeUI(transform.gameObject);
		}
		base.Show(b);
	}
}
