//装备加成的属性
public enum AdditionType
{
	/// <summary>
	/// Values start at 1, so a default 0 matches no member.
	/// </summary>
	Att = 1,
	Def = 2,
	Life = 3,
	Speed = 4,
}
