/*
 * Both coroutines yield once and finish, and Start is empty, so the component does no work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameAnalytics : MonoBehaviour {

	private bool getAnalytic = false;
	
	void Start()
	{
	}
	
	IEnumerator SendAnalyticsData()
	{
		yield return null;
	}
	
	IEnumerator GetAnalitycsData()
	{
		yield return null;
	}
}
