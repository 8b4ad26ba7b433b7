/*
 * An orbit camera circles a target transform and is driven by touch. Each LateUpdate keeps the
 * frame's touches only when none lies over a UI element, and records when a single tap begins. It
 * then updates the yaw (xDeg), pitch (yDeg) and desiredDistance according to cameraState. Finally
 * it eases the transform's rotation and distance toward those values and places the camera behind
 * the target. Free mode allows drag, pinch zoom and an idle spin. Locked mode, and interior mode
 * until isIntriorSetted is true, pull the values back to x, y and distance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraRotate : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static CameraRotate instance;
    public Transform targetObject;
    public Vector3 targetOffset;
    public enum CameraState { Free, Locked, Animated, Intrior };
    public CameraState cameraState = CameraState.Locked;
    /// <summary>
    /// x, y and distance are the resting yaw, pitch and distance that Locked mode, and interior
    /// mode before isIntriorSetted, pull toward. xSpeed and ySpeed scale drag input.
    /// </summary>
    public float averageDistance = 5.0f, maxDistance = 20f, minDistance = 0.6f, tempMinDistance, x = 0.0f, y = 0.0f, distance = 0.0f, xSpeed = 200.0f, ySpeed = 200.0f;
    public int xMinLimit = 180, xMaxLimit = 240, yMinLimit = -80, yMaxLimit = 80;
    /// <summary>
    /// The live yaw and pitch that LateUpdate turns into desiredRotation. Each frame
    /// desiredDistance is clamped to minDistance..maxDistance, and currentDistance eases toward it.
    /// </summary>
    public float xDeg = 0.0f, yDeg = 0.0f, currentDistance, desiredDistance;
    public int zoomSpeed = 40;
    public float zoomDampening = 5.0f, maxZoomDampening = 5.0f, lerpSpeed = 2.5f, rotateOnOff = 1f;
    private Quaternion currentRotation, desiredRotation, rotation;
    public Vector3 position;
    public bool touchEnabled = true;
    float idleTimer = 0.0f;
    float idleSmooth = 0.0f;
    float lastDist = 0;
    /// <summary>
    /// The sign of the idle spin. LateUpdate resets it to 1 each frame outside interior mode, and
    /// ClampAngle flips it when the interior pitch reaches a limit.
    /// </summary>
    public int direction = 1;
    bool changeStateToFree = false;
    Touch beganTouch;

    [HideInInspector]
    public MainMenu mainMenuScript;
    [HideInInspector]
    public bool isClubMemberCarMenu;
    public bool isMenuClosed;
    /// <summary>
    /// The screen rectangle in which a tap may begin while Locked, set by Init from the current
    /// screen size.
    /// </summary>
    float minX, maxX, minY, maxY;
    public bool isIntriorSetted;

    public void SetMainMenuScript(MainMenu mainMenuVal)
    {
        mainMenuScript = mainMenuVal;
    }

    void Awake()
    {
        instance = this;
        Init();
    }

    void Start()
    {

    }

    void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// Awake and OnEnable both call this, so re-enabling the component resets zoom and angles to
    /// averageDistance and x/y. A target is created only when none is assigned.
    /// </summary>
    public void Init()
    {
        if (!targetObject)
        {
            GameObject go = new GameObject("Cam Target");
            go.transform.position = transform.position + (transform.forward * averageDistance);
            targetObject = go.transform;
        }

        // The rectangle spans 12.5% to 62.5% of the width and about 18.2% to 81.8% of the height.
        // On a 1920x1080 screen x runs from 240 to 1200 and y from about 196 to 884.
        minX = Screen.width * 2.5f / 20.0f;
        maxX = Screen.width * 12.5f / 20.0f;

        minY = Screen.height * 2f / 11.0f;
        maxY = Screen.height * 9f / 11.0f;

        currentDistance = averageDistance;
        desiredDistance = averageDistance;
        position = transform.position;
        rotation = transform.rotation;
        currentRotation = transform.rotation;
        desiredRotation = transform.rotation;
        xDeg = x;
        yDeg = y;
        position = targetObject.position - (rotation * Vector3.forward * currentDistance + targetOffset);
    }

    /*
     * Camera logic on LateUpdate to only update after all character movement logic has been handled. 
     */
    void LateUpdate()
    {
        if (cameraState != CameraState.Intrior)
            direction = 1;

        List<Touch> listOfTouch = new List<Touch>();
        // If any finger is over a UI element, the list is emptied and the loop stops, so the
        // camera ignores every touch that frame.
        foreach (Touch touch in Input.touches)
        {
            int id = touch.fingerId;
            if (!EventSystem.current.IsPointerOverGameObject(id))
            {
                listOfTouch.Add(touch);
            }
            else
            {
                listOfTouch = new List<Touch>();
                break;
            }
        }

        if (mainMenuScript || isClubMemberCarMenu)
        {
            if (listOfTouch.Count == 1)
            {
                if (listOfTouch[0].phase == TouchPhase.Began)
                {
                    // While Locked, a tap counts only if it begins strictly inside the min/max
                    // rectangle. In any other state, any single-finger start counts.
                    if (cameraState == CameraState.Locked)
                    {
                        if (listOfTouch[0].position.x > minX)
                        {
                            if (listOfTouch[0].position.x < maxX)
                            {
                                if (listOfTouch[0].position.y > minY)
                                {
                                    if (listOfTouch[0].position.y < maxY)
                                    {
                                        beganTouch = listOfTouch[0];
                                        changeStateToFree = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        beganTouch = listOfTouch[0];
                        changeStateToFree = true;
                    }
                }
                else if (Mathf.Abs(Vector3.Distance(listOfTouch[0].position, beganTouch.position)) > Screen.width / 20)
                {
                    // Screen.width / 20 is integer division, so on a 1080-wide screen the flag
                    // clears once the finger drifts more than 54 pixels from where it began.
                    changeStateToFree = false;
                }
            }
            else if (listOfTouch.Count > 1)
            {
                changeStateToFree = false;
            }
        }

        // A settled interior view also gets drag and idle spin here, but not pinch zoom, which
        // requires Free.
        if (cameraState == CameraState.Free || (cameraState == CameraState.Intrior && isIntriorSetted))
        {
            zoomDampening = Mathf.Lerp(zoomDampening, maxZoomDampening, Time.deltaTime);
            if (listOfTouch.Count == 1 && listOfTouch[0].phase == TouchPhase.Moved)
            {
                Touch touch = listOfTouch[0];
                // With xSpeed 200 each pixel of drag adds 4 degrees. In interior mode both axes
                // are inverted, so the view turns with the finger.
                xDeg += (cameraState == CameraState.Intrior ? -1 : 1) * touch.deltaPosition.x * xSpeed * 0.02f;
                yDeg -= (cameraState == CameraState.Intrior ? -1 : 1) * touch.deltaPosition.y * ySpeed * 0.02f;
                yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
                desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
                currentRotation = transform.rotation;
                rotation = Quaternion.Lerp(currentRotation, desiredRotation, 0.02f * zoomDampening);
                transform.rotation = rotation;

                idleTimer = 0f;
                idleSmooth = 0f;
            }
            else if (cameraState == CameraState.Free && listOfTouch.Count > 1 && (listOfTouch[0].phase == TouchPhase.Moved || listOfTouch[1].phase == TouchPhase.Moved))
            {
                Touch touch_One = listOfTouch[0];
                Touch touch_Two = listOfTouch[1];
                // dist is the negated finger separation, so dist > lastDist means the fingers
                // moved closer and the camera backs away. The step is the gap between the two
                // delta vectors times zoomSpeed/10, which is 4 at the default.
                float dist = -Vector2.Distance(touch_One.position, touch_Two.position);
                if (dist > lastDist)
                {
                    desiredDistance += Vector2.Distance(touch_One.deltaPosition, touch_Two.deltaPosition) * zoomSpeed / 10.0f;
                }
                else
                {
                    desiredDistance -= Vector2.Distance(touch_One.deltaPosition, touch_Two.deltaPosition) * zoomSpeed / 10.0f;
                }
                lastDist = dist;
            }
            else
            {
                // The timer advances 0.02 per frame regardless of frame time. With rotateOnOff 1
                // the spin starts after 51 idle frames, and rotateOnOff of 0 or less disables it.
                idleTimer += 0.02f;
                if (idleTimer > rotateOnOff && rotateOnOff > 0)
                {
                    // idleSmooth compounds from zero toward 1, so the spin accelerates gradually.
                    // At full speed it adds xSpeed*0.001 = 0.2 degrees of yaw per frame.
                    idleSmooth += (0.02f + idleSmooth) * 0.0085f;
                    idleSmooth = Mathf.Clamp(idleSmooth, 0f, 1f);
                    xDeg += xSpeed * 0.001f * idleSmooth * direction;
                }
            }
        }

        if (cameraState == CameraState.Intrior)
        {
            zoomDampening = Mathf.Lerp(zoomDampening, maxZoomDampening, lerpSpeed * Time.deltaTime);
            // With zoomDampening near 5 the lerp factor exceeds 1, and Mathf.Lerp clamps it, so
            // the angles and distance snap to x, y and distance.
            if (!isIntriorSetted)
            {
                yDeg = Mathf.Lerp(yDeg, y, zoomDampening * 1);
                xDeg = Mathf.Lerp(xDeg, x, zoomDampening * 1);
                desiredDistance = Mathf.Lerp(desiredDistance, distance, zoomDampening * 1);
            }
        }

        if (cameraState == CameraState.Locked)
        {
            zoomDampening = Mathf.Lerp(zoomDampening, maxZoomDampening, lerpSpeed * Time.deltaTime);
            // The factor zoomDampening*10 is about 50, clamped to 1, so the targets are set
            // outright. The visible easing comes from the rotation and distance lerps below.
            yDeg = Mathf.Lerp(yDeg, y, zoomDampening * 10);
            xDeg = Mathf.Lerp(xDeg, x, zoomDampening * 10);
            desiredDistance = Mathf.Lerp(desiredDistance, distance, zoomDampening * 10);
        }

        yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
        desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
        currentRotation = transform.rotation;
        // The factor 0.02*5*2 = 0.2 moves the rotation a fifth of the remaining way each frame,
        // while the distance below moves a tenth.
        rotation = Quaternion.Lerp(currentRotation, desiredRotation, 0.02f * zoomDampening * 2);
        transform.rotation = rotation;

        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, 0.02f * zoomDampening);

        // targetOffset is subtracted along with the orbit vector, so a positive offset moves the
        // camera in the opposite direction.
        position = targetObject.position - (rotation * Vector3.forward * currentDistance + targetOffset);
        transform.position = position;
    }


    /// <summary>
    /// True once yaw, pitch and desiredDistance each lie within 0.01 of x, y and distance.
    /// </summary>
    public bool isCameraRotateSetted()
    {
        if (Mathf.Abs(yDeg - y) < 0.01f && Mathf.Abs(xDeg - x) < 0.01f && Mathf.Abs(desiredDistance - distance) < 0.01f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The angle is wrapped by 360 once if it is beyond ±360, so 370 becomes 10, and is then
    /// clamped to min..max. In interior mode, reaching a limit also reverses the idle spin
    /// direction.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
        {
            angle += 360f;
        }
        if (angle > 360f)
        {
            angle -= 360f;
        }
        if (cameraState == CameraState.Intrior && angle >= max)
        {
            direction = -1;
        }
        else if (cameraState == CameraState.Intrior && angle <= min)
        {
            direction = 1;
        }
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// The camera is placed at the current distance along the given rotation, but
    /// transform.rotation is left alone. LateUpdate eases toward the new xDeg/yDeg, and in Locked
    /// mode pulls them back toward x and y.
    /// </summary>
    public void SetCameraPosition(Quaternion positionQua)
    {
        position = targetObject.position - (positionQua * Vector3.forward * currentDistance + targetOffset);
        Debug.Log("Position: " + position);
        transform.position = position;
        // Yaw and pitch of the given rotation, as LateUpdate builds Quaternion.Euler(yDeg, xDeg, 0);
        // eulerAngles runs 0 to 360, so above 180 is read as a turn left or a tilt up, below 0.
        Vector3 angles = positionQua.eulerAngles;
        xDeg = angles.y > 180f ? angles.y - 360f : angles.y;
        yDeg = angles.x > 180f ? angles.x - 360f : angles.x;
    }
}
