//图鉴表
[System.Serializable]
public class DicInfo
{
	public int heroid;
	public string attackType;
	public string damageType;
	//1 星、2 星、5 星开启的故事
	public string story1;
	public string story2;
	public string story3;
}
