using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One picture in the profile picture scroller. index counts the shown pictures, like the scroll
/// snap's selectedIndex; Start shows image on the child "itemPicture".
/// </summary>
public class ProfilePictureItem : MonoBehaviour
{
    public int index;
    public Sprite image;

    void Start()
    {
        transform.Find("itemPicture").GetComponent<Image>().sprite = image;
    }
}
