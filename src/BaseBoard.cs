using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of items. Items are made from itemPrefab under content; boardItems holds the
/// content's active children, as RefreshItems last read them or AddItem added them.
/// </summary>
public class BaseBoard : MonoBehaviour
{
    public GameObject itemPrefab;
    public Transform content;
    [HideInInspector]
    public List<GameObject> boardItems = new List<GameObject>();

    public virtual void Start()
    {
        RefreshItems();
    }

    public GameObject AddItem()
    {
        GameObject item = Instantiate(itemPrefab, content);
        boardItems.Add(item);
        return item;
    }

    /// <summary>
    /// Destroyed items leave content only at the end of the frame, so callers wait a frame before
    /// RefreshItems.
    /// </summary>
    public void DeleteAllItems()
    {
        foreach (GameObject item in boardItems)
        {
            Destroy(item);
        }
        boardItems.Clear();
    }

    /// <summary>
    /// Reads the items again from content, e.g. after items were deleted or one was shown or
    /// hidden.
    /// </summary>
    public void RefreshItems()
    {
        boardItems.Clear();
        for (int i = 0; i < content.childCount; i++)
        {
            GameObject item = content.GetChild(i).gameObject;
            if (item.activeSelf)
            {
                boardItems.Add(item);
            }
        }
    }
}
