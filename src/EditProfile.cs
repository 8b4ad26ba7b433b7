/*
 * Edits the player's name and picture. Every frame Update strips disallowed characters from the
 * input and enables submit only when the remaining text has an allowed non-space character. Submit
 * saves the username under key b1, lets ProfilePictureManager save the carousel choice, and
 * closes. In tutorial mode the close button is hidden and CloseMenu does nothing, so submitting is
 * the only exit. Closing then ends the tutorial, saves that under m2 and loads the garage loading
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;

public class EditProfile : BaseMenu
{

    public Animator panelAnim;
    public InputField insertName;
    public Button submitBtn;
    public ProfilePictureManager ppm;
    public GameObject closeButton;

    void Awake()
    {
        SetMenuName("EditProfileWindow");
        if (StaticValues.gameMode == StaticValues.GameMode.tutorial)
        {
            closeButton.SetActive(false);
        }
        insertName.text = StaticValues.username;
    }
    void Update()
    {
        ValidateName();
        if (!string.IsNullOrEmpty(insertName.text) && IsAlphaNumeric(insertName.text))
        {
            submitBtn.interactable = true;
        }
        else
        {
            submitBtn.interactable = false;
        }
    }
    public override void CloseMenu()
    {
        if(StaticValues.gameMode == StaticValues.GameMode.tutorial)
        {
            return;
        }
        CloseWindow();
    }

    public void SubmitBtn_Clicked()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        StaticValues.username = insertName.text;
        StaticValues.UpdateData("b1", StaticValues.username);
        ppm.SelectBtn_Clicked();
        CloseWindow();
    }

    public void CloseWindow()
    {
        StartCoroutine(CloseWindowHandler());
    }

    public void ValidateName()
    {
        if (string.IsNullOrEmpty(insertName.text))
            return;
        // The exact text Player is cleared, which leaves the field empty and the submit button
        // disabled.
        if(insertName.text.Equals("Player"))
        {
            insertName.text = string.Empty;
        }
        // Walks backward so removing a character leaves the earlier indices valid.
        for (int i = insertName.text.Length - 1; i >= 0; i--)
        {
            char c = insertName.text[i];
            // Spaces are kept; anything outside the regex class, such as a non-ASCII letter, is
            // removed.
            if (!IsAlphaNumeric(c.ToString()) && c != ' ')
            {
                insertName.text = insertName.text.Remove(i, 1);
            }
        }
    }

    public static bool IsAlphaNumeric(string str)
    {
        bool isIt = false;

        // IsMatch succeeds when any single character falls in the class, so "a b" passes but a
        // string of only spaces does not.
        Regex r = new Regex("[0-9A-Za-z!-+_.{}~`<>()?[\\]|\\/@-]+");
        isIt = r.IsMatch(str);

        return isIt;
    }

    public static bool IsAlphabet(string str)
    {
        bool isIt = false;

        // True when the text holds at least one ASCII letter anywhere.
        Regex r = new Regex("[A-Za-z]+");
        isIt = r.IsMatch(str);

        return isIt;
    }

    IEnumerator CloseWindowHandler()
    {
        GameManager.blockClickManager.StartBlockClick_WithTime(0.2f);
        SharedMenuData.gameSoundController.PlayClick2();
        panelAnim.SetTrigger("deactive");

        yield return new WaitForSeconds(ConstantData.MENUWINDOW_CLOSING_ANIMATION_TIME);
        // This check runs after the animation wait, so the tutorial switch happens only after the
        // window has visibly closed.
        if(StaticValues.gameMode == StaticValues.GameMode.tutorial)
        {
            StaticValues.gameMode = StaticValues.GameMode.random;
            StaticValues.tutorialCompleted = true;
            StaticValues.UpdateData("m2", StaticValues.tutorialCompleted.ToString());
            SceneManagerPro.LoadSceneAsync("GarageSceneLoading", LoadSceneMode.Single);
        }
        Destroy(gameObject);
    }
}
