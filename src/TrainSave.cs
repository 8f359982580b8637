/// <summary>
/// One training slot's save record, which GetJson writes as a JSON object with keys such as ID,
/// HeroID and TargetLv.
/// </summary>
public class TrainSave
{
	//训练位
	public int id;
	public int heroid;
	//开始训练的时间，未训练为 "0"
	public string traintime = "0";
	public int targetlv;
	public int monsterid;

	public string GetJson()
	{
		LitJson.JsonData json = new LitJson.JsonData();
		json["ID"] = id;
		json["HeroID"] = heroid;
		json["TrainTime"] = traintime;
		json["TargetLv"] = targetlv;
		json["monsterid"] = monsterid;
		return json.ToJson();
	}
}
