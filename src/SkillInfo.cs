//技能表
[System.Serializable]
public class SkillInfo
{
	public int id;
	public string name;
	public string icon;
	public string note;
	//开启需要的等级和星级
	public int unlocklv;
	public int unlockstep;
	//攻击力百分比
	public int attackpercent;
	//技能效果的 CustomSkill 类名 (PigCrash, Tornado, WindWheel)，空为直接攻击
	public string customskill;
}
