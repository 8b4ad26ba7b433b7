/*
 * Culls a skinned, cloth-simulated object by its distance along z from the object tagged
 * PlayerPosition. Outside a window it hides the renderer and cloth, and inside it turns on cloth
 * simulation within a range that depends on the graphic level.
 */
using UnityEngine;

public class ClothManager : MonoBehaviour
{
    Transform playerPosition;
    Transform myTransform;
    Cloth cloth;
    SkinnedMeshRenderer skin;
    Vector3 skinCenter;

    void Start()
    {
        // Start needs the tagged object, a SkinnedMeshRenderer and a Cloth on this object; if any
        // is missing, Update hits a null reference.
        playerPosition = GameObject.FindGameObjectWithTag("PlayerPosition").transform;
        myTransform = this.transform;
        skin = GetComponent<SkinnedMeshRenderer>();
        skinCenter = skin.localBounds.center;
        cloth = GetComponent<Cloth>();
    }

    void Update()
    {
        // A positive distance means this object is ahead on z. Example: dist 200 gives cloth on at
        // high (dist is below 250 whenever this branch runs), off at medium (200 is not below 160)
        // and always off at low.
        float dist = myTransform.position.z - playerPosition.position.z;
        if (dist > 240 || dist < -5)
        {
            skin.enabled = false;
            cloth.enabled = false;
        }
        else
        {
            skin.enabled = true;
            if (dist < 250 && StaticValues.graphicLevel == Setting.GraphicLevel.high)
            {
                cloth.enabled = true;
            }
            else if (dist < 160 && StaticValues.graphicLevel == Setting.GraphicLevel.medium)
            {
                cloth.enabled = true;
            }
            else
            {
                cloth.enabled = false;
            }
        }
    }
}
