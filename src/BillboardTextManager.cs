/*
 * While enabled, shows a random tip on the billboard every 7 seconds. The billboard is hidden and
 * shown again around each text change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BillboardTextManager : MonoBehaviour {

    [Header("Billboard Tips")]
    public string[] tips;
    [Header("Billboard Property")]

    public GameObject billboard;
    public PersianText txtBillboardText;

    public int lastNo = -1;
    // Use this for initialization
    void OnEnable() {
        StartCoroutine(ShowBillboardTips());
    }

    IEnumerator ShowBillboardTips() {

        while (true) {
            billboard.SetActive(false);
            int No;
            // A new tip is drawn until it differs from the previous one, which prevents an
            // immediate repeat. With a single tip, the loop exits at once. Because lastNo starts
            // at -1, any tip may come first.
            do {
                No = Random.Range(0, tips.Length);
            } while (No == lastNo && tips.Length > 1);
            lastNo = No;
            txtBillboardText.SetPersianText(tips[No]);
            billboard.SetActive(true);
            yield return new WaitForSeconds(7);
        }

    }

}
