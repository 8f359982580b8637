/*
 * Keeps a stack of open panels, newest last, for remote-control input. addUI moves a panel to the
 * top, changeTopUI replaces the top, changeUIImmediatly resets the stack to a single panel, and
 * closeUI removes one. NowShowControlUITV first drops destroyed panels, then returns the top
 * panel's ControlUITVG. TakeKeys lets only the first caller in each frame claim the keys.
 */
using System.Collections.Generic;
using UnityEngine;

//遥控器界面栈 最上层界面的ControlUITVG响应按键
public class UIControlG
{
	//安卓遥控器的确定键
	public static KeyCode DPAD_CENTER = (KeyCode)10;
	//为false时所有界面都不响应按键
	public static bool CanResponseKeyControlUITV = true;

	static UIControlG _instance;
	List<GameObject> uilist = new List<GameObject>();
	int keyFrame = -1;

	public static UIControlG GetInstance()
	{
		if (_instance == null) {
			_instance = new UIControlG();
		}
		return _instance;
	}

	//当前响应按键的界面
	public static ControlUITVG NowShowControlUITV {
		get {
			List<GameObject> l = GetInstance().uilist;
			l.RemoveAll(go => !go);
			return l.Count == 0 ? null : l[l.Count - 1].GetComponent<ControlUITVG>();
		}
	}

	//一帧的按键只由一个界面处理
	public bool TakeKeys()
	{
		if (keyFrame == Time.frameCount) {
			return false;
		}
		keyFrame = Time.frameCount;
		return true;
	}

	//打开界面 压到最上层
	public void addUI(GameObject go)
	{
		uilist.Remove(go);
		uilist.Add(go);
	}

	//替换最上层界面
	public void changeTopUI(GameObject go)
	{
		if (uilist.Count > 0) {
			uilist.RemoveAt(uilist.Count - 1);
		}
		addUI(go);
	}

	//清空界面栈 只留这个界面
	public void changeUIImmediatly(GameObject go)
	{
		uilist.Clear();
		uilist.Add(go);
	}

	//关闭界面 回到下层界面时执行它的onPanelBack
	public void closeUI(GameObject go)
	{
		int i = uilist.IndexOf(go);
		if (i < 0) {
			return;
		}
		uilist.RemoveAt(i);
		ControlUITVG top = NowShowControlUITV;
		// onPanelBack runs only when the closed panel was the top one, which is when its old index
		// equals the new count.
		if (i == uilist.Count && top != null && top.onPanelBack != null) {
			top.onPanelBack();
		}
	}
}
