/*
 * Pans and pinch-zooms an orthographic camera from touch input in FixedUpdate. A single touch
 * drags the camera in its local plane, folds any height change into x and z, and clamps those to
 * X_Range and Z_Range. Two or more touches zoom by changing orthographicSize while keeping the
 * scene point under the fingers' midpoint. oldTouchPositions carries the previous sample between
 * steps.
 */
using UnityEngine;
using System.Collections.Generic;

using EVP;
using UnityEngine.EventSystems;

public class TouchCamera : MonoBehaviour
{
    public Camera camera;

    private Vector3 finalPos;

    private Vector2 oldTouchVector;
    private float oldTouchDistance;
    /// <summary>
    /// Both entries null means no touch is tracked, only [0] set means a one-finger drag, and both
    /// set means a pinch. A change of touch count re-seeds them before any movement happens.
    /// </summary>
    private Vector2?[] oldTouchPositions = new Vector2?[2];

    [Header("Camera Restriction Property")]
    public Vector2 zoomRange;
    public Vector2 X_Range, Y_Range, Z_Range;

    float extraX, extraZ;

    private void Start()
    {
    }

    /// <summary>
    /// Raycasts every raycaster of the current EventSystem at the given screen point and reports a
    /// hit on any object in the layer named UI.
    /// </summary>
    bool IsPointerOverUIObject(Vector2 touchPos)
    {
        //创建一个点击事件
        PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(touchPos.x, touchPos.y);

        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        foreach (RaycastResult c in results)
        {
            if (c.gameObject.layer == LayerMask.NameToLayer("UI"))
            {
                return (true);
            }
        }

        return (false);
    }

    void FixedUpdate ()
    {
        // With no touches, tracking resets. Otherwise only the first touch is tested against the
        // UI, and when it is over UI the stored positions are left unchanged.
        if (Input.touchCount == 0)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
        }
        else
        if (!IsPointerOverUIObject(Input.touches[0].position ))
        {
            if (Input.touchCount == 1)
            {
                if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
                {
                    oldTouchPositions[0] = Input.GetTouch(0).position;
                    oldTouchPositions[1] = null;
                } else
                {
                    Vector2 newTouchPosition = Input.GetTouch(0).position;
                    // 2 × orthographicSize ÷ pixelHeight gives world units per pixel. With size 10
                    // and a 1000 px height, a 50 px drag moves the camera 1 unit, opposite to the
                    // finger.
                    transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * camera.orthographicSize / camera.pixelHeight*2));


                    var curPos = transform.position;
                    // Height gained since the last frame, which left y at 0, is redirected into x
                    // and z at a ratio of 1:2 through extraX/extraZ, and y is then forced to 0.
                    extraX = curPos.y / 3f;
                    extraZ = 2f * (curPos.y / 3f);

                    curPos.x = Mathf.Clamp(curPos.x + extraX, X_Range.x, X_Range.y);
                    curPos.y = 0;
                    curPos.z = Mathf.Clamp(curPos.z + extraZ, Z_Range.x, Z_Range.y);

                    transform.position = curPos;

                    oldTouchPositions[0] = newTouchPosition;
                }
            }
            else
            {
                if (oldTouchPositions[1] == null)
                {
                    oldTouchPositions[0] = Input.GetTouch(0).position;
                    oldTouchPositions[1] = Input.GetTouch(1).position;
                    oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
                    oldTouchDistance = oldTouchVector.magnitude;
                }
                else
                {
                    Vector2 screen = new Vector2(camera.pixelWidth, camera.pixelHeight);

                    Vector2[] newTouchPositions = {
                                                      Input.GetTouch(0).position,
                                                      Input.GetTouch(1).position
                                                  };
                    Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
                    float newTouchDistance = newTouchVector.magnitude;

                    // Adding the old midpoint's offset from screen centre (at the old size) and
                    // subtracting the new midpoint's offset (at the new size) keeps the same world
                    // point under the fingers while zooming and panning.
                    transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * camera.orthographicSize / screen.y));
                    // Spreading the fingers from 200 to 400 px halves the size, e.g. from 10 to 5,
                    // which zooms in before zoomRange clamps it.
                    camera.orthographicSize *= oldTouchDistance / newTouchDistance;
                    camera.orthographicSize = Mathf.Clamp(camera.orthographicSize, zoomRange.x, zoomRange.y);
                    transform.position -= transform.TransformDirection((Vector3)((newTouchPositions[0] + newTouchPositions[1] - screen) * camera.orthographicSize / screen.y));

                    oldTouchPositions[0] = newTouchPositions[0];
                    oldTouchPositions[1] = newTouchPositions[1];
                    oldTouchVector = newTouchVector;
                    oldTouchDistance = newTouchDistance;

                }
            }
        }
    }
}
