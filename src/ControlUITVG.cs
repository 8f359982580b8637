/*
 * Handles remote-control navigation over a grid of TVBtnG buttons for one panel.
 * refreshButtonsTable lays the buttons out row by row, pads the table with null entries and picks
 * the first selection. Update acts only when UIControlG reports this as the visible control, key
 * response is on, StopReceivingTouch is off and TakeKeys returns true. Arrows run a custom action
 * or move through the grid, confirm clicks nowBtn, and escape runs backAction or clicks backBtn.
 * Select is the single place that changes the highlight and can also fire tvonchoose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//界面的遥控器控制 挂在界面的显示对象上 界面在最上层时响应按键
public class ControlUITVG : MonoBehaviour
{
	/// <summary>
	/// When set, joystick button 0 also counts as confirm and joystick button 1 as back.
	/// </summary>
	public static bool iscyber = false;

	public TVBtnG nowBtn;
	public TVBtnG backBtn;
	public Action backAction;
	public Action upAction;
	public Action downAction;
	public Action leftAction;
	public Action rightAction;
	//上层界面关闭 回到本界面时执行
	public Action onPanelBack;
	//为true时不响应按键
	public bool StopReceivingTouch = false;
	//刷新按钮表时是否接替之前选中的按钮
	public bool isGetOldBut = true;
	//不规则排列:一行没有对应列的按钮时 上下键选该行最近的按钮
	public bool IrregularArray = false;

	List<TVBtnG> buttons = new List<TVBtnG>();
	int width = 1;
	int height = 1;
	/// <summary>
	/// -1 means nothing is selected, and Move then does nothing.
	/// </summary>
	int nowIndex = -1;

	//各渠道遥控器的按键
	public static bool GetKeyDownForChannel(KeyCode key)
	{
		if (Input.GetKeyDown(key)) {
			return true;
		}
		if (iscyber) {
			if (key == KeyCode.Return || key == UIControlG.DPAD_CENTER) {
				return Input.GetKeyDown(KeyCode.JoystickButton0);
			}
			if (key == KeyCode.Escape) {
				return Input.GetKeyDown(KeyCode.JoystickButton1);
			}
		}
		return false;
	}

	//按钮表: list按行排列 每行w个 共h行 初始选中(x,y)
	public void refreshButtonsTable(List<TVBtnG> list, int count, int w = 0, int h = 0, int x = 0, int y = 0)
	{
		buttons = new List<TVBtnG>(list);
		while (buttons.Count < count) {
			buttons.Add(null);
		}
		width = w > 0 ? w : Math.Max(count, 1);
		// For example, count 7 with w = 5 gives height max(h, (7 + 4) / 5) = 2.
		height = Math.Max(h, (count + width - 1) / width);
		// Null padding keeps the grid positions but can never be selected.
		for (int i = buttons.Count - 1; i >= 0; i--) {
			if (buttons[i] != null) {
				buttons[i].btnIndex = i;
				buttons[i].IndexX = i % width;
				buttons[i].IndexY = i / width;
			}
		}
		TVBtnG old = nowBtn;
		// Clearing nowBtn first means Select will not unhighlight the old button, so it is handled
		// in each branch.
		nowBtn = null;
		nowIndex = -1;
		if (isGetOldBut && old != null && buttons.Contains(old)) {
			Select(buttons.IndexOf(old), false);
		} else {
			if (old != null) {
				old.Choose(false);
			}
			int start = y * width + x;
			// The fallback is the first non-null choosable entry; if there is none, FindIndex
			// gives -1 and nothing is selected.
			if (!Usable(start)) {
				start = buttons.FindIndex(b => b != null && b.canchoose);
			}
			Select(start, false);
		}
	}

	public void ChangeChooseBtn(TVBtnG btn)
	{
		// A button not in the table gives -1 and is ignored.
		Select(buttons.IndexOf(btn), true);
	}

	//index 从 1 开始
	public void ChangeChooseBtn(int index)
	{
		Select(index - 1, true);
	}

	public void showChooseBtn()
	{
		if (nowBtn != null) {
			nowBtn.Choose(true);
		}
	}

	void Select(int index, bool notify)
	{
		// An invalid index or a null entry leaves the current selection unchanged.
		if (index < 0 || index >= buttons.Count || buttons[index] == null) {
			return;
		}
		if (nowBtn != null && nowBtn != buttons[index]) {
			nowBtn.Choose(false);
		}
		nowIndex = index;
		nowBtn = buttons[index];
		nowBtn.IndexX = index % width;
		nowBtn.IndexY = index / width;
		nowBtn.Choose(true);
		if (notify && nowBtn.tvonchoose != null) {
			nowBtn.tvonchoose();
		}
	}

	bool Usable(int i)
	{
		return i >= 0 && i < buttons.Count && buttons[i] != null && buttons[i].canchoose
			&& buttons[i].gobj != null && buttons[i].gobj.visible && buttons[i] != nowBtn;
	}

	void Move(int dx, int dy)
	{
		if (nowIndex < 0) {
			return;
		}
		if (dy != 0) {
			// An appointed index of 0 or more overrides the grid for up and down moves.
			int appoint = dy < 0 ? nowBtn.AppointUpBtn : nowBtn.AppointDownBtn;
			if (appoint >= 0) {
				Select(appoint, true);
				return;
			}
		}
		int x = nowIndex % width;
		int y = nowIndex / width;
		// Steps cell by cell, skipping unusable cells, and gives up once the step leaves the grid.
		while (true) {
			x += dx;
			y += dy;
			if (x < 0 || x >= width || y < 0 || y >= height) {
				return;
			}
			if (Usable(y * width + x)) {
				Select(y * width + x, true);
				return;
			}
			if (dy != 0 && IrregularArray) {
				// For example, at x = 2 with width 5 the columns tried are 1, 3, then 0, 4,
				// nearest first and left before right.
				for (int d = 1; d < width; d++) {
					foreach (int nx in new int[] { x - d, x + d }) {
						if (nx >= 0 && nx < width && Usable(y * width + nx)) {
							Select(y * width + nx, true);
							return;
						}
					}
				}
			}
		}
	}

	void Update()
	{
		if (UIControlG.NowShowControlUITV != this || !UIControlG.CanResponseKeyControlUITV || StopReceivingTouch
			|| !UIControlG.GetInstance().TakeKeys()) {
			return;
		}
		// Only one key is handled per frame; arrows come first, then confirm, then back.
		if (GetKeyDownForChannel(KeyCode.UpArrow)) {
			Arrow(upAction, 0, -1);
		} else if (GetKeyDownForChannel(KeyCode.DownArrow)) {
			Arrow(downAction, 0, 1);
		} else if (GetKeyDownForChannel(KeyCode.LeftArrow)) {
			Arrow(leftAction, -1, 0);
		} else if (GetKeyDownForChannel(KeyCode.RightArrow)) {
			Arrow(rightAction, 1, 0);
		} else if (GetKeyDownForChannel(KeyCode.Return) || GetKeyDownForChannel(UIControlG.DPAD_CENTER)) {
			if (nowBtn != null) {
				nowBtn.Click();
			}
		} else if (GetKeyDownForChannel(KeyCode.Escape)) {
			if (backAction != null) {
				backAction();
			} else if (backBtn != null) {
				backBtn.Click();
			}
		}
	}

	void Arrow(Action action, int dx, int dy)
	{
		if (action != null) {
			action();
		} else {
			Move(dx, dy);
		}
	}
}
