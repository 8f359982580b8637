/*
 * Relays Unity's per-frame Update to whatever callback is assigned to OnUpdate.
 */
using System;
using UnityEngine;

//挂在界面上的通用脚本 提供Update回调和协程
public class MonoComponent : MonoBehaviour
{
	public Action OnUpdate;

	void Update()
	{
		if (OnUpdate != null) {
			OnUpdate();
		}
	}
}
