using UnityEngine;

/// <summary>
/// The sound component of a car body. Car.AddNeededComponents moves it from the body onto the race
/// car's root and enables it there.
/// </summary>
public class CarSound : MonoBehaviour
{
}
