// Stand-in for Google Play Games plug-in for Unity: PlayGamesPlatform (sign-in and cloud).
// This is a stand-in: nothing reaches Google; the saved-game client keeps saved games in a folder
// under Application.persistentDataPath (see SavedGameFolderClient).
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;

        private readonly ISavedGameClient savedGameClient = new SavedGameFolderClient();

        private PlayGamesPlatform()
        {
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        // Saved games open only when the configuration given to InitializeInstance enabled them.
        internal static bool SavedGamesEnabled
        {
            get { return configuration != null && configuration.IsEnablingSavedGames; }
        }

        public ISavedGameClient SavedGame
        {
            get { return savedGameClient; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            PlayGamesPlatform.configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }
    }
}
