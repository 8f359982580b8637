//加成属性的说明
[System.Serializable]
public class AdditionInfo
{
	/// <summary>
	/// Selects which of the AdditionType bonuses des describes.
	/// </summary>
	public AdditionType type;
	public string des;
}
