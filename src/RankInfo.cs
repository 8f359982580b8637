/*
 * Arena rank table row with a display name and first-reach rewards.
 */
using System.Collections.Generic;

//竞技段位表
[System.Serializable]
public class RankInfo
{
	public int id;
	public string name;
	//首次到达该段位的奖励
	public List<Reward> rewardlist = new List<Reward>();
}
