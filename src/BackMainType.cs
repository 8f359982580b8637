//从其他场景返回主界面的方式
public enum BackMainType
{
	/// <summary>
	/// SetStage presets LEVELLOSE, AILOSE or GUIDE, so leaving mid-battle counts as a loss.
	/// </summary>
	ROOT,
	LEVELWIN,
	LEVELLOSE,
	AIWIN,
	AILOSE,
	TRAIN,
	Hero,
	Equip,
	EquipNotIn,
	GUIDE,
}
