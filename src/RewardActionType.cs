//领取奖励时逐步展示的动作
public enum RewardActionType
{
	Get,
	GetNew,
	/// <summary>
	/// Added by ApplyReward only when a Hero reward raises the step.
	/// </summary>
	HeroUpStep,
	NewHeroSkill,
	EquipPieceCompose,
	EquipUpStep,
}
