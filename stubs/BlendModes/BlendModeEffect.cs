// Stand-in for the Blend Modes asset's BlendModeEffect (namespace BlendModes; the enums are in
// src/BlendModes). This is a stand-in: a component the game turns on and off; it renders nothing.
using UnityEngine;

namespace BlendModes
{
    public class BlendModeEffect : MonoBehaviour
    {
    }
}
