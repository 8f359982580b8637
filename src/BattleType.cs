/// <summary>
/// Battle kind: level stage, AI arena fight (set by AIReadyPanel), or guide.
/// </summary>
public enum BattleType
{
    LEVEL,
    AI,
    GUIDE
}
