/*
 * Adds a row through BaseBoard's AddItem and fills its LeaderBoardItem with a number and text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardController : BaseBoard {

	public override void Start () {
        base.Start();
	}
	
	void Update () {
	
	}

    public void AddNewItem(int number, string data)
    {
        GameObject item = AddItem();
        item.GetComponent<LeaderBoardItem>().SetItem(number, data);
    }
}
