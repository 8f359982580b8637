//装备在某星级的加成
public class EquipAddition
{
	/// <summary>
	/// Built per star step by GameManager.GetEquipAddition, through EquipSave.GetAddition.
	/// </summary>
	public AdditionType type;
	public int value;
	public AdditionInfo info;
}
