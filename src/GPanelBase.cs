/*
 * Base class for FairyGUI panels. Init stores the component with its Unity GameObject and
 * Transform, and names root-level components after the concrete panel class. Show toggles
 * visibility; when showing, it plays an "openAct" transition if one exists and runs openAct once
 * that transition ends, and when hiding it runs closeAct. Dispose releases the component and nulls
 * all three references, and subclasses test those references to decide whether to rebuild.
 */
using System;
using FairyGUI;
using UnityEngine;

//所有界面的基类
public class GPanelBase
{
	public GComponent gcom;
	public Transform transform;
	public GameObject gameObject;
	//界面打开完成后执行
	public Action openAct;
	//界面关闭后执行
	public Action closeAct;

	public virtual void Init(GComponent c)
	{
		gcom = c;
		if (c.parent == GRoot.inst) {
			c.name = GetType().Name;
		}
		gameObject = c.displayObject.gameObject;
		transform = gameObject.transform;
	}

	public virtual void Show(bool b)
	{
		if (gcom == null) {
			return;
		}
		gcom.visible = b;
		if (b) {
			Transition t = gcom.GetTransition("openAct");
			if (t != null) {
				// openAct runs only when the transition finishes, so it sees a fully opened panel.
				t.Play(() => { if (openAct != null) openAct(); });
			} else if (openAct != null) {
				openAct();
			}
		} else if (closeAct != null) {
			closeAct();
		}
	}

	public virtual void Close()
	{
		Show(false);
	}

	public void Close(Action action)
	{
		Close();
		if (action != null) {
			action();
		}
	}

	public virtual void Dispose()
	{
		if (gcom != null) {
			gcom.Dispose();
		}
		gcom = null;
		transform = null;
		gameObject = null;
	}

	public void SetControllerState(string name, int index)
	{
		Controller c = GetController(name);
		if (c != null) {
			c.selectedIndex = index;
		}
	}

	public Controller GetController(string name)
	{
		return gcom == null ? null : gcom.GetController(name);
	}

	public string GetControllerNowName(string name)
	{
		// Throws if there is no controller with that name, unlike SetControllerState, which
		// ignores a missing one.
		return GetController(name).selectedPage;
	}

	public int GetControllerPageCount(string name)
	{
		return GetController(name).pageCount;
	}

	protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
	{
		return UnityEngine.Object.Instantiate(original);
	}

	protected static void Destroy(UnityEngine.Object obj)
	{
		UnityEngine.Object.Destroy(obj);
	}
}
