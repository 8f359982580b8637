/*
 * Refresh shows the component and loops the idle animation when a skeleton is set; for non-leaders
 * it fills in name and level, leaving the level blank when the hero has no save. ClearTalk hides
 * the talk bubble.
 */
using FairyGUI;
using UnityEngine;

//主界面上站着的队伍战娘和队长
public class mainHero : GPanelBase
{
	public int heroid;
	public bool leader;
	public SkeletonAnimation skeleton;
	//为true时不显示说话
	public bool noTalk;

	public void Refresh()
	{
		gcom.visible = true;
		if (skeleton != null) {
			skeleton.state.SetAnimation(0, "idle", true);
		}
		if (!leader) {
			HeroInfo info = GameManager.GetInstance().localdata.GetHeroInfo(heroid);
			HeroSave save = GameManager.GetInstance().savedata.GetHeroSave(heroid);
			gcom.GetChild("name").text = info.name;
			gcom.GetChild("lv").text = save == null ? string.Empty : "Lv" + save.lv;
		}
	}

	//清除说话气泡
	public void ClearTalk()
	{
		gcom.GetChild("talk").visible = false;
	}
}
