using UnityEngine;

public class ObjectBuilderScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only writes a log line. Nothing is built.
	/// </summary>
	public void BuildObject()
	{
		Debug.Log("Script");
	}

}
