/*
 * One hero table row; GameManager uses its quality, skill ids and base stats.
 */
using System.Collections.Generic;

//英雄表
[System.Serializable]
public class HeroInfo
{
	public int id;
	public string name;
	public string titletext;
	public string note;
	public string icon;
	//技能语音，"0" 为无
	public string skillsound;
	public Quality quality;
	//三个技能的 id
	public List<int> skilllist = new List<int>();
	//1 级 1 星的属性
	public int hp;
	public int att;
	public int def;
	public int speed;
}
