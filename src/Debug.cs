/*
 * Shadows UnityEngine.Debug for unqualified calls: only LogInfo and LogException reach the
 * console, and LogException logs just the message as an error; Log, LogWarning, LogError and
 * DrawLine do nothing.
 */
using UnityEngine;

public static class Debug 
{
	public static void LogInfo (string message, UnityEngine.Object obj = null)
	{
		UnityEngine.Debug.Log(message, obj);
	}

	public static void Log (object message)
	{

	}

	public static void LogWarning (string message,UnityEngine.Object obj = null)
	{

	}

	public static void LogError (string message,UnityEngine.Object obj = null)
	{

	}

	/// <summary>
	/// Draws nothing, like Log.
	/// </summary>
	public static void DrawLine (Vector3 start, Vector3 end)
	{

	}

	public static void LogException (System.Exception e)
	{
		UnityEngine.Debug.LogError (e.Message);
	}
}
