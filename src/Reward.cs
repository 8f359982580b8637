//奖励：金币、钻石、体力 (id 0)，英雄、装备、装备碎片 (id 为英雄或装备 id)，某类碎片 (id 为品质)
[System.Serializable]
public class Reward
{
	public RewardType type;
	public int id;
	public int count;

	public Reward()
	{
	}

	public Reward(RewardType _type, int _id, int _count)
	{
		type = _type;
		id = _id;
		count = _count;
	}

	/// <summary>
	/// Builds a display line. Hero and equip types look up the name by id, so the id must exist in
	/// those tables. Any type not listed falls through to the accessory-piece text.
	/// </summary>
	public string GetDescribe()
	{
		LocalData local = GameManager.GetInstance().localdata;
		switch (type) {
		case RewardType.Coin:
			return "金币x" + count;
		case RewardType.Diamond:
			return "钻石x" + count;
		case RewardType.Power:
			return "体力x" + count;
		case RewardType.Hero:
			// Hero rewards show only the name, without the count.
			return local.GetHeroInfo(id).name;
		case RewardType.Equip:
			return local.GetEquipInfo(id).name;
		case RewardType.EquipPiece:
			return local.GetEquipInfo(id).name + "碎片x" + count;
		case RewardType.ArmsEquipPiece:
			return "武器碎片x" + count;
		case RewardType.ArmorEquipPiece:
			return "防具碎片x" + count;
		default:
			return "饰品碎片x" + count;
		}
	}

	/// <summary>
	/// Only currency, hero and equip types have an icon; every other type returns an empty string.
	/// </summary>
	public string GetIconUrl()
	{
		LocalData local = GameManager.GetInstance().localdata;
		switch (type) {
		case RewardType.Coin:
			return "ui://Lib/UI_ZJM_jb";
		case RewardType.Diamond:
			return "ui://Lib/UI_ZJM_zs";
		case RewardType.Power:
			return "ui://Lib/UI_ZJM_tl";
		case RewardType.Hero:
			return "ui://Lib/" + local.GetHeroInfo(id).icon;
		case RewardType.Equip:
		case RewardType.EquipPiece:
			return "ui://Lib/" + local.GetEquipInfo(id).icon;
		default:
			return string.Empty;
		}
	}
}
