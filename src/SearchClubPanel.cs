/*
 * Strips a club-name input down to characters in a fixed character class and enables the search
 * button only when something remains. It sends the name to an internet search whose reply either
 * adds items to the board or clears it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SearchClubPanel : MonoBehaviour
{
    public InputField txtClubName;
    public Button btnSearchClub;

    public ClubSearchBoard boardController;

    public void txtClubName_ValueChange()
    {
        ValidateName();
    }

    public void txtClubName_ChangeFinished()
    {
        ValidateName();
    }

    private void ValidateName()
    {
        // An empty field returns before the button is touched, so the button keeps its previous
        // interactable state.
        if (string.IsNullOrEmpty(txtClubName.text))
        {
            return;
        }

        // Walks backwards, so removing character i leaves the indices still to be checked
        // unchanged.
        for (int i = txtClubName.text.Length - 1; i >= 0; i--)
        {
            var ch = txtClubName.text[i];
            if (!IsAlphaNumeric(ch.ToString()))
            {
                txtClubName.text = txtClubName.text.Remove(i, 1);
            }
        }

        if (string.IsNullOrEmpty(txtClubName.text))
        {
            btnSearchClub.interactable = false;
        }
        else
        {
            btnSearchClub.interactable = true;
        }
    }

    bool IsAlphaNumeric(string str)
    {
        bool isValid = false;     
        // IsMatch on a one-character string is true only when that character is in the class:
        // ASCII letters, digits, whitespace, the range '!' to '+' and the listed symbols.
        Regex regex = new Regex(@"[0-9A-Za-z\s!-+_.{}~`<>()?[\]|\/@-]+");
        isValid = regex.IsMatch(str);
        return isValid;
    }

    public void btnSearchClub_Click()
    {
        if (!string.IsNullOrEmpty(txtClubName.text))
        {
            GameManager.internetTaskExecuter.SearchClub<string>(
                txtClubName.text,
                (response) =>
                {
                    if (response.Successful)
                    {
                        // A body of NONE clears the board instead of adding items. A failed
                        // response changes nothing.
                        if (response.Body.Equals("NONE"))
                        {
                            StartCoroutine(DeleteAllItemHandler());
                        }
                        else
                        {
                            boardController.AddItems(response.Body);
                        }
                    }
                }
            );
        }
    }

    IEnumerator DeleteAllItemHandler()
    {
        this.boardController.DeleteAllItems();
        yield return null;
        this.boardController.RefreshItems();
    }

}
