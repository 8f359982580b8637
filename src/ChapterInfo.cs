using System.Collections.Generic;

//章节表
[System.Serializable]
public class ChapterInfo
{
	public int id;
	public int mapid;
	public string name;
	//章节头像的怪物 id
	public int head;
	//每个宝箱的奖励
	public List<List<Reward>> rewardlist = new List<List<Reward>>();
	//本章的关卡，载入后由 LocalData 填入
	[System.NonSerialized]
	public List<LevelInfo> LevelList = new List<LevelInfo>();
}
