/// <summary>
/// Player progress on one level, written to JSON under the keys ID, star and challengeTimes.
/// </summary>
public class LevelSave
{
	public int id;
	public int star;
	public int challengeTimes;

	/// <summary>
	/// Scans the level table in order and returns null when no level has this id.
	/// </summary>
	public LevelInfo GetInfo()
	{
		foreach (LevelInfo info in GameManager.GetInstance().localdata.levels) {
			if (info.id == id) {
				return info;
			}
		}
		return null;
	}

	public string GetJson()
	{
		LitJson.JsonData json = new LitJson.JsonData();
		json["ID"] = id;
		json["star"] = star;
		json["challengeTimes"] = challengeTimes;
		return json.ToJson();
	}
}
