using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source to be used when loading achievements or leaderboard scores.
    /// </summary>
    public enum DataSource
    {
        /// <summary>Load the data from cache or network. Reads cache first.</summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Load the data only from the network.
        /// </summary>
        ReadNetworkOnly
    }
}
