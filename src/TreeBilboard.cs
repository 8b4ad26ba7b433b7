/*
 * Stores a target transform and fields for its own transform and renderer, runs in edit mode as
 * well, and defines no methods.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeBilboard : MonoBehaviour {
    public Transform target;
    private Transform myTransform;
    private MeshRenderer myRenderer;
}
