/*
 * Renders one reward icon: Refresh chooses controller states, icon, title and count text by reward
 * type. Hero and equipment rewards look up their info in GameManager's local data. They map
 * quality S, A and B to c1 states 1–3 and c5 states 0–2. Coin, diamond and power rewards use c1
 * state 0 and the reward's own icon URL. Init must run before Refresh, because the count label is
 * fetched there. A type that matches no branch changes only c3.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using DG.Tweening;

/*
 * 奖品图标面板
 */
public class RewardItem : GPanelBase
{
	/// <summary>
	/// Holds the reward last passed to Refresh, so callers can read what the icon shows.
	/// </summary>
	public Reward reward;
	/// <summary>
	/// Holds the child "count", cached in Init; the branches write "x" plus the count, except for a
	/// single piece of equipment.
	/// </summary>
	FairyGUI.GObject counttext;

	public RewardItem()
	{

	}


	public override void Init(FairyGUI.GComponent c)
	{
		base.Init(c);
		counttext = c.GetChild("count");
	}


	public void Refresh(Reward _reward,int shownamecount=1,bool ShowDetailName=true)
	{
		reward = _reward;

		// c3 takes shownamecount directly, with a default of 1.
		SetControllerState ("c3",shownamecount);

		//金币
		if (reward.type == RewardType.Coin) {
			SetControllerState ("c1",0);
			SetControllerState ("c2",0);
			SetControllerState ("c5",0);
			gcom.icon = reward.GetIconUrl ();
			gcom.text = "金币"; 
			gcom.GetChild ("title2").text = "金币";
			counttext.text = "x" + reward.count;
		}
		else if (reward.type == RewardType.Diamond) {
			SetControllerState ("c1",0);
			SetControllerState ("c2",0);
			SetControllerState ("c5",1);
			gcom.icon = reward.GetIconUrl ();
			gcom.text = "钻石";
			counttext.text = "x" + reward.count;
		}
		else if (reward.type == RewardType.Hero) {
			HeroInfo heroinfo = GameManager.GetInstance ().localdata.GetHeroInfo (reward.id);

			// A quality other than S, A or B matches no case, so c1 and c5 keep whatever state
			// they had before.
			switch (heroinfo.quality) {
			case Quality.S:
				SetControllerState ("c1", 1);
				SetControllerState ("c5",0);
				break;
			case Quality.A:
				SetControllerState ("c1", 2);
				SetControllerState ("c5",1);
				break;
			case Quality.B:
				SetControllerState ("c1", 3);
				SetControllerState ("c5",2);
				break;
			}

			SetControllerState ("c2",0);
			gcom.icon = "ui://Lib/" + heroinfo.icon;
			gcom.text = heroinfo.name;
			counttext.text = "x" + reward.count;
		}
		else if (reward.type == RewardType.Equip) {
			EquipInfo equipinfo = GameManager.GetInstance ().localdata.GetEquipInfo (reward.id);

			switch (equipinfo.quality) {
			case Quality.S:
				SetControllerState ("c1", 1);
				SetControllerState ("c5",0);
				break;
			case Quality.A:
				SetControllerState ("c1", 2);
				SetControllerState ("c5",1);
				break;
			case Quality.B:
				SetControllerState ("c1", 3);
				SetControllerState ("c5",2);
				break;
			}

			SetControllerState ("c2",0);
			gcom.icon = "ui://Lib/" + equipinfo.icon;
			gcom.text = equipinfo.name;
			// A single piece of equipment shows an empty count, while 3 shows "x3".
			if (reward.count == 1) {
				counttext.text = string.Empty;
			} else {
				counttext.text = "x" + reward.count;
			}
		}
		else if (reward.type == RewardType.EquipPiece) {
			// Uses the same quality mapping as Equip, with c2 at 1 for the piece look and 碎片
			// appended to the equipment name.
			EquipInfo equipinfo = GameManager.GetInstance ().localdata.GetEquipInfo (reward.id);
			SetControllerState ("c2",1);
			switch (equipinfo.quality) {
			case Quality.S:
				SetControllerState ("c1", 1);
				SetControllerState ("c5",0);
				break;
			case Quality.A:
				SetControllerState ("c1", 2);
				SetControllerState ("c5",1);
				break;
			case Quality.B:
				SetControllerState ("c1", 3);
				SetControllerState ("c5",2);
				break;
			}
			SetControllerState ("c2",1);
			gcom.icon = "ui://Lib/" + equipinfo.icon;
			gcom.text = equipinfo.name + "碎片";
			counttext.text = "x" + reward.count;
		}
		else if (reward.type == RewardType.ArmsEquipPiece || reward.type == RewardType.ArmorEquipPiece || reward.type == RewardType.OrnamentsEquipPiece) {
			//临时表现
			SetControllerState ("c2",1);

			EquipType equiptype = EquipType.Arms;
			switch (reward.type) {
			case RewardType.ArmsEquipPiece:
				equiptype = EquipType.Arms;
				gcom.GetChild ("title2").text = "武器碎片";
				SetControllerState ("c9",0);
				break;
			case RewardType.ArmorEquipPiece:
				equiptype = EquipType.Armor;
				gcom.GetChild ("title2").text = "防具碎片";
				SetControllerState ("c9",1);
				break;
			case RewardType.OrnamentsEquipPiece:
				equiptype = EquipType.Ornaments;
				gcom.GetChild ("title2").text = "饰品碎片";
				SetControllerState ("c9",2);
				break;
			}

			//背景临时表现 升级之后恢复
			List<EquipInfo> equiplist = GameManager.GetInstance ().localdata.GetEquipInfoListByTypeAndQuality (equiptype,(Quality)reward.id);
			if (equiplist.Count > 0) {
				EquipInfo equipinfo = equiplist [0];
				switch (equipinfo.quality) {
				case Quality.S:
					SetControllerState ("c1", 1);
					SetControllerState ("c5",0);
					break;
				case Quality.A:
					SetControllerState ("c1", 2);
					SetControllerState ("c5",1);
					break;
				case Quality.B:
					SetControllerState ("c1", 3);
					SetControllerState ("c5",2);
					break;
				}
				SetControllerState ("c2",1);
				gcom.text = equipinfo.name + "碎片";
				counttext.text = "x" + reward.count;
			} else {
				// When no equipment matches, the icon is cleared and the title shows "NULL". The
				// count text is left as it was.
				gcom.icon = string.Empty;
				gcom.text = "NULL";
			}
		}
		else if (reward.type == RewardType.Power) {
			SetControllerState ("c1",0);
			SetControllerState ("c2",0);
			SetControllerState ("c5",1);
			gcom.icon = reward.GetIconUrl ();
			gcom.text = "体力";
			counttext.text = "x" + reward.count;
		}
	}
}
