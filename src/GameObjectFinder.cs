using UnityEngine;
using System.Collections;

/// <summary>
/// Not a MonoBehaviour, so it cannot start its own coroutine; some MonoBehaviour must run
/// FindGameObjectWithTag.
/// </summary>
public class GameObjectFinder
{
    public string tag;

    public bool find;

    public GameObject foundedObject;

    public GameObjectFinder(string tag)
    {
       
        this.tag = tag;
    }

    IEnumerator FindGameObjectWithTag()
    {
        // Polls every 0.05 seconds until an object with the tag exists; it never sets find.
        do
        {
            foundedObject = GameObject.FindGameObjectWithTag(tag);

            yield return new WaitForSeconds(0.05f);
        } while (foundedObject == null);
    }
}
