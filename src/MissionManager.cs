/*
 * Keeps one mission-pack GameObject alive across scene loads and forwards calls to the MissionBase
 * components on it. LoadMission instantiates the missionList entry at StaticValues.missionNumber.
 * LoadNextMissionPack advances and persists that index, clears stored mission data, loads the new
 * pack and, two frames later, has the player score set up for it. The remaining methods fetch the
 * components from the current object to save, reload or check completion, and do nothing or return
 * null or false when no pack is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    public List<AssetLoader> missionList;
    private GameObject mission;
    /// <summary>
    /// Index of the pack currently instantiated. Starting at -1 lets the first LoadMission with
    /// index 0 go ahead.
    /// </summary>
    private int loadedMissionNumber = -1;

    // Use this for initialization
    void Start()
    {
    }

    public void ForceSavePatialMissions()
    {
        // Null when no pack is loaded, in which case nothing is saved.
        MissionBase[] allMission = GetCurrentMissions();

        if (allMission == null)
            return;

        foreach (var m in allMission)
        {
            m.ForceSavePartialData();
        }
    }

    public void ReloadMissions()
    {
        if (mission)
        {
            MissionBase[] allMission = mission.GetComponents<MissionBase>();

            foreach (var m in allMission)
            {
                m.ReloadMission();
            }
        }
    }

    public void LoadMission()
    {
        // Loads only for a higher index, so repeated calls with the same number keep the existing
        // object and its state.
        if (StaticValues.missionNumber > loadedMissionNumber)
        {
            if (mission)
                DestroyImmediate(mission);


            int missionNumber = StaticValues.missionNumber;

            loadedMissionNumber = missionNumber;
            mission = Instantiate(missionList[missionNumber].GetAsset<GameObject>());
            // Removes the suffix that Instantiate adds, so the object carries the prefab's name.
            mission.name = mission.name.Replace("(Clone)", "");

            DontDestroyOnLoad(mission);


        }
    }

    public void LoadNextMissionPack()
    {
        // Example: with 3 packs and missionNumber 1, 3 > 2 holds and the index moves to 2. At 2, 3
        // > 3 fails and nothing happens.
        if (missionList.Count > StaticValues.missionNumber + 1)
        {
            StaticValues.missionNumber++;
            StaticValues.UpdateData("l", StaticValues.missionNumber.ToString());

            ExecDbQuery.EraseMissionData();

            LoadMission();

            StartCoroutine(LoadNextMissionPackHandler());
        }

    }

    private IEnumerator LoadNextMissionPackHandler()
    {
       
        // Waiting two frames lets the newly instantiated components run their Start before
        // SetMissionPlayerScore is called.
        yield return null;
        yield return null;

        if (PlayerScore.instance != null)
            PlayerScore.instance.SetMissionPlayerScore();
    }



    public bool ExistAnotherMissionPack()
    {
        if (missionList.Count > StaticValues.missionNumber + 1)
        {
            return true;
        }
        return false;
    }

    public bool IsMissionPackCompleted()
    {
        if (mission)
        {
            MissionBase[] allMission = mission.GetComponents<MissionBase>();

            foreach (var m in allMission)
            {
                if (!m.IsMissionCompleted())
                {
                    return false;
                }
            }

            // A pack object with no MissionBase components also counts as completed, since the
            // loop has nothing to reject.
            return true;
        }

        return false;
    }

    public void CheckForDisplayMissionPackComplete()
    {
        if (IsMissionPackCompleted())
        {
            // The pack number is shown one-based, so index 0 displays as 1.
            GameManager.windowManager.ShowMission("مجموعه مأموریت " + (StaticValues.missionNumber + 1) + " انجام شد.", "اتمام مجموعه مأموریت");
        }
    }

    public void ShowMissionPackCompleted()
    {
        GameManager.windowManager.ShowMission("مجموعه مأموریت " + (StaticValues.missionNumber + 1) + " انجام شد.", "اتمام مجموعه مأموریت");

    }

    public MissionBase[] GetCurrentMissions()
    {
        if (mission)
        {
            return mission.GetComponents<MissionBase>();
        }

        return null;
    }

    public void SetMissionComplete(MissionBase mission)
    {
    }
}
