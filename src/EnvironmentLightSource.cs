/*
 * Holds the glossy and matte matcap lookups and the sharp and blurry reflection cubemaps that
 * EnvironmentLightManager copies into materials.
 */
using UnityEngine;

public class EnvironmentLightSource : MonoBehaviour {
    public Texture2D matCapLookUpGlossy, matCapLookUpMatte;
    public Cubemap reflectionSharp, reflectionBlurry;
}
