/*
 * Animates a driver's hands. Every animator pass, IK pins both hands to target transforms.
 * LateUpdate watches the dashboard's speed and blends the right hand off its target toward a
 * gear-shift animation when a shift seems due. A coroutine now and then triggers an idle hand
 * gesture, and the dashboard is searched for on any frame where it is still missing.
 */
using System.Collections;
using UnityEngine;

public class DriverBehaviour : MonoBehaviour
{
    public Animator animator;
    public Transform rightHandPosition;
    public Transform leftHandPosition;
    private DashboardHandController dashboard;
    private bool crash;
    /// <summary>
    /// Ranges from 0 (right hand fully on its IK target) to 1 (right-hand IK weight zero, so the
    /// shift animation controls the hand).
    /// </summary>
    private float gearRatio;
    private float lastSpeed;
    private bool reverseShift;
    public bool automaticShift = true;
    /// <summary>
    /// Starts far in the past so the 0.6 second shift hold is not active on the first frames.
    /// </summary>
    private float lastChangingTime = -100;

    void OnAnimatorIK(int layerIndex)
    {
        if (!animator) { animator = GetComponent<Animator>(); }
        if (animator && rightHandPosition && leftHandPosition)
        {
            // The right hand's IK weight falls as gearRatio rises, while the left hand always
            // stays fully pinned to the wheel target.
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1 - gearRatio);
            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);

            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1 - gearRatio);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);

            animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandPosition.position);
            animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPosition.position);

            animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandPosition.rotation);
            animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandPosition.rotation);
        }
    }

    void LateUpdate()
    {
        if (dashboard)
        {
            if (animator)
            {
                float gear = 0;
                float deltaSpeed = dashboard.maxGearSpeed - dashboard.carSpeed;
                // An upshift is signalled when speed is within 1.5 of the current gear's maximum
                // and the car is not already in the last gear of gearSpeedRatio.
                if (deltaSpeed < 1.5 && dashboard.gearIndex < dashboard.gearSpeedRatio.Length - 1)
                {
                    gear = 1;
                    lastChangingTime = Time.time;
                }
                // While slowing, falling more than 3 below the gear's minimum starts a downshift.
                // reverseShift then keeps gear at 1 on every slowing frame until the hold below
                // expires.
                if (lastSpeed > dashboard.carSpeed)
                {
                    if (dashboard.carSpeed - dashboard.minGearSpeed < -3)
                    {
                        gear = 1;
                        reverseShift = true;
                        lastChangingTime = Time.time;
                    }
                    else if (reverseShift)
                    {
                        gear = 1;
                        lastChangingTime = Time.time;
                    }
                }
                // Any trigger holds gear at 1 for 0.6 s after the last one; once the hold runs
                // out, reverseShift is reset.
                if (lastChangingTime + 0.6f > Time.time) { gear = 1; }
                else { reverseShift = false; }
                // The blend factor is 5 * deltaTime. At 60 fps it is about 0.083, so gearRatio
                // moves from 0 to about 0.08 in one frame.
                gearRatio = Mathf.Lerp(gearRatio, gear, 5 * Time.deltaTime);

                // With automaticShift on, gearRatio is forced to 0, so the right hand stays pinned
                // and the "gear" parameter is never sent.
                if (!automaticShift) { animator.SetFloat("gear", gearRatio); }
                else { gearRatio = 0.0f; }
            }

            lastSpeed = dashboard.carSpeed;
        }
        else
        {
            dashboard = FindObjectOfType<DashboardHandController>();
        }
    }

    void Start()
    {
        StartCoroutine(HandShake());
    }

    /// <summary>
    /// Every 6 seconds there is a 40% chance (rnd 0 to 39 out of 0 to 99) of a gesture. The int
    /// Random.Range excludes its maximum, so handIdle gets a value from -3 to 2; 0 means no
    /// gesture. It is reset to 0 after 0.1 s.
    /// </summary>
    IEnumerator HandShake()
    {
        while (true)
        {
            yield return new WaitForSeconds(6);
            if (animator)
            {
                int rnd = Random.Range(0, 100);
                if (rnd < 40)
                {
                    animator.SetInteger("handIdle", Random.Range(-3, 3));
                    yield return new WaitForSeconds(0.1f);
                    animator.SetInteger("handIdle", 0);
                }
            }
        }
    }
}
