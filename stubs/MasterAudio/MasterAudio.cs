// Stand-in for DarkTonic.MasterAudio (audio plug-in): the namespace that the game imports; nothing in it is used.
namespace DarkTonic.MasterAudio
{
    public static class MasterAudioNamespace { }
}
