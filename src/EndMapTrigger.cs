/*
 * Between enables, n lets OnTriggerEnter111 call MapTiler.mt.NextMapInstantiate at most once, and
 * only for the player car.
 */
using UnityEngine;

public class EndMapTrigger : MonoBehaviour
{
	public int n;

	void OnTriggerEnter111(Collider c)
	{
		if (c.transform.root.tag == "PlayerCar")
		{
			if (n > 0)
				return;

			n++;
			Debug.Log("EndMap Applied");
			if (MapTiler.mt)
			{
				MapTiler.mt.NextMapInstantiate();
			}
		}
	}

	void OnEnable()
	{
		n = 0;
	}
}
