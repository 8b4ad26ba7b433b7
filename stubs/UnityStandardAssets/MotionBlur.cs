// Stand-in for Unity Standard Assets' MotionBlur image effect (UnityStandardAssets.ImageEffects).
// This is a stand-in: it keeps its setting and renders nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
        public float blurAmount;
    }
}
