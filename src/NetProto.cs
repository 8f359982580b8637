// The network protocol's namespace, imported by the game; no message of it is used yet.
namespace NetProto
{
    internal static class NetProtoNamespace { }
}
