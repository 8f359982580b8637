/*
 * Selectable button for remote-control navigation. Choose toggles the selected flag and the
 * highlight, and Click fires the wrapped object's click listeners.
 */
using System;
using FairyGUI;
using UnityEngine;

//遥控器可选中的按钮 挂在按钮的显示对象上
public class TVBtnG : MonoBehaviour
{
	public enum btnType
	{
		NORMAL,
		INPUT,
	}

	public GObject gobj;
	public btnType btntype = btnType.NORMAL;
	//能否被选中
	public bool canchoose = true;
	//在按钮表中的位置
	public int IndexX;
	public int IndexY;
	public int btnIndex;
	//按上/下时指定跳到按钮表中的第几个 -1为不指定
	public int AppointUpBtn = -1;
	public int AppointDownBtn = -1;
	//被选中时执行
	public Action tvonchoose;
	//选中特效
	public GObject choosefx;
	public bool choosed;

	public void Choose(bool b)
	{
		choosed = b;
		if (choosefx != null) {
			choosefx.visible = b;
		}
	}

	//确定键
	public void Click()
	{
		// Input fields and buttons without an object ignore the confirm key.
		if (btntype == btnType.INPUT || gobj == null) {
			return;
		}
		gobj.onClick.Call();
	}
}
