/// <summary>
/// Stores one owned piece of equipment with its level, star step and wearer. GetAddition derives
/// the step bonus from the table entry, and GetJson writes all five fields, with id under the ID
/// key.
/// </summary>
public class EquipSave
{
	public int id;
	public int lv;
	public int step;
	//穿戴的英雄和位置，0 为未穿戴
	public int host;
	public int hostpos;

	public EquipInfo GetInfo()
	{
		return GameManager.GetInstance().localdata.GetEquipInfo(id);
	}

	public EquipAddition GetAddition()
	{
		return GameManager.GetInstance().GetEquipAddition(GetInfo(), step);
	}

	public string GetJson()
	{
		LitJson.JsonData json = new LitJson.JsonData();
		json["ID"] = id;
		json["lv"] = lv;
		json["step"] = step;
		json["host"] = host;
		json["hostpos"] = hostpos;
		return json.ToJson();
	}
}
