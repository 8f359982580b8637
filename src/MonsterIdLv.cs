//阵容中的一个怪物 (id 为 0 的位置为空)
[System.Serializable]
public class MonsterIdLv
{
	public int id;
	public int lv;
	public int step;
}
