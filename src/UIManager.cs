/*
 * Lazily creates a single UIManager GameObject, whose Awake loads the shared Lib package.
 * AddTvBtnG reuses or adds the TVBtnG component on a button's display object. AddBtnChooseFx
 * builds a button's chosen-state effect only once and syncs its visibility to choosed.
 * RefershAccount drops disposed entries before refreshing the rest.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	static UIManager _instance;
	//需要刷新的账户信息
	public List<AccountUI> accountlist = new List<AccountUI>();

	public static UIManager GetInstance()
	{
		if (_instance == null) {
			_instance = new GameObject("UIManager").AddComponent<UIManager>();
		}
		return _instance;
	}

	void Awake()
	{
		//公共资源包
		UIPackage.AddPackage("ui/Lib");
	}

	//让按钮可以被遥控器选中
	public TVBtnG AddTvBtnG(GObject btn)
	{
		GameObject go = btn.displayObject.gameObject;
		TVBtnG tv = go.GetComponent<TVBtnG>();
		if (tv == null) {
			tv = go.AddComponent<TVBtnG>();
		}
		tv.gobj = btn;
		return tv;
	}

	//按钮被选中时显示的特效
	public void AddBtnChooseFx(GObject btn, string fxname)
	{
		TVBtnG tv = AddTvBtnG(btn);
		if (tv.choosefx == null) {
			GGraph g = new GGraph();
			g.name = fxname;
			GameObject fx = (GameObject)Instantiate(Resources.Load("hylm/fx/" + fxname));
			g.SetNativeObject(new GoWrapper(fx));
			btn.asCom.AddChild(g);
			tv.choosefx = g;
		}
		tv.choosefx.visible = tv.choosed;
	}

	//刷新所有账户信息
	public void RefershAccount()
	{
		accountlist.RemoveAll(a => a.gcom == null || a.gcom.isDisposed);
		foreach (AccountUI a in accountlist) {
			a.Refresh();
		}
	}
}
