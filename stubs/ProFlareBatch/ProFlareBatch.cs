// Stand-in for ProFlares' ProFlareBatch (lens flare renderer; global namespace).
// This is a stand-in: it keeps the cameras it is given and draws nothing.
using UnityEngine;

public class ProFlareBatch : MonoBehaviour
{
    public Camera GameCamera;
    public Transform GameCameraTrans;
    public Camera FlareCamera;
    public Transform FlareCameraTrans;
}
