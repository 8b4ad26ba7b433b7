/*
 * Only stores an inspector-assigned array of batch parent objects; it runs no code.
 */
using UnityEngine;

public class StaticBatch : MonoBehaviour {
    public GameObject[] batchParents;
}
