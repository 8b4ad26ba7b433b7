/*
 * Scene singleton, set in Start, that holds the check point prefab and the delay before career
 * timers start. CreateCheckPoint clones the prefab at the given z distance with x and y at zero,
 * and flags the finish line.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CareerManager : MonoBehaviour {
    public static CareerManager instance;
    public GameObject checkPoint;
    public ObscuredFloat timeBeforeTimerStart = 2.5f;
    // Use this for initialization
    void Start() {
        instance = this;
    }

    public void CreateCheckPoint(bool isFinal, float distance) {
        GameObject checkPointClone =
            Instantiate<GameObject>(checkPoint);
        Vector3 finalLocation = Vector3.zero;
        finalLocation.z = distance;
        checkPointClone.transform.position = finalLocation;
        if (isFinal) {
            checkPointClone.GetComponent<CareerCheckPoint>().isFinalCkeckPoint = true;
        }
    }
}
