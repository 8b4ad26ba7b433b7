/*
 * Shows or hides a lock icon, with one method for each state.
 */
using UnityEngine;

public class IntriorColorLockManager : MonoBehaviour
{
    public GameObject lockIcon;

    public void ActiveLockColor()
    {
        lockIcon.gameObject.SetActive (true);
    }

    public void DeactiveLockColor()
    {
        lockIcon.gameObject.SetActive (false);
    }
}
