/*
 * Holds the account part of the save and turns it into one JSON string with LitJson. GetJson
 * writes each saved field under its own key. It joins rank and star into one string and the guide
 * and team lists with commas, and TimeString turns the two power-recovery times into strings.
 */
using System;
using System.Collections.Generic;

public class Account
{
	public int coin;
	public int diamond;
	public int accountlv;
	public int power;
	public DateTime powerRecoverTime;
	public DateTime powerRecoverBeginTime;
	public string logindate;
	public string nickname;
	public int freemopupcount;
	public List<int> teamlist = new List<int>();
	public int rank;
	public int rankstar;
	public List<int> guide = new List<int>();
	public string action;
	public int isAIBattling;
	public string cdk_uid;
	public string AccountID;
	public int teamRedPoint;
	public int highestRank;
	/// <summary>
	/// autoSaveTime, saveid, saveaccount and oldsaveid are not written by GetJson.
	/// </summary>
	public DateTime autoSaveTime;
	public int saveid;
	public string saveaccount;
	public int oldsaveid;

	/// <summary>
	/// 存档的账户部分，键同 RestoreSave 读取的
	/// </summary>
	public string GetJson()
	{
		LitJson.JsonData json = new LitJson.JsonData();
		json["Coin"] = coin;
		json["Diamond"] = diamond;
		json["accountlv"] = accountlv;
		// For example, rank 3 with 2 stars is stored as "3,2".
		json["Rank"] = rank + "," + rankstar;
		json["Power"] = power;
		json["LoginDate"] = logindate;
		json["NickName"] = nickname;
		// An empty list is written as an empty string; team ids 4, 7 become "4,7".
		json["Guide"] = string.Join(",", guide);
		json["Team"] = string.Join(",", teamlist);
		json["Action"] = action;
		json["PowerRecoverTime"] = TimeString(powerRecoverTime);
		json["PowerRecoverBeginTime"] = TimeString(powerRecoverBeginTime);
		json["FreeMopUpCount"] = freemopupcount;
		json["IsAIBattling"] = isAIBattling;
		json["cdk_uid"] = cdk_uid;
		json["AccountID"] = AccountID;
		json["teamRedPoint"] = teamRedPoint;
		json["HighestRank"] = highestRank;
		return json.ToJson();
	}

	//存档里未设置的时间记为 "0"
	static string TimeString(DateTime t)
	{
		// Any other time uses DateTime.ToString, so its text follows the current culture's format.
		return t == DateTime.MinValue ? "0" : t.ToString();
	}
}
