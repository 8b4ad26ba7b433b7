using UnityEngine;
using System.Collections;

/// <summary>
/// this class after player strike with an opponent car,
/// moves camera to the player car slowly
/// </summary>
public class CameraMoveStrike : MonoBehaviour {
    private float speed;
    private float timeMult;
    private float targetSpeed;
    private Vector3 playerForward = new Vector3(0, 0, 1);
    private float damp = 2.5f;
    public bool inited;
    private float startTime;
    /// <summary>
    /// sets speed information
    /// starts camera moving
    /// </summary>
    /// <param name="startSpeed">start speed of camera</param>
    /// <param name="finalSpeed">final speed of camera</param>
    public void StartMoveCamera(float startSpeed, float finalSpeed) {
        inited = false;
        // Stores the factor that converts scaled elapsed time back to real time; a time scale of 0
        // here would divide by zero.
        timeMult = 1 / Time.timeScale;
        speed = startSpeed;
        // Keeps the current speed when the target is 0 and the car is already slower than 15, so a
        // slow crash does not stall the camera at once.
        targetSpeed = ((finalSpeed == 0 && speed < 15) ? speed : finalSpeed);
        inited = true;
        startTime = Time.time;
    }

    /// <summary>
    /// moves camera
    /// </summary>
    void FixedUpdate() {
        if (inited) {
            speed = Mathf.Lerp(speed, targetSpeed, damp * Time.fixedDeltaTime);
            transform.Translate(playerForward * Time.fixedDeltaTime * speed);

            // After 2 seconds of game time the move stops and time is slowed to 1/1000, which
            // freezes the scene for the crash screen.
            if (Time.time - startTime > 2) {
                inited = false;
                Time.timeScale = 1f / 1000f;
            }
        }
    }

    /// <summary>
    /// disables inited when is disabled
    /// </summary>
    private void OnDisable() {
        inited = false;
    }

    /// <summary>
    /// sets camera speed to the final speed after 1 second
    /// </summary>
    /// <param name="finalSpeed">final speed of camera</param>
    /// <returns></returns>
    IEnumerator MoveCamera(float finalSpeed) {
        float startTime = Time.time;
        do {
            // With a zero target, the target is only applied after 1 second of real time, measured
            // through timeMult.
            if (finalSpeed == 0 && (Time.time - startTime) * timeMult > 1) {
                targetSpeed = finalSpeed;
            } 
            yield return new WaitForSeconds(0.02f * Time.timeScale);
        } while (finalSpeed > 0 ? (Time.time - startTime) * timeMult < 2f : (speed > 0));
    }
}
