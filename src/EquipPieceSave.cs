/// <summary>
/// Saved stack of one equipment piece. The id doubles as the equipment id for lookup, and GetJson
/// writes the ID and count keys.
/// </summary>
public class EquipPieceSave
{
	//碎片 id 即合成的装备 id
	public int id;
	public int count;

	public EquipInfo GetInfo()
	{
		return GameManager.GetInstance().localdata.GetEquipInfo(id);
	}

	public string GetJson()
	{
		LitJson.JsonData json = new LitJson.JsonData();
		json["ID"] = id;
		json["count"] = count;
		return json.ToJson();
	}
}
