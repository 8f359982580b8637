/// <summary>
/// A Role subclass that declares no members of its own.
/// </summary>
public class Hero : Role
{
}
