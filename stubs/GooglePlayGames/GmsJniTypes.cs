// Stand-in for the Google Play services JNI wrappers that ship with the Google Play Games plug-in
// (Com.Google.Android.Gms.*): the types named by the fragments in src/Com. This is a stand-in:
// plain declarations so the fragments compile; nothing uses them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public interface PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
