/*
 * When the player's position marker enters, removes the previous map part and spawns the next,
 * once per enable because OnEnable resets the counter.
 */
using UnityEngine;

public class StartMapTrigger : MonoBehaviour
{
    public int n;
    MapTiler mapTiler;
    void Start()
    {
        mapTiler = MapTiler.mt;
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.transform.CompareTag("PlayerPosition"))
        {
            if (n > 0) return;
            n++;
            mapTiler.destroyPreviousPart();
            mapTiler.NextMapInstantiate();
        }
    }

    private void OnEnable()
    {
        n = 0;
    }
}
