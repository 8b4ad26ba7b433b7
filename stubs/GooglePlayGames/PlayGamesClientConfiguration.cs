// Stand-in for Google Play Games plug-in for Unity: PlayGamesClientConfiguration and its Builder.
// This is a stand-in: the configuration only records what was enabled.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration(Builder builder)
        {
            IsEnablingSavedGames = builder.SavedGamesEnabled;
        }

        internal bool IsEnablingSavedGames { get; private set; }

        public class Builder
        {
            internal bool SavedGamesEnabled { get; private set; }

            public Builder EnableSavedGames()
            {
                SavedGamesEnabled = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
