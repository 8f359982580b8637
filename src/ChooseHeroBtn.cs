/*
 * Drives one hero slot in a hero-choosing list. Refresh fills the icon, name, level, quality state
 * and battle position from a HeroSave and its HeroInfo. The TV-button choose callback and a click
 * both forward this hero to ChooseHeroPanel.
 */
using FairyGUI;
using ProtoBuf;
using NetProto;
using UnityEngine;

public class ChooseHeroBtn:GPanelBase{
	public HeroSave herosave;


	public ChooseHeroBtn()
	{
	}

	public override void Init (FairyGUI.GComponent c)
	{
		base.Init (c);
		// Both handlers are attached only when the component's GameObject carries a TVBtnG.
		TVBtnG btni = c.displayObject.gameObject.GetComponent<TVBtnG>();
		if (btni) {
			btni.tvonchoose = OnChoose;
			c.onClick.Add (OnClick);
		}
	}

	public void Refresh(HeroSave save,ChooseHeroType type){
		Show (true);
		herosave = save;
		HeroInfo heroinfo = GameManager.GetInstance ().localdata.GetHeroInfo (save.id);
		this.gcom.icon = "ui://Lib/" + heroinfo.icon;
		this.gcom.text = heroinfo.name;
		this.gcom.GetChild ("lv").text = "Lv" + save.lv;
		SetControllerState ("c2", (int)heroinfo.quality);

		// A pos of 0 is treated as not placed; for example, 2 shows "2号位" and, in TEAM mode, turns
		// on the "hei" overlay.
		int pos = GameManager.GetInstance ().savedata.IsOnBattle(save.id);
		if (type == ChooseHeroType.TEAM) {
			SetControllerState ("c1", 1);
			if (pos == 0) {
				this.gcom.GetChild ("hei").visible = false;
			} else {
				this.gcom.GetChild ("hei").visible = true;
			}
		} 
		else if (type == ChooseHeroType.TRAIN) {
			SetControllerState ("c1", 0);
		}
		if (pos == 0) {
			this.gcom.GetChild ("pos").asTextField.text = string.Empty;
		} else {
			this.gcom.GetChild ("pos").asTextField.text = pos+"号位";
		}
	}

	public void OnChoose(){
		// Nothing is forwarded for an empty slot or an id of 0 or below.
		if (herosave != null && herosave.id > 0) {
			ChooseHeroPanel.GetInstance ().ChooseHero (this.transform.GetComponent<TVBtnG>().btnIndex,true,herosave.id);
		}
	}

	void OnClick(){
		if (herosave != null && herosave.id > 0) {
			ChooseHeroPanel.GetInstance ().ClickHero (herosave);
		}
	}
}
