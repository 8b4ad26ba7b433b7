/*
 * Shows queued window prefabs and mission-complete popups one at a time per queue. ShowWindow and
 * ShowMission only enqueue. Update instantiates the next item once the previous instance of the
 * same kind has been destroyed, so a window and a mission popup can be on screen together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowManager : MonoBehaviour {

    public GameObject missionCompletedWindow;

    private GameObject window;
    private GameObject mission;

    /// <summary>
    /// True while a window is waiting in the queue or the last shown one still exists.
    /// </summary>
    public bool ExistWindowInQueue() {
        if (windowQueue.Count > 0 || window !=null)
            return true;
        else
            return false;
    }

    private void Start()
    {
    }

    private void Update()
    {

        // Unity's null check treats a destroyed window as null, so the next queued prefab appears
        // once the current one is destroyed.
        if (windowQueue.Count > 0 && window == null)
            ShowWindowOnScreen((GameObject)windowQueue.Dequeue());

        if (missionQueue.Count > 0 && mission == null)
            ShowMissionOnScreen((MissionData)missionQueue.Dequeue());
    }

    void ShowWindowOnScreen(GameObject window) {
        this.window = Instantiate(window);
    }

    private Queue windowQueue = new Queue();
    public void ShowWindow(GameObject window) {
        windowQueue.Enqueue(window);
    }

    private class MissionData
    {
        public string header;
        public string description;
    }

    private Queue missionQueue = new Queue();
    /// <summary>
    /// header defaults to an empty string. Both values are later passed to the popup's
    /// SetWindowData, with the description first.
    /// </summary>
    public void ShowMission(string descriptionValue, string headerValue = "") {

        MissionData md = new MissionData() {
            description = descriptionValue,
            header = headerValue
        };

        missionQueue.Enqueue(md);
    }

    void ShowMissionOnScreen(MissionData data) {
        mission = Instantiate(missionCompletedWindow);

        mission.GetComponent<MissionCompleteWindow>().SetWindowData(data.description,data.header);
    }
}
