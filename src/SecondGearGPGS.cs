/*
 * Holds a constant achievement id string for Google Play Games.
 */
using UnityEngine;

public static class SecondGearGPGS
{

	public const string achievement_test = "ACHIEVEMENT_ID_PLACEHOLDER";
}
