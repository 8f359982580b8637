//装备表；碎片的 id 即装备的 id
[System.Serializable]
public class EquipInfo
{
	public int id;
	public string name;
	public string icon;
	public string note;
	public EquipType equiptype;
	public Quality quality;
	//合成需要的碎片数
	public int needpiece;
	//1 星的加成，只有一项不为 0
	public int att;
	public int def;
	public int life;
	public int speed;
}
