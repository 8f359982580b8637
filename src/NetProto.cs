// The network protocol's namespace, imported by the game; it declares no messages.
namespace NetProto
{
    /// <summary>
    /// Empty type, present only so the namespace exists for using directives.
    /// </summary>
    internal static class NetProtoNamespace { }
}
