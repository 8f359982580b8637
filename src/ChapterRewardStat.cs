/// <summary>
/// Pairs a chapter id with its box state, serialized under ID and Stat.
/// </summary>
public class ChapterRewardStat
{
	public int id;
	//已领取的宝箱数
	public int BoxRewardStat;

	public string GetJson()
	{
		LitJson.JsonData json = new LitJson.JsonData();
		json["ID"] = id;
		json["Stat"] = BoxRewardStat;
		return json.ToJson();
	}
}
