using UnityEngine;
using System.Collections;

/// <summary>
/// Not a MonoBehaviour, so it cannot start its own coroutine; some MonoBehaviour must run
/// FindGameObjectWithTag, after which find is true and foundedObject holds the object.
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

    public IEnumerator FindGameObjectWithTag()
    {
        // Polls every 0.05 seconds until an object with the tag exists, then sets find.
        do
        {
            foundedObject = GameObject.FindGameObjectWithTag(tag);

            yield return new WaitForSeconds(0.05f);
        } while (foundedObject == null);
        find = true;
    }
}
