/// <summary>
/// Marks a role as a hero or a monster.
/// </summary>
public enum RoleType
{
    HERO,
    MONSTER
}
