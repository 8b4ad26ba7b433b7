/*
 * Runs the first account setup: the player enters a name, picks an avatar and then a car, each
 * step moving panels forward through an "animationSequence" integer or the character's "in"/"out"
 * triggers. The next scene starts loading at once but stays inactive until BuyCarOk allows it.
 * Update enables the submit button only for a non-empty name with at least one Latin letter, and
 * ValidateName strips a just-typed character the allowed set rejects.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class CreateAccountMenu : MonoBehaviour {

	public InputField insertName;
    public Button submitBtn;
    public Animator usernameContentAnimator;
    public Animator chooseAvatarContentAnimator;
    public Animator avatarPanelAnimator;
    public Animator characterAnimator;

    public Animator buyCarContentAnimator;

    AsyncOperation nextScene;
    public string nextSceneName = "CarScene";

    /// <summary>
    /// Symbols ChechChar accepts beyond Latin letters and digits.
    /// </summary>
    char[] supportedChar = { '!', '@', '#', '$', '%', '^', '*', '.', '_', '-' ,'/', '\\', '|','(',')'};

    IEnumerator Start () {
        // Loading starts right away with activation held back, so LoadNextScene only has to
        // release it.
        nextScene = Application.LoadLevelAsync(nextSceneName);
        nextScene.allowSceneActivation = false;

        // The panel animators are sped up to 3.5× and the name step opened only after this 0.2 s
        // wait.
        yield return new WaitForSeconds(0.2f);

        if (usernameContentAnimator)
            usernameContentAnimator.speed = 3.5f;
        if (chooseAvatarContentAnimator)
            chooseAvatarContentAnimator.speed = 3.5f;
        if (avatarPanelAnimator)
            avatarPanelAnimator.speed = 3.5f;

        if (buyCarContentAnimator)
            buyCarContentAnimator.speed = 3.5f;

        if (usernameContentAnimator)
            usernameContentAnimator.SetInteger("animationSequence", 1);
    }

    // Update is called once per frame
    void Update () {
	    // IsAlphabet looks for a letter anywhere, so "1a" enables the button and "123" does not.
	    if(!string.IsNullOrEmpty(insertName.text) && IsAlphabet(insertName.text))
        {
            submitBtn.interactable = true;
        }
        else
        {
            submitBtn.interactable = false;
        }
	}

    public void LoadNextScene()
    {
        nextScene.allowSceneActivation = true;
    }

    /// <summary>
    /// The name is saved under "b1". The name panel moves to step 2 and the avatar panel to step 1,
    /// so each panel's number goes 1 to show and 2 to leave.
    /// </summary>
    public void SumbitName()
    {
        StaticValues.username = insertName.text;
        StaticValues.UpdateData("b1", StaticValues.username);

        if (usernameContentAnimator)
            usernameContentAnimator.SetInteger("animationSequence", 2);
        if (chooseAvatarContentAnimator)
            chooseAvatarContentAnimator.SetInteger("animationSequence", 1);
    }

    public void ChooseAvatarOk()
    {
        if (chooseAvatarContentAnimator)
            chooseAvatarContentAnimator.SetInteger("animationSequence", 2);

        if (avatarPanelAnimator)
            avatarPanelAnimator.SetInteger("animationSequence", 1);

        if (characterAnimator)
            characterAnimator.SetTrigger("out");
    }
    public void BuyCarOk()
    {
        if (buyCarContentAnimator)
            buyCarContentAnimator.SetInteger("animationSequence", 2);
        if (characterAnimator)
            characterAnimator.SetTrigger("out");
        LoadNextScene();
    }

    /// <summary>
    /// Brings the character back and opens the car step, which BuyCarOk then closes.
    /// </summary>
    public void AvatarSelected()
    {
        if (characterAnimator)
            characterAnimator.SetTrigger("in");
        if (buyCarContentAnimator)
            buyCarContentAnimator.SetInteger("animationSequence", 1);
    }

    /// <summary>
    /// Only the last character is checked, as when called after each keystroke: typing "abé" leaves
    /// "ab". Pasted text is not checked before its end.
    /// </summary>
    public void ValidateName()
    {
        if (string.IsNullOrEmpty(insertName.text))
            return;
        if (!IsAlphaNumeric(insertName.text[insertName.text.Length - 1].ToString()))
            insertName.text = insertName.text.Remove(insertName.text.Length - 1);
    }

    /// <summary>
    /// Returns true for A–Z, a–z, 0–9 or any character in supportedChar.
    /// </summary>
    bool ChechChar(char c)
    {
        bool ret = true;

        if (c < 'A' || c > 'Z')
            if (c < 'a' || c > 'z')
                if (c < '0' || c > '9')
                    ret = false;

        foreach (char sc in supportedChar)
        {
            if (sc == c)
                ret = true;
        }

        return ret;
    }

    public static bool IsAlphaNumeric(string str)
    {
        bool res = false;

        // IsMatch succeeds when any part of str matches, so for a single character it tests
        // membership in this class.
        Regex reg = new Regex(@"[0-9A-Za-z!-+_.{}~`<>()?[\]|\/@-]+");


        res = reg.IsMatch(str);

        return res;
    }

    public static bool IsAlphabet(string str)
    {
        bool res = false;

        Regex reg = new Regex(@"[A-Za-z]+");

        res = reg.IsMatch(str);

        return res;
    }

}
