/*
 * Fills the club search results from a server reply in which clubs are separated by '*'. AddItems
 * starts a coroutine that clears existing rows, waits one frame, refreshes the board and adds one
 * numbered ClubDataItem row per record.
 */
using UnityEngine;
using System.Collections;
using System;

public class ClubSearchBoard : BaseBoard {

    internal void AddItems(string serverResponse)
    {
        StartCoroutine(AddItemsHandler(serverResponse));
    }

    IEnumerator AddItemsHandler(string serverResponse)
    {
        string[] results = serverResponse.Split('*');
        if (boardItems.Count > 0)
        {
            DeleteAllItems();
        }

        // Clearing happens first, with the refresh and the new rows on the next frame.
        yield return null;

        RefreshItems();

        // Numbering starts at 1 for the first result.
        for (int i = 0; i < results.Length; i++)
        {
            AddNewItem(i + 1, results[i]);

        }
    }
    private void AddNewItem(int number, string data)
    {
        GameObject newGO = AddItem();
        newGO.GetComponent<ClubDataItem>().SetClubData(number, data);
    }
}
