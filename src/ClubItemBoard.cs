using UnityEngine;

public class ClubItemBoard : BaseBoard {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
