using UnityEngine;

public class TireTrail : MonoBehaviour
{
    public Transform wheelTransform;        //Which wheels will spawn skids
    public Material trailMaterial;      //The skid mark material we use
    public float trailWidth = 0.3f;     //How wide is our skid mark
    /// <summary>
    /// Seconds a trail point lives before it fades.
    /// </summary>
    public float trailTime = 4f;
    public LayerMask layerMask;         //What layers to take into account for our raycast
    public int direction = 1;               //-1 for left, 1 for right wheel

    TrailRenderer tr;       //Our trail renderer component
    Color color = new Color(1, 1, 1, 1);
    CarDriveTrain drivetrain;
    Transform myTransform;
    Vector3 hitPoint;

    void Start()
    {
        tr = gameObject.AddComponent<TrailRenderer>();
        tr.sharedMaterial = tr.material = Instantiate(trailMaterial);
        tr.startWidth = trailWidth;
        tr.endWidth = 0;
        tr.time = trailTime;
        // Replaces any mask set in the Inspector with the Ground layer.
        layerMask = LayerMask.GetMask("Ground");
        color = tr.material.color;
        // Alpha above 1 is set here, but FixedUpdate overwrites it before the trail is shown.
        color.a = 2f;
        tr.material.color = color;

        //Get the car drivetrain script
        drivetrain = transform.root.GetComponent<CarDriveTrain>();
        myTransform = transform;

        tr.enabled = false;
        WheelPositionCurrction[] wheelPositionCorrections = this.transform.root.GetComponentsInChildren<WheelPositionCurrction>();
        foreach (var item in wheelPositionCorrections)
        {
            // The wheel transform's tag is used as the name of the WheelPositionCurrction object
            // to follow.
            if (item.name == this.wheelTransform.tag)
            {
                wheelTransform = item.transform;
                break;
            }
        }
    }

    void FixedUpdate()
    {
        if (drivetrain)
        {
            if (drivetrain.brakeFactor > 0.1f) //If we are braking
            {
                tr.enabled = true;

                RaycastHit hit;     //So we hit the ground, lets remember the hitpoint.
                // Ground must be within 0.9 units below the wheel, otherwise the trail is hidden.
                if (Physics.Raycast(wheelTransform.position, -Vector3.up, out hit, 0.9f, layerMask))
                {
                	hitPoint = hit.point;
                }
                else
                    tr.enabled = false;		//Dont show the trail render if thats not the case

                // Alpha grows with speed and reaches full at 27, e.g. 13.5 gives 0.5.
                color.a = (drivetrain.m_speed) / 27;//We want to fade out skid marks with low velocity
                tr.material.color = color;

            }
            else
            if (drivetrain.m_speed > 25 && Mathf.Abs(drivetrain.animateSteer) > 0.9f)//سرعت
            {
                //Only show when moving in the right direction, -1 for LEFT WHEEL skids, +1 for RIGHT WHEEL skids
                tr.enabled = -direction * drivetrain.animateSteer > 0;

                RaycastHit hit;
                if (Physics.Raycast(wheelTransform.position, -Vector3.up, out hit, 0.9f, layerMask))
                {
                    hitPoint = hit.point;
                }
                else
                    tr.enabled = false;

                color.a = 1;
                tr.material.color = color;
            }
            else
            {
                tr.enabled = false;
            }

            if (tr.enabled)
            {
                myTransform.position = new Vector3
                    (
                        hitPoint.x + -direction * 0.15f,
                        hitPoint.y,
                        hitPoint.z + (drivetrain.brakeFactor > 0.1f ? 0 : 0.3f)
                    );
            }
        }
    }
}
