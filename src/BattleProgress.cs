public enum BattleProgress
{
    LOSE
}
