//怪物表
[System.Serializable]
public class MonsterInfo
{
	/// <summary>
	/// Key that LocalData.GetMonsterInfo matches, for example when TrainDetailPanel shows the
	/// monster icon.
	/// </summary>
	public int id;
	public string name;
	public string icon;
	public string note;
	//1 级 1 星的属性
	public int hp;
	public int att;
	public int def;
	public int speed;
}
