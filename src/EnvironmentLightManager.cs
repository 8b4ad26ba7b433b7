/*
 * On enable, copies the scene light source's matcap lookup and reflection cubemap into this
 * object's material. The isMatte and isBlurry flags choose which variants are used.
 */
using UnityEngine;

public class EnvironmentLightManager : MonoBehaviour {
    public bool isBlurry, isMatte;
    public Material material;

    void OnEnable() {
        if (!material)
            material = GetComponent<MeshRenderer>().sharedMaterials[0];

        // Only the first object tagged LightSource is used. If it is missing, or has no source in
        // its children, the material is left untouched.
        GameObject gObject = GameObject.FindGameObjectWithTag("LightSource");
        if (gObject) {
            EnvironmentLightSource source = gObject.GetComponentInChildren<EnvironmentLightSource>();

            if (source && material) {
                Texture2D lookUp = null;
                if (isMatte) {
                    lookUp = source.matCapLookUpMatte;
                } else {
                    lookUp = source.matCapLookUpGlossy;
                }

                material.SetTexture("_MatCapLookup", lookUp);

                Cubemap reflection = null;
                if (isBlurry) {
                    reflection = source.reflectionBlurry;
                } else {
                    reflection = source.reflectionSharp;
                }

                material.SetTexture("_ReflectionMap", reflection);
            }
        }
    }
}
