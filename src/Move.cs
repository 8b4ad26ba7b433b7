/*
 * Draws a frames-per-second counter near the top centre of the screen, sampled about once a second
 * as the change in Time.frameCount.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
	float lastSampleTime;
	
	int lastFrameCount, framesPerSecond;
	
	void Start()
	{
		lastSampleTime = 0;
	}
	
	void OnGUI()
	{
		if (lastSampleTime + 1 < Time.time)
		{
			lastSampleTime = Time.time;
			
			int previousFrameCount = lastFrameCount;
			lastFrameCount = Time.frameCount;
			// The first sample counts every frame since startup, because lastFrameCount begins at
			// 0.
			framesPerSecond = lastFrameCount - previousFrameCount;
		}
		GUI.skin.label.fontSize = Screen.height/15;
		GUI.Label (new Rect(Screen.width/2,Screen.height/8, 400, 400),framesPerSecond.ToString());
	}
}
