// Stand-in for the Google Play Games saved-game client (the cloud copy of a saved game).
// This is a stand-in: saved games are kept in Application.persistentDataPath + "/SavedGames/":
// "<filename>.data" holds the binary data, "<filename>.meta" the played time (first line, in
// ticks) and the description (the rest). Callbacks are invoked synchronously. One device, so there
// is never a conflict and the conflict callback is never called.
using System;
using System.Globalization;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    internal class SavedGameFolderClient : ISavedGameClient
    {
        // The folder saved games are kept in.
        internal static string Folder
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "SavedGames"); }
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Open(filename, callback);
        }

        public void OpenWithManualConflictResolution(string filename, DataSource source,
            bool prefetchDataOnConflict, ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            Open(filename, completedCallback);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            FolderMetadata game = (FolderMetadata)metadata;
            string dataPath = DataPath(game.Filename);
            byte[] data = File.Exists(dataPath) ? File.ReadAllBytes(dataPath) : new byte[0];
            completedCallback(SavedGameRequestStatus.Success, data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // Unlike the plug-in, which answers BadInputError for metadata that is not open, this
            // stub writes for any metadata this client created, and only a cast failure stops
            // metadata from elsewhere.
            FolderMetadata game = (FolderMetadata)metadata;
            TimeSpan playedTime = updateForMetadata.UpdatedPlayedTime ?? game.TotalTimePlayed;
            string description = updateForMetadata.UpdatedDescription ?? game.Description;

            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(DataPath(game.Filename), updatedBinaryData);
            WriteMeta(game.Filename, playedTime, description);

            callback(SavedGameRequestStatus.Success, new FolderMetadata(game.Filename, playedTime, description));
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            FolderMetadata game = (FolderMetadata)metadata;
            File.Delete(DataPath(game.Filename));
            File.Delete(MetaPath(game.Filename));
        }

        // Opens the saved game, creating an empty one (no data, no played time) when absent.
        private static void Open(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The plug-in rejects an invalid filename with BadInputError before opening; this stub
            // checks no filename, so any string, even one with path separators, goes straight into
            // the file paths.
            if (!PlayGamesPlatform.SavedGamesEnabled)
            {
                callback(SavedGameRequestStatus.InternalError, null);
                return;
            }
            Directory.CreateDirectory(Folder);
            if (!File.Exists(DataPath(filename)))
            {
                File.WriteAllBytes(DataPath(filename), new byte[0]);
                WriteMeta(filename, TimeSpan.Zero, string.Empty);
            }

            TimeSpan playedTime = TimeSpan.Zero;
            string description = string.Empty;
            ReadMeta(filename, out playedTime, out description);
            callback(SavedGameRequestStatus.Success, new FolderMetadata(filename, playedTime, description));
        }

        private static string DataPath(string filename)
        {
            return Path.Combine(Folder, filename + ".data");
        }

        private static string MetaPath(string filename)
        {
            return Path.Combine(Folder, filename + ".meta");
        }

        private static void WriteMeta(string filename, TimeSpan playedTime, string description)
        {
            File.WriteAllText(MetaPath(filename),
                playedTime.Ticks.ToString(CultureInfo.InvariantCulture) + "\n" + (description ?? string.Empty));
        }

        private static void ReadMeta(string filename, out TimeSpan playedTime, out string description)
        {
            playedTime = TimeSpan.Zero;
            description = string.Empty;
            string path = MetaPath(filename);
            if (!File.Exists(path))
            {
                return;
            }
            string text = File.ReadAllText(path);
            int newline = text.IndexOf('\n');
            string first = newline < 0 ? text : text.Substring(0, newline);
            long ticks;
            if (long.TryParse(first.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                playedTime = TimeSpan.FromTicks(ticks);
            }
            if (newline >= 0)
            {
                description = text.Substring(newline + 1);
            }
        }

        private class FolderMetadata : ISavedGameMetadata
        {
            internal FolderMetadata(string filename, TimeSpan totalTimePlayed, string description)
            {
                Filename = filename;
                TotalTimePlayed = totalTimePlayed;
                Description = description;
            }

            internal string Filename { get; private set; }
            internal string Description { get; private set; }

            public TimeSpan TotalTimePlayed { get; private set; }
        }
    }
}
