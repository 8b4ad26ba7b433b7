/*
 * Every iteration seconds, gives the flag cloth a new random wind and stiffness so that it keeps
 * moving.
 */
using UnityEngine;

public class FlagWind : MonoBehaviour {
    private Cloth c;
    public float zWind;
    public float xWind;
    public float iteration;
    private float lastChange;
    // Use this for initialization
    void Start() {
        c = GetComponent<Cloth>();
    }

    // Update is called once per frame
    void Update() {
        // While the cloth is disabled, for example by MapOptimezer on low, no new values are
        // drawn. The wind is applied as soon as the cloth is enabled again.
        if (lastChange + iteration < Time.time) {
            if (c.enabled) {
                // The x wind is never negative; only the z wind can point either way.
                c.randomAcceleration = new Vector3(Random.Range(0, xWind), 0, Random.Range(-zWind, zWind));
                c.bendingStiffness = Random.Range(0.3f, 1);
                c.stretchingStiffness = Random.Range(0.3f, 1);
                lastChange = Time.time;
            }
        }
    }
}
