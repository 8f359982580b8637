/*
 * Level table row: stamina cost, the monster for each board position, and the rewards for clearing
 * the level.
 */
using System.Collections.Generic;

//关卡表
[System.Serializable]
public class LevelInfo
{
	public int id;
	public int chapterid;
	public string name;
	//消耗体力
	public int power;
	//九个位置的怪物
	public List<MonsterIdLv> monsterlist = new List<MonsterIdLv>();
	public List<Reward> rewardlist = new List<Reward>();
}
