//选择战娘界面的用途
public enum ChooseHeroType
{
	/// <summary>
	/// Members take the default values 0, 1 and 2 in order.
	/// </summary>
	TEAM,
	TRAIN,
	DIRCHOOSE,
}
