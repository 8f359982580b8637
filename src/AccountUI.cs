/*
 * Fills an account panel's labels with diamonds, coins, nickname, fight power, power and the
 * team-leader image. The parameterless Refresh reads the current save through GameManager. The
 * SaveData overload shows the same fields for a given save. The third overload sets controller c2
 * to state 1 and fills the separate "leader2", "nickname2" and "fightpower2" children. The first
 * two overloads look up each child by name and skip it when it is absent, so layouts that show
 * only some of these fields still work.
 */
using FairyGUI;
using UnityEngine;
using NetProto;
using System.Net.Sockets;
using ProtoBuf;

//该类出于使用方便考虑 勿动结构和方法 亲爱的程序员

//刷新个人账户 
public class AccountUI : GPanelBase
{
	
	public AccountUI()
	{
	}

	public override void Init (FairyGUI.GComponent c)
	{
		base.Init (c);
	}

	public void Refresh()
	{
		// While gcom is null, nothing is updated.
		if (gcom != null) {
			if (gcom.GetChild ("diamond") != null) {
				gcom.GetChild ("diamond").text = GameManager.GetInstance ().savedata.account.diamond + "";
			}
			if (gcom.GetChild ("coin") != null) {
				gcom.GetChild ("coin").text = GameManager.GetInstance ().savedata.account.coin + "";
			}
			if (gcom.GetChild ("nickname") != null) {
				gcom.GetChild ("nickname").text = GameManager.GetInstance ().savedata.account.nickname + "";
			}
			if (gcom.GetChild ("fightpower") != null) {
				gcom.GetChild ("fightpower").text = GameManager.GetInstance ().GetFightPower () + "";
			}
			if (gcom.GetChild ("power") != null) {
				// Power is shown as the current value over the game's cap; for example, 35 with
				// MaxPower 120 gives "35/120".
				gcom.GetChild ("power").text = GameManager.GetInstance ().savedata.account.power + "/" + GameManager.GetInstance ().MaxPower;
			}
			if (gcom.GetChild ("leader") != null) {
				gcom.GetChild ("leader").asLoader.url = GameManager.GetInstance ().GetTeamLeader ();
			}
		}
	}

	/// <summary>
	/// The account values, fight power and leader all come from the given save rather than the
	/// game's current one, but the cap after the slash is still the game's MaxPower.
	/// </summary>
	public void Refresh(SaveData savedata)
	{
		if (gcom != null) {
			if (gcom.GetChild ("diamond") != null) {
				gcom.GetChild ("diamond").text = savedata.account.diamond + "";
			}
			if (gcom.GetChild ("coin") != null) {
				gcom.GetChild ("coin").text = savedata.account.coin + "";
			}
			if (gcom.GetChild ("nickname") != null) {
				gcom.GetChild ("nickname").text = savedata.account.nickname + "";
			}
			if (gcom.GetChild ("fightpower") != null) {
				gcom.GetChild ("fightpower").text = GameManager.GetInstance ().GetFightPower (savedata) + "";
			}
			if (gcom.GetChild ("power") != null) {
				gcom.GetChild ("power").text = savedata.account.power + "/" + GameManager.GetInstance ().MaxPower;
			}
			if (gcom.GetChild ("leader") != null) {
				gcom.GetChild ("leader").asLoader.url = GameManager.GetInstance ().GetTeamLeader (savedata);
			}
		}
	}

	public void Refresh(string leader, string nickname, int fightpower){
		if (gcom != null) {
			// Controller c2 state 1 is set before the children ending in 2 are filled; these
			// children are used without a presence check.
			this.SetControllerState ("c2", 1);
			gcom.GetChild ("leader2").scaleX = 1;
			gcom.GetChild ("leader2").asLoader.url = leader;
			gcom.GetChild ("nickname2").text = nickname + "";
			gcom.GetChild ("fightpower2").text = fightpower + "";
		}
	}
}
