// Stand-in for Google Play Games plug-in for Unity: the saved-game API types
// (GooglePlayGames.BasicApi.SavedGame). This is a stand-in: see SavedGameFolderClient for where
// saved games are kept.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The plug-in also has timeout, authentication and bad-input statuses; this stub declares only
    /// these two.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
        InternalError = -2
    }

    /// <summary>
    /// The plug-in offers further strategies; this stub has just one.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    /// <summary>
    /// Unlike the plug-in's metadata, which also exposes filename, description and open state, this
    /// stub exposes only the played time.
    /// </summary>
    public interface ISavedGameMetadata
    {
        TimeSpan TotalTimePlayed { get; }
    }

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original,
        byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void OpenWithManualConflictResolution(string filename, DataSource source,
            bool prefetchDataOnConflict, ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void Delete(ISavedGameMetadata metadata);
    }

    // The changes a commit makes to a saved game's metadata.
    public class SavedGameMetadataUpdate
    {
        internal string UpdatedDescription { get; private set; }
        internal TimeSpan? UpdatedPlayedTime { get; private set; }

        private SavedGameMetadataUpdate(Builder builder)
        {
            UpdatedDescription = builder.description;
            UpdatedPlayedTime = builder.playedTime;
        }

        public class Builder
        {
            internal string description;
            internal TimeSpan? playedTime;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                playedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate(this);
            }
        }
    }
}
