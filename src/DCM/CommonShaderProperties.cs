/*
 * Serializable list of shader property names, with Other (6) for any property not listed.
 */
using System;


namespace DCM
{
    [Serializable]
    public enum CommonShaderProperties
    {
        _MainTex = 0,
        _BumpMap = 1,
        _Cube = 2,
        _DecalTex = 3,
        _Detail = 4,
        _ParallaxMap = 5,
        Other = 6
    }
}
