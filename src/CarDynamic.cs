/*
 * Tilts the car's animated model from CarDriveTrain's steering, power, brake and speed, and from
 * the dashboard's gear. FixedUpdate smooths the steering animation value into turn and passes it
 * to the animator. LateUpdate then replaces the model's local pitch and scales its yaw and roll.
 */
using UnityEngine;

public class CarDynamic : MonoBehaviour
{
    CarDriveTrain drivetrain;
    DashboardHandController dashboard;
    public Animator animator;
    public float changeGearDelay;
    float changeGearTime = -1;
    float turn;
    float finalTurn;
    Transform modelTransform;
    Transform myTransform;
    Rigidbody m_rigidBody;
    public float temp;
    public Vector3 maxAngle = new Vector3(1f, 1f, 1f);
    public float turnNormalize = 5f;
    float xDegree;
    float currentXDegree;
    int lastGear;

    void Start()
    {
        drivetrain = GetComponent<CarDriveTrain>();
        dashboard = GetComponent<DashboardHandController>();
        modelTransform = animator.transform;
        myTransform = transform;
        m_rigidBody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (drivetrain)
        {
            // The smoothing rate scales with speed and is clamped between 4 and 6 per second.
            turn = Mathf.Lerp(turn, drivetrain.animateSteer, Mathf.Clamp(drivetrain.m_speed / 4f, 4f, 6f) * Time.fixedDeltaTime);
            if (finalTurn < 1.1f && finalTurn > -1.1f)
            {
                finalTurn = turn;
            }
            else
                finalTurn = Mathf.Clamp(finalTurn, -1, 1);
            if (animator)
                animator.SetFloat("turn", finalTurn);
        }
    }

    void LateUpdate()
    {
        var localRot = modelTransform.localEulerAngles;
        // Maps 0 to 360 degrees onto -180 to 180; for example, 350 becomes 530 % 360 - 180 = -10.
        localRot.x = ((localRot.x + 180) % 360 - 180);
        localRot.y = ((localRot.y + 180) % 360 - 180);
        localRot.z = ((localRot.z + 180) % 360 - 180);

        xDegree = drivetrain.brakeFactor * 1.3f;
        if (xDegree <= 0)
            xDegree = -drivetrain.powerFactor / 2f;

        // Shifting up starts a window of changeGearDelay seconds during which pitch targets 0.5 -
        // gear * 0.1, which is 0.2 in gear 3.
        if (dashboard.gearIndex > lastGear)
        {
            changeGearTime = Time.time;
        }
        lastGear = dashboard.gearIndex;

        if (changeGearTime + changeGearDelay > Time.time)
        {
            xDegree = 0.5f - (lastGear * 0.1f);
        }

        currentXDegree = Mathf.Lerp(currentXDegree, xDegree, 5 * Time.deltaTime);
        localRot.x = currentXDegree * maxAngle.x;
        // Yaw is divided by m_speed / (maxSteer * steerMinimizer / 14), clamped to 1.4 through
        // 2.6; speed 30 with 250 and 1 gives about 1.68.
        maxAngle.y = drivetrain.m_speed / (drivetrain.maxSteer * drivetrain.steerMinimizer / 14f);
        maxAngle.y = Mathf.Clamp(maxAngle.y, 1.4f, 2.6f);
        localRot.y = localRot.y / maxAngle.y;

        float z = drivetrain.m_speed / 10f;
        z = Mathf.Clamp(z, 0, maxAngle.z);
        localRot.z = localRot.z * turn * z;
        modelTransform.localEulerAngles = localRot;
    }
}
