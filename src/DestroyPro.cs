/*
 * Destroys a GameObject after a delay in scaled seconds, running the waiting coroutine on the
 * shared SharedMenuData.rm component rather than on the caller.
 */
#region

using UnityEngine;
using System.Collections;

#endregion

public class DestroyPro : MonoBehaviour
{
    public static void Destroy(GameObject gameObject, float waitTime)
    {
        SharedMenuData.rm.StartCoroutine(DestroyHandler(gameObject, waitTime));
    }

    static IEnumerator DestroyHandler(GameObject gameObject, float time)
    {
        yield return new WaitForSeconds(time);
        Object.Destroy(gameObject);
    }
}
