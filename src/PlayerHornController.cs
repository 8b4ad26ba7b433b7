using UnityEngine;

/// <summary>
/// controls player horn
/// </summary>
public class PlayerHornController : MonoBehaviour
{
    public bool isActive;

    public LayerMask rayCastLayerMask;
	// Use this for initialization
	void Start ()
    {
        rayCastLayerMask = LayerMask.GetMask("Opponent");
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// this function called when player press on horn btn
    /// </summary>
    /// <param name="distance"></param>
    public void btnHorn_Cliked(float distance)
    {
        this.isActive = true;
        RaycastHit hit;

        // Only colliders on the Opponent layer within the given distance straight ahead are hit.
        if (Physics.Raycast(this.transform.position, this.transform.forward, out hit, distance, this.rayCastLayerMask))
        {
            Debug.Log("Bogh Detected");
            // The AI component is looked for on the root, so a hit on any child collider of an
            // opponent still counts.
            AIController ai = hit.transform.root.GetComponent<AIController>();
            if (ai)
            {
                Debug.Log("Bogh Applied");
                ai.setChangeLine();
            }
        }
    }

    /// <summary>
    /// sets is active prop to false
    /// </summary>
    public void SetHornDeactive()
    {
        this.isActive = false;
    }
}
