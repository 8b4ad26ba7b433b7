// Stand-in for Google Play Games plug-in for Unity: types named by the plug-in fragments in
// src/GooglePlayGames (IClientImpl, RealtimeMPData). This is a stand-in: plain declarations so the
// fragments compile; nothing uses them.
namespace GooglePlayGames
{
    public interface TokenClient
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
    }

    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
