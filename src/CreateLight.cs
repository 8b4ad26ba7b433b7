/*
 * Once, until created is cleared, clones l numberOfLights times along z, lightDistance apart,
 * under a new empty parent; it also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]

public class CreateLight : MonoBehaviour
{
	public GameObject l;
	public float lightDistance = 47.85f;
	public bool created;
	public int numberOfLights;

	void Update()
	{
		float z = 0;
		if (l != null && !created) 
		{
			GameObject go = new GameObject ();

			for (int i = 0; i < numberOfLights; i++) 
			{
				Vector3 pos = l.transform.position;

				// The first copy keeps l's z; at 47.85 the third is 95.7 further.
				pos.z += z;
				z += lightDistance;

				GameObject g = Instantiate (l, pos, l.transform.localRotation);
				g.transform.parent = go.transform;
			}
			created = true;
		}
	}
}
