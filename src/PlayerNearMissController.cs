/*
 * Reports one near miss per enable. The first collider whose root is tagged PlayerCar sends its
 * side and the time to IngameMenu, and OnEnable re-arms it.
 */
using UnityEngine;

public class PlayerNearMissController : MonoBehaviour 
{
	public BoxCollider oppCollider;
	private bool trigged;

	private void OnEnable()
	{
		trigged = false;
	}

	private void OnTriggerEnter (Collider c)
	{
		if (c.transform.root.CompareTag ("PlayerCar") && !trigged) 
		{
			bool rightSide = true;

			if (c.transform.root.position.x < transform.root.position.x)
				rightSide = false;

			if (IngameMenu.instance != null)
				IngameMenu.instance.AddNearMissScore (rightSide, Time.time);
			trigged = true;
		}
	}
}
