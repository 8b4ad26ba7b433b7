/*
 * Whenever Start runs, even in the editor, widens the attached BoxCollider by 0.15 along x.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class Foo : MonoBehaviour {
	void Start () {
		BoxCollider b = GetComponent<BoxCollider>();
        Vector3 s = b.size;
        s = new Vector3(s.x+.15f, s.y , s.z);
        b.size = s;
	}
}
