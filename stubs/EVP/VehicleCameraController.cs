// Stand-in for Edy's Vehicle Physics (EVP) VehicleCameraController: the chase / first-person
// camera rig of the vehicle. This is a stand-in: it holds the settings the game sets; it does not
// move the camera.
using UnityEngine;

namespace EVP
{
    [System.Serializable]
    public class CameraSmoothFollowSettings
    {
        public float distance;
        public float height;
        public float viewHeightRatio;
        public bool followVelocity;
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public CameraSmoothFollowSettings smoothFollowSettings = new CameraSmoothFollowSettings();
        public Transform targetFixedPosition;
    }
}
