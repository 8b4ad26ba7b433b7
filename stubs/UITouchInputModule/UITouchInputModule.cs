// Stand-in for UITouchInputModule (a single-touch UI input module; global namespace).
// This is a stand-in: a component the game turns on and off; it handles no input.
using UnityEngine;

public class UITouchInputModule : MonoBehaviour
{
}
