// Stand-in for Edy's Vehicle Physics (EVP) Wheel: one wheel of a vehicle as set in the inspector.
// This is a stand-in: it only holds the wheel's settings the game reads.
using UnityEngine;

namespace EVP
{
    [System.Serializable]
    public class Wheel
    {
        public WheelCollider wheelCollider;
        public Transform wheelTransform;
        public bool steer;
        public bool drive;
        public bool brake;
    }
}
