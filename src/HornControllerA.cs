using UnityEngine;

public class HornControllerA : MonoBehaviour {
    public AudioSource horn;
    public bool repeat;
    public float repeatPoint;
    public float reapetEnd;

	// Use this for initialization
	void Start () {
        horn.Play();
	}
	
	// Update is called once per frame
	void Update () {
	    // Once playback passes reapetEnd it jumps back to repeatPoint, so a held horn loops the
	    // middle section instead of playing to the end.
	    if(repeat == true && horn.time>reapetEnd){
            horn.time = repeatPoint;
        }

        // Restarts the clip whenever it stops, so the horn sounds for as long as this component is
        // enabled.
        if (horn.isPlaying == false)
        {
            horn.Play();
        }
	}
}
