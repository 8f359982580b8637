/*
 * Describes an arena opponent with a nine-slot team. Shuffle reorders the slots with a
 * Fisher–Yates pass, and GetFightPower asks GameManager to rate the team.
 */
using System.Collections.Generic;

//竞技场对手
[System.Serializable]
public class AiInfo
{
	public int id;
	public string name;
	public int rank;
	//九个位置的英雄 (id 为 0 的位置为空)
	public List<HeroSave> teamlist = new List<HeroSave>();

	//打乱站位
	public void Shuffle()
	{
		for (int i = teamlist.Count - 1; i > 0; i--) {
			// The int overload of Range excludes its upper bound, so j runs from 0 to i.
			int j = UnityEngine.Random.Range(0, i + 1);
			HeroSave t = teamlist[i];
			teamlist[i] = teamlist[j];
			teamlist[j] = t;
		}
	}

	public int GetFightPower()
	{
		return GameManager.GetInstance().GetFightPower(teamlist);
	}
}
