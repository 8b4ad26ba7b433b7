/*
 * Syncs the local save file with Google Play Games saved games. Awake sets the singleton and
 * activates the platform with saved games enabled. AuthenticateGoogle must succeed before Save,
 * Load or DeleteSavedGame do anything. Save opens the cloud slot and then commits the local file's
 * bytes tagged with the local total play time. Load opens the same slot, downloads only when the
 * cloud play time is ahead, and overwrites the local file. The writting and reading flags stay set
 * from each request until its last callback, so overlapping saves or loads are dropped.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System.Linq;
using System;

public class CloudSave : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one reachable here.
    /// </summary>
    public static CloudSave instance;
    public bool authenticated;
    /// <summary>
    /// canNotConnect is set only when authentication fails, and nothing in this class clears it.
    /// </summary>
    public bool writting, reading, canNotConnect;
    PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();

    private void Awake() {
        instance = this;

        // Activation has to happen before Social.localUser is used, so that authentication goes
        // through Play Games.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();
    }

    public void AuthenticateGoogle() {
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                authenticated = true;
                Debug.Log("google authenticated");
                Debug.Log(Social.localUser.id + " " + Social.localUser.userName);
            } else {
                canNotConnect = true;
            }
        });
    }

    public void Save() {
        OpenSavedGameForWrite("SecondGearTraffic");
    }

    public void Load() {
        OpenSavedGameForRead("SecondGearTraffic");
    }

    /// <summary>
    /// A side with no data loses to the side that has data. When both sides have data, the one with
    /// the longer total play time wins, and a tie keeps the original. For example, 3600 s against
    /// 3500 s keeps the original.
    /// </summary>
    private void OnSavedGameConfilicted(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData) {
        if (originalData == null) {
            resolver.ChooseMetadata(unmerged);
        } else if (unmergedData == null) {
            resolver.ChooseMetadata(original);
        } else {
            if (original.TotalTimePlayed.TotalSeconds >= unmerged.TotalTimePlayed.TotalSeconds) {
                resolver.ChooseMetadata(original);
            } else {
                resolver.ChooseMetadata(unmerged);
            }
        }
    }

    private void OpenSavedGameForWrite(string filename) {
        // Set before the async open, so a second call waits until the first save ends.
        if (!authenticated || writting) { return; }
        writting = true;

        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
        saveGame.OpenWithManualConflictResolution(filename, DataSource.ReadCacheOrNetwork, true, OnSavedGameConfilicted, OnSavedGameOpenedForWrite);
    }

    public void OnSavedGameOpenedForWrite(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            writting = true;
            // Uploads the entire local save file as raw bytes. The stored play time is what lets
            // Load and the conflict resolver compare copies later.
            string path = Application.persistentDataPath + "/torberix.jam";
            SaveGame(game, System.IO.File.ReadAllBytes(path), TimeSpan.FromSeconds(StaticValues.GetTotalGamingTime()));
        } else {
            Debug.Log(status.ToString());
            writting = false;
        }
    }

    void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        // The description embeds the device's local clock time at the moment of the commit.
        builder = builder
        .WithUpdatedPlayedTime(totalPlaytime)
        .WithUpdatedDescription("Saved game at " + System.DateTime.Now);

        SavedGameMetadataUpdate updatedMetadata = builder.Build();
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }

    /// <summary>
    /// The flag is cleared whether or not the commit succeeds, so a failed save can be retried.
    /// </summary>
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            Debug.Log("game saved to google");
            writting = false;
        } else {
            Debug.Log(status.ToString());
            writting = false;
        }
    }

    public void OpenSavedGameForRead(string filename) {

        // The reading flag stays set through the open, the metadata check and the binary read.
        // Each exit path below clears it.
        if (!authenticated || reading) { return; }
        reading = true;
        Debug.Log("start reading from google");

        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
        saveGame.OpenWithManualConflictResolution(filename, DataSource.ReadCacheOrNetwork, true, OnSavedGameConfilicted, OnSavedGameOpenedForRead);
    }

    public void OnSavedGameOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            Debug.Log("google data readed");
            LoadGameData(game);
        } else {
            Debug.Log("google data not readed");
            Debug.Log(status.ToString());
            reading = false;
        }
    }

    void LoadGameData(ISavedGameMetadata game) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        TimeSpan ts = game.TotalTimePlayed;
        Debug.Log("timing = " + ts.TotalSeconds + " " + StaticValues.GetTotalGamingTime());
        // Downloads only when the cloud copy's play time is more than one second ahead of the
        // local total. For example, cloud 3602 s against local 3600 s reads; cloud 3600.5 s does
        // not.
        if (ts.TotalSeconds > StaticValues.GetTotalGamingTime() + 1) {
            savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
        } else {
            reading = false;
        }
    }

    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data) {
        if (status == SavedGameRequestStatus.Success) {
            // Any payload under 200000 bytes is ignored, so a small cloud file never replaces the
            // local one.
            if (data.Length < 200000) {
                Debug.Log("load saved game with zero byte");
                reading = false;
                return;
            }

            string path = Application.persistentDataPath + "/torberix.jam";
            // The old file is removed before the new bytes are written to the same path that Save
            // uploads from.
            if (System.IO.File.Exists(path)) {
                System.IO.File.Delete(path);
            }
            System.IO.File.WriteAllBytes(path, data);

            if (ExecDbQuery.dbAccess == null) {
                Debug.Log("where is the fucking dbAccess?");
            }
            // The database access held by ExecDbQuery is closed after the file underneath it has
            // been replaced.
            ExecDbQuery.dbAccess.Close();

            Debug.Log("game loaded from google");
        } else {
            Debug.Log("no available saved game " + status.ToString());
        }
        reading = false;
    }

    public void DeleteSavedGame(string filename) {
        if (!authenticated) { return; }

        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
        // Deletion uses automatic conflict resolution that keeps the copy with the longest play
        // time. The actual delete happens in the callback once the open succeeds.
        saveGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnDeleteSavedGame);
    }

    public void OnDeleteSavedGame(SavedGameRequestStatus status, ISavedGameMetadata game) {
        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
        // A failed open is ignored without any log or retry.
        if (status == SavedGameRequestStatus.Success) {
            saveGame.Delete(game);
        }

    }
}
