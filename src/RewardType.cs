//奖励类型；某类碎片 (ArmsEquipPiece...) 的 id 为品质，领取时随机为该类该品质的一件装备的碎片
public enum RewardType
{
	Coin = 1,
	Diamond = 2,
	Power = 3,
	Hero = 4,
	Equip = 5,
	EquipPiece = 6,
	/// <summary>
	/// Types 7 to 9 become EquipPiece in ToGetReward before anything is applied.
	/// </summary>
	ArmsEquipPiece = 7,
	ArmorEquipPiece = 8,
	OrnamentsEquipPiece = 9,
}
