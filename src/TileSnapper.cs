/*
 * Moves a tile into place once StaticValues.careerNumber reaches tileSnapAtLevel. If that level
 * was already animated, the tile jumps straight to finalTilePos. Otherwise it first smooth-damps
 * to height 0 at its start x and z, then to finalTilePos. It then records the level in
 * StaticValues so the animation plays only once. Below the level the component disables itself.
 */
using UnityEngine;

public class TileSnapper : MonoBehaviour {
    public float snapSpeed = 0.7f;
    public int tileSnapAtLevel;
    public Vector3 finalTilePos;

    Transform myTransform;
    Vector3 standUpPos;
    Vector3 speed;
    bool smoothDamping;

    // Use this for initialization
    void Start() {
        myTransform = transform;
        standUpPos = myTransform.position;
        standUpPos.y = 0;
        if (StaticValues.careerNumber >= tileSnapAtLevel) {
            if (StaticValues.lastTileSnapping < tileSnapAtLevel) {
                smoothDamping = true;
            }
            else {
                myTransform.localPosition = finalTilePos;
            }
        }
        else {
            enabled = false;
        }
    }
    private void Update() {
        if (smoothDamping) {
            // The 0.005 tolerances end each phase, because smooth damping only approaches its
            // target.
            if (Mathf.Abs(myTransform.position.y - standUpPos.y) > 0.005f) {
                StandUpTile();
            }
            else if (Vector3.Distance(myTransform.localPosition, finalTilePos) > 0.005f) {
                SnapTile();
            }
            else {
                myTransform.localPosition = finalTilePos;
                smoothDamping = false;
                // Saving the level makes later loads take the direct placement branch in Start.
                StaticValues.lastTileSnapping = tileSnapAtLevel;
                StaticValues.UpdateData("m9", StaticValues.lastTileSnapping.ToString());
                enabled = false;
            }
        }
    }

    void StandUpTile() {
        // Both phases share the speed velocity, so the second phase starts with whatever velocity
        // is left from the first.
        myTransform.position = Vector3.SmoothDamp(myTransform.position,
            standUpPos, ref speed, snapSpeed);
    }
    void SnapTile() {
        myTransform.localPosition = Vector3.SmoothDamp(myTransform.localPosition,
            finalTilePos, ref speed, snapSpeed);
    }
}
