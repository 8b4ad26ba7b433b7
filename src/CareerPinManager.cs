/*
 * Scene singleton, set in Start, with the pin materials and the power gap up to which a career
 * ranks as hard.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CareerPinManager : MonoBehaviour {
    public static CareerPinManager instance;
    public ObscuredInt powerUntilHardCareer;
    [Space(10)]
    public Material passedMissionMat;
    public Material easyMissionMat;
    public Material hardMissionMat;
    public Material superHardMissionMat;

    void Start() {
        instance = this;
    }
}
