//装备类型，值即穿戴位置 (饰品占 3、4 两个位置)
public enum EquipType
{
	Arms = 1,
	Armor = 2,
	Ornaments = 3,
}
