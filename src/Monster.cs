/// <summary>
/// Battle role used for monsters; it adds nothing to Role.
/// </summary>
public class Monster : Role
{
}
