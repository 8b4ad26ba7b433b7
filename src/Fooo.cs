/*
 * Every x seconds, even in the editor, gives the attached Cloth a new random acceleration and
 * stiffness.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class Fooo : MonoBehaviour {
    Cloth fabric;
    public float z;
    public float y;
    public float x;
    float lastChange;

 
	void Start () {
        fabric = GetComponent<Cloth>();
	}
 
	void Update () {
        // lastChange starts at 0, so the first change comes once Time.time passes x.
        if (lastChange + x < Time.time)
        {
            // Pushes along x between 0 and y and along z between -z and z.
            fabric.randomAcceleration = new Vector3(Random.Range(0, y), 0, Random.Range(-z, z));
            fabric.bendingStiffness = Random.Range(0.3f, 1);
            fabric.stretchingStiffness = Random.Range(.3f, 1);
            lastChange = Time.time;
        }    
	}
}
