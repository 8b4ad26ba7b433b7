/*
 * Draws an editor-only cube sized x by y by z at this object.
 */
using UnityEngine;

public class CarGizmos : MonoBehaviour {

	public float x, y, z;
	public Color gizmosColor=Color.yellow;

	void OnDrawGizmos() {
		Gizmos.color = gizmosColor;
		Gizmos.DrawCube(this.transform.position, new Vector3(x, y, z));
	}
}
