/*
 * Holds the static game tables loaded from the JSON data file and answers lookups into them. Init
 * must run once after loading. It fills each chapter's LevelList and each map's ChapterList from
 * the flat lists by matching chapterid and mapid. The single-item getters use List.Find and return
 * null when nothing matches. The list getters return a new list that may be empty. The reward
 * getters hand out fresh copies, so callers can change them without touching the table.
 */
using System.Collections.Generic;

//游戏数据表，由 Resources/localdata.json 载入
[System.Serializable]
public class LocalData
{
	public List<HeroInfo> herolist = new List<HeroInfo>();
	public List<SkillInfo> skills = new List<SkillInfo>();
	public List<DicInfo> dics = new List<DicInfo>();
	public List<MonsterInfo> monsterlist = new List<MonsterInfo>();
	public List<EquipInfo> equiplist = new List<EquipInfo>();
	public List<AdditionInfo> additions = new List<AdditionInfo>();
	public List<MapSceneInfo> mapscenes = new List<MapSceneInfo>();
	public List<ChapterInfo> chapters = new List<ChapterInfo>();
	public List<LevelInfo> levels = new List<LevelInfo>();
	public List<RankInfo> ranks = new List<RankInfo>();
	public List<AiInfo> ais = new List<AiInfo>();
	public List<string> tips = new List<string>();
	//从 n 级训练到 n+1 级的价格 (钻石) 和时间 (分钟)，下标 n-1
	public List<int> trainprice = new List<int>();
	public List<float> traintime = new List<float>();

	//载入后把关卡放进章节，章节放进地图
	public void Init()
	{
		foreach (ChapterInfo chapter in chapters) {
			chapter.LevelList = levels.FindAll(l => l.chapterid == chapter.id);
		}
		foreach (MapSceneInfo map in mapscenes) {
			map.ChapterList = chapters.FindAll(c => c.mapid == map.id);
		}
	}

	public HeroInfo GetHeroInfo(int id)
	{
		return herolist.Find(h => h.id == id);
	}

	public List<HeroInfo> GetHeroInfoByQuality(Quality qua)
	{
		return herolist.FindAll(h => h.quality == qua);
	}

	public SkillInfo GetSkillInfo(int id)
	{
		return skills.Find(s => s.id == id);
	}

	public DicInfo GetDicInfoByHeroID(int heroid)
	{
		return dics.Find(d => d.heroid == heroid);
	}

	public MonsterInfo GetMonsterInfo(int id)
	{
		return monsterlist.Find(m => m.id == id);
	}

	public EquipInfo GetEquipInfo(int id)
	{
		return equiplist.Find(e => e.id == id);
	}

	public List<EquipInfo> GetEquipInfoByQuality(Quality qua)
	{
		return equiplist.FindAll(e => e.quality == qua);
	}

	public List<EquipInfo> GetEquipInfoListByTypeAndQuality(EquipType type, Quality qua)
	{
		return equiplist.FindAll(e => e.equiptype == type && e.quality == qua);
	}

	public AdditionInfo GetAdditionInfo(AdditionType type)
	{
		return additions.Find(a => a.type == type);
	}

	public MapSceneInfo GetMapSceneInfo(int id)
	{
		return mapscenes.Find(m => m.id == id);
	}

	public RankInfo GetRankInfo(int id)
	{
		return ranks.Find(r => r.id == id);
	}

	//下一个未领取的段位奖励 (最高段位的下一段)
	public List<Reward> GetRankReward()
	{
		RankInfo rank = GetRankInfo(GameManager.GetInstance().savedata.account.highestRank + 1);
		return rank == null ? new List<Reward>() : CopyRewards(rank.rewardlist);
	}

	public List<Reward> GetLevelReward(int id)
	{
		LevelInfo level = levels.Find(l => l.id == id);
		return level == null ? new List<Reward>() : CopyRewards(level.rewardlist);
	}

	//通关 maxlevel 后要打的关卡：{关卡 id, 章节 id, 地图 id}；全部通关时为最后一关
	public int[] GetNextLevel(int maxlevel)
	{
		// An empty level table yields all zeros instead of indexing into an empty list.
		if (levels.Count == 0) {
			return new int[] { 0, 0, 0 };
		}
		// Takes the first level in table order whose id is above maxlevel. When there is none, the
		// last entry is used, so a player who has cleared everything is pointed at the final
		// level.
		LevelInfo next = levels.Find(l => l.id > maxlevel);
		if (next == null) {
			next = levels[levels.Count - 1];
		}
		ChapterInfo chapter = chapters.Find(c => c.id == next.chapterid);
		return new int[] { next.id, chapter.id, chapter.mapid };
	}

	public string GetTips()
	{
		// Range with int arguments excludes the upper bound, so any index from 0 to Count-1 can be
		// picked.
		return tips.Count == 0 ? string.Empty : tips[UnityEngine.Random.Range(0, tips.Count)];
	}

	public int GetTrainPrice(int lv, int targetlv)
	{
		int price = 0;
		// Sums steps lv to targetlv-1, reading entry i-1, so lv must be at least 1. For example,
		// lv 2 and targetlv 4 add entries 1 and 2. Steps past the end of the table add nothing.
		for (int i = lv; i < targetlv && i <= trainprice.Count; i++) {
			price += trainprice[i - 1];
		}
		return price;
	}

	//训练需要的分钟数
	public float GetHeroUpdateTime(int lv, int targetlv)
	{
		float time = 0;
		for (int i = lv; i < targetlv && i <= traintime.Count; i++) {
			time += traintime[i - 1];
		}
		return time;
	}

	List<Reward> CopyRewards(List<Reward> list)
	{
		// Builds new Reward objects, so the caller never holds entries that belong to the table.
		return list.ConvertAll(r => new Reward(r.type, r.id, r.count));
	}
}
