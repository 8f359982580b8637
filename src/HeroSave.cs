/// <summary>
/// Saved level and star step of one owned hero. The copy constructor duplicates all three fields,
/// and GetJson stores the id under the ID key.
/// </summary>
public class HeroSave
{
	public int id;
	public int lv;
	public int step;

	public HeroSave()
	{
	}

	public HeroSave(HeroSave save)
	{
		id = save.id;
		lv = save.lv;
		step = save.step;
	}

	public HeroInfo GetInfo()
	{
		return GameManager.GetInstance().localdata.GetHeroInfo(id);
	}

	public string GetJson()
	{
		LitJson.JsonData json = new LitJson.JsonData();
		json["ID"] = id;
		json["lv"] = lv;
		json["step"] = step;
		return json.ToJson();
	}
}
