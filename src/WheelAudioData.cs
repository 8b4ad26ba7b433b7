using DG.Tweening;
using EVP;
using UnityEngine;

//This script is responsible for holding the Wheel Data for the sound effects of a wheel
public class WheelAudioData
{
    /// <summary>
    /// Plain data, not a component. Each wheel keeps its own instance between sound updates.
    /// </summary>
    public float lastDownforce;
    public float lastWheelBumpTime;
}
