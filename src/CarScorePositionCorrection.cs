/*
 * Every frame, keeps this element on the screen projection of scoreWorldPos, using the z that
 * point had at Awake.
 */
using UnityEngine;

public class CarScorePositionCorrection : MonoBehaviour {

	public Transform scoreWorldPos;
	float zPos;

	void Awake()
	{
		zPos = scoreWorldPos.position.z;
		SetPosition();
	}

	void Start () 
	{	
		SetPosition();
	}

	void Update()
	{
		SetPosition();
	}

	void SetPosition()
	{
		var endPos = scoreWorldPos.position;
		endPos.z = zPos;
		transform.position = Camera.main.WorldToScreenPoint (endPos);
	}
}
