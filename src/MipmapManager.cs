/*
 * Sets the _Mipmap value on the material to match StaticValues.graphicLevel, and updates it when
 * the level changes.
 */
using UnityEngine;

public class MipmapManager : MonoBehaviour {
    public Material material;
    private Setting.GraphicLevel lastGraphicLevel;
    // Use this for initialization
    void Start() {
        SetMipmap();
    }

    // Update is called once per frame
    void Update() {
        // lastGraphicLevel starts at the enum's default until Start runs. After that, a change in
        // the level triggers one new SetMipmap.
        if (lastGraphicLevel != StaticValues.graphicLevel) {
            SetMipmap();
        }
    }

    private void SetMipmap() {
        lastGraphicLevel = StaticValues.graphicLevel;
        switch (StaticValues.graphicLevel) {
            // High gets the most negative value (-2.5) and low the least (-0.5). A level outside
            // these three leaves the value unchanged.
            case Setting.GraphicLevel.high:
                material.SetFloat("_Mipmap", -2.5f);
                break;
            case Setting.GraphicLevel.medium:
                material.SetFloat("_Mipmap", -1.5f);
                break;
            case Setting.GraphicLevel.low:
                material.SetFloat("_Mipmap", -0.5f);
                break;
        }
    }
}
