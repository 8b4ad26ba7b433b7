using UnityEngine;

public class Move : MonoBehaviour
{
	float t;
	
	int n, n1;
	
	void Start()
	{
		t = 0;
	}
	
	void OnGUI()
	{
		// Once a second, shows the frames counted since the last sample.
		if (t + 1 < Time.time)
		{
			t = Time.time;
			
			int a = n;
			n = Time.frameCount;
			n1 = n - a;
		}
		GUI.skin.label.fontSize = Screen.height/15;
		GUI.Label (new Rect(Screen.width/2,Screen.height/8, 400, 400),n1.ToString());
	}
}
