//公告
public class Annouce
{
	/// <summary>
	/// AnnoucePanel shows title, then a newline, then content.
	/// </summary>
	public string title;
	public string content;
}
