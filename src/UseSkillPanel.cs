/*
 * Shows a cast banner for a skill. Init hides the component, hooks a per-frame callback and sorts
 * it above most UI. Refresh fills the hero or monster side with icon and name, attaches an effect
 * prefab to "fx" and plays that side's transition. PlayOver, given as the completion callback,
 * hides the banner again.
 */
using UnityEngine;
using DG.Tweening;
using FairyGUI;
using LitJson;

public class UseSkillPanel:GPanelBase
{
	public override void Init (GComponent c)
    {
        base.Init(c);
		gcom.visible = false;
		MonoComponent mono = transform.gameObject.AddComponent<MonoComponent>();
		mono.OnUpdate = Update;
		gcom.sortingOrder = 497;
    }

	void Update()
	{
		// Keeps both transitions in step with the game speed, so the banner slows or speeds up
		// with it.
		gcom.GetTransition ("t0").timeScale = Time.timeScale;
		gcom.GetTransition ("t1").timeScale = Time.timeScale;
	}

    public void Refresh(string icon,bool ishero, string skillname)
    {
		// Refresh does nothing unless Init has set up the component.
		if (gcom != null && transform != null) {
			GLoader m_heroloader = gcom.GetChild ("hero").asLoader;
			GLoader m_monsterloader = gcom.GetChild ("monster").asLoader;
			if (ishero) {
				// Icons are loaded by URL from the Lib package.
				m_heroloader.icon = "ui://Lib/" + icon;
				gcom.GetTransition ("t0").Play (PlayOver);
				gcom.GetChild ("group2").visible = false;
				gcom.GetChild ("group1").visible = true;
				gcom.GetChild ("name1").text = skillname;
				GGraph fx = gcom.GetChild ("fx").asGraph;

					GameObject go = Instantiate (Resources.Load ("hylm/fx/useskill")) as GameObject;
					GoWrapper wrapper = new GoWrapper (go);
					fx.SetNativeObject (wrapper);


			} else {
				m_monsterloader.icon = "ui://Lib/" + icon;
				gcom.GetTransition ("t1").Play (PlayOver);
				gcom.GetChild ("group2").visible = true;
				gcom.GetChild ("group1").visible = false;
				gcom.GetChild ("name2").text = skillname;

				GGraph fx = gcom.GetChild ("fx").asGraph;
					GameObject go = Instantiate (Resources.Load ("hylm/fx/useskill2")) as GameObject;
					GoWrapper wrapper = new GoWrapper (go);
					fx.SetNativeObject (wrapper);
				// Only the monster effect gets a fixed offset; the hero effect keeps the wrapper's
				// default placement.
				wrapper.SetPosition (1100f, 317f, 0f);
			}

			gcom.visible = true;
		}
    }


    private void PlayOver()
    {
		gcom.visible = false;
    }
}
