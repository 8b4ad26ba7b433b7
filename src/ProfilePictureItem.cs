using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One picture in the profile picture scroller. index counts the shown pictures, like the scroll
/// snap's selectedIndex; the picture is the sprite of the child "itemPicture".
/// </summary>
public class ProfilePictureItem : MonoBehaviour
{
    public int index;

    public Sprite image
    {
        get { return transform.Find("itemPicture").GetComponent<Image>().sprite; }
        set { transform.Find("itemPicture").GetComponent<Image>().sprite = value; }
    }
}
