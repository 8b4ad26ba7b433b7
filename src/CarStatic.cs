using UnityEngine;

/// <summary>
/// Fixed specifications for one car. Values set in the inspector replace these field defaults.
/// </summary>
public class CarStatic : MonoBehaviour
{
    #region ~ Car Properties ~

    /// <summary>
    /// we should edit these values in here
    /// </summary>
    public float[] gearRatio;
    public float finalDrive;
    public float tireWidth = 0.22f;
    public float rimRadius = 0.34f;
    public float wheelsY = 0.12f;
    public int redLineRPM = 7300;
    public float nitroAffect = 1.0f;

    /// <summary>
    /// car weight in kilo gram
    /// </summary>
    public int carWeight = 1000;

    /// <summary>
    /// car size
    /// </summary>
    public float carWidth = 1f;
    public float carLength = 4.5f;
    #endregion
}
