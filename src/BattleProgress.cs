/// <summary>
/// Outcome of a battle: still fighting, won or lost.
/// </summary>
public enum BattleProgress
{
    FIGHT,
    WIN,
    LOSE
}
