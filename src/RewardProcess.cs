//领取奖励的一步，由 ShowAllRewardManager 逐个展示
public class RewardProcess
{
	public RewardActionType actiontype;
	public Reward rewarddata;
	//升星前的英雄 / 装备
	public HeroSave herosave;
	public EquipSave equipsave;
	/// <summary>
	/// Stars gained: step difference for heroes, reward count for equipment.
	/// </summary>
	public int UpCount;
	public int heroskillid;
}
