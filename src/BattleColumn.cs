public enum BattleColumn
{
    /// <summary>
    /// AddRole maps slots 1–3 to FRONT, 4–6 to MIDDLE and 7–9 to BACK.
    /// </summary>
    FRONT,
    MIDDLE,
    BACK,
    NONE
}
