//角色属性
public class Attribute
{
	public int maxhp;
	/// <summary>
	/// BattleManager counts a role with hp at or below 0 as dead.
	/// </summary>
	public int hp;
	public int att;
	public int def;
	public int speed;
	public int fightpower;
	//战斗中造成的伤害
	public int dps;
}
