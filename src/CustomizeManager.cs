/*
 * Base class whose overridable hooks report zero bought items and reset nothing.
 */
using UnityEngine;


public class CustomizeManager : MonoBehaviour
{
    public GameObject levelUpWindow;

    public virtual int GetBoughtItemNumber()
    {
        return 0;
    }

    public virtual void ResetBoughtItemNumber()
    {

    }

}
