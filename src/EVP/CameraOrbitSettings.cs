/*
 * Groups an orbiting camera's tunable values into a serializable class that appears as a nested
 * Inspector block, with Space attributes separating the groups. The values cover starting
 * distance, orbit and zoom speeds, vertical-angle and distance limits, and damping.
 */
#pragma warning disable 414

using UnityEngine;


namespace EVP
{
    [System.Serializable]
    public class CameraOrbitSettings
    {
        public float distance = 10.0f;

        //Orbit Settings
        [Space(5.0f)]
        public float horizontalSpeed = 5.0f;
        public float verticalSpeed = 2.5f;
        public float distanceSpeed = 10.0f;
        
        //Orbit Limits
        [Space(5.0f)]
        public float minVerticalAngle = -20.0f;
        public float maxVerticalAngle = 80.0f;
        public float minDistance = 5.0f;
        public float maxDistance = 50.0f;

        //Orbit Damping
        [Space(5.0f)]
        public float orbitDamping = 4.0f;
        public float distanceDamping = 4.0f;

    }
}
