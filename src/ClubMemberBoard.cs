/*
 * Fills a club member list from a server reply in which members are separated by '*'. AddItems
 * starts a coroutine that clears any rows already on the board and waits one frame. It then
 * refreshes the board and adds one numbered ClubMemberItem row per record, passing along the club
 * admin's id.
 */
using UnityEngine;
using System.Collections;
using System;

public class ClubMemberBoard : BaseBoard {

    internal void AddItems(string serverResponse,string adminId)
    {
        StartCoroutine(AddItemsHandler(serverResponse,adminId));
    }

    IEnumerator AddItemsHandler(string serverResponse,string adminId)
    {
        string[] results = serverResponse.Split('*');
        if (boardItems.Count > 0)
        {
            DeleteAllItems();
        }

        // The wait of one frame comes after clearing, so RefreshItems and the new rows run on the
        // next frame.
        yield return null;

        RefreshItems();

        // Rows are numbered from 1, so the third record gets number 3.
        for (int i = 0; i < results.Length; i++)
        {
            AddNewItem(i + 1, results[i],adminId);

        }
    }
    private void AddNewItem(int number, string data, string adminId)
    {
        GameObject newGO = AddItem();
        newGO.GetComponent<ClubMemberItem>().SetMemberData(number, data, adminId);
    }
}
