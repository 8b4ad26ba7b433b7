using UnityEngine;

public class OneWayPlayerScoreBoard : BaseBoard {

	public override void Start()
	{
		base.Start ();
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Button handler that adds one item through the base board.
	/// </summary>
	public void btnAddClick()
	{
		AddItem();
	}
}
