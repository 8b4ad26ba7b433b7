/*
 * Runs the plate-editing menu for the selected car. Awake keeps the car's current plate as the
 * default and looks up the gold price for the car's class, and Start shows and focuses the input
 * after two seconds. Each edit removes disallowed characters and previews the plate on the car.
 * When editing ends with text that differs from the default, the input is hidden and a purchase
 * prompt shows the price. Buying charges gold, writes the plate to the database and counts the
 * purchase, and either way CloseWindow returns to the customize menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class ChangePlate : CustomizeManager
{
    /// <summary>
    /// Counts plates bought since the last ResetBoughtItemNumber; GetBoughtItemNumber reports it to
    /// CustomizeManager callers.
    /// </summary>
    int boughtPlateNumber;

    CostManager.Cost buyPlateCost;

    public GameObject noCoinWindow;
    public GameObject buyPlate;

    public InputField plateText;
    public PersianText txtDescription;
    public Text txtChangeCost;

    Car car;
    /// <summary>
    /// These are symbols ChechChar accepts in addition to ASCII letters and digits.
    /// </summary>
    readonly char[] supportedChar = new char[] {'!','@', '#', '$', '%', '^', '*', '.', '_', '-', '/', '\\', '|', '(', ')' };
    /// <summary>
    /// This is the plate as it was on entering the menu. Plate_ChangeFinished compares against it
    /// to decide whether a purchase prompt is needed.
    /// </summary>
    string defaultPlateText;

    bool valueSeted;

    void Awake()
    {
        SharedMenuData.menuName = "CustomizePlateMenu";
        car = SharedMenuData.GetSelectedCar();
        buyPlateCost = GameManager.costManager.GetPlateCost(car.carClass);
        plateText.text = car.carPlate;
        defaultPlateText = car.carPlate;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // The input appears two seconds after the menu starts and is selected and focused one
        // frame after it is activated.
        yield return new WaitForSeconds(2);
        plateText.gameObject.SetActive(true);
        yield return null;
        plateText.Select();
        plateText.ActivateInputField();
    }

    void Update()
    {

    }

    public override int GetBoughtItemNumber()
    {
        return boughtPlateNumber;
    }

    public override void ResetBoughtItemNumber()
    {
        boughtPlateNumber = 0;
    }

    public void btnChangePlate()
    {
        plateText.Select();
        plateText.ActivateInputField();
    }

    public void Plate_ValueChanged()
    {
        ValidateName();
        // The edit is applied to the car only as a preview. Only SubmitPlate writes it to the
        // database.
        car.carPlate = plateText.text;
        car.SetPlate(SharedMenuData.selectedCar, true);
    }

    public void Plate_ChangeFinished()
    {
        ValidateName();
        car.carPlate = plateText.text;
        car.SetPlate(SharedMenuData.selectedCar, true);
        // If the finished text equals the starting plate, no prompt is shown and the input stays
        // visible.
        if (!defaultPlateText.Equals(plateText.text))
        {
            plateText.gameObject.SetActive(false);
            // The "X" placeholder in the description is replaced with the gold price.
            txtDescription.SetPersianText(txtDescription.persianText.Replace("X", buyPlateCost.goldCost.ToString()));
            txtChangeCost.text = "×" + buyPlateCost.goldCost.ToString();
            buyPlate.SetActive(true);
        }

    }
    public void BuyPlateBtn_Clicked()
    {
        // The price is looked up again at click time rather than reusing the value from Awake.
        buyPlateCost = GameManager.costManager.GetPlateCost(car.carClass);

        if (PurchaseManager.BuyPlate(buyPlateCost.goldCost, PurchaseManager.BuyType.goldCoin))
        {
            boughtPlateNumber++;
            SubmitPlate();
            SharedMenuData.gameSoundController.PlayPerfectShift();
            if (SharedMenuData.topMenu != null)
                SharedMenuData.topMenu.SetMenu();
        }
        else
        {
            GameManager.windowManager.ShowWindow(noCoinWindow);
        }
        // CloseWindow runs whether or not the purchase succeeded, so a failed purchase also leaves
        // this menu after showing the no-coin window.
        CloseWindow();
    }

    void SubmitPlate()
    {
        // The database write comes before the in-memory car and its displayed plate are updated.
        ExecDbQuery.SubmitPlate(plateText.text, car.id);
        car.carPlate = plateText.text;
        car.SetPlate(SharedMenuData.selectedCar, true);
    }

    public void CloseWindow()
    {
        // The camera moves back, the customize scene is loaded additively and this scene is
        // unloaded. Then the car is reloaded and its plate reapplied.
        SharedMenuData.cameraManager.SetCameraPosition("CustomizeMenu", SharedMenuData.selectedCar.transform.position, false);
        SceneManagerPro.LoadSceneAsync("CustomizeMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        SceneManagerPro.UnloadScene("CustomizePlateMenu");


        car.LoadCar(true);
        car.SetPlate(SharedMenuData.selectedCar, true);
    }

    public void ValidateName()
    {
        // Null or empty text is left unchanged.
        if (string.IsNullOrEmpty(plateText.text)) return;
        // Walks backwards so removing a character leaves the indices still to be checked in place.
        // The text is set once at the end, because setting it runs this check again.
        string text = plateText.text;
        for (int i = text.Length - 1; i >= 0; i--)
        {
            char c = text[i];

            // Each character is tested on its own against IsAlphaNumeric's pattern, and spaces are
            // kept: "AB é1" becomes "AB 1".
            if (!IsAlphaNumeric(c.ToString()) && c != ' ')
                text = text.Remove(i, 1);

        }
        plateText.text = text;

    }

    /// <summary>
    /// Returns true for ASCII letters, digits, or any character in supportedChar, and false
    /// otherwise.
    /// </summary>
    bool ChechChar(char c)
    {
        bool resault = true;

        //English
        if (c < 'A' || c > 'Z')
        {
            //lowercase
            if (c < 'a' || c > 'z' )
            { //number
                if (c < '0' || c > '9')
                {
                    resault = false;
                }
            }
        }

        foreach (char item in supportedChar)
        {
            if (item == c) resault = true;

        }

        return resault;
    }

    public static bool IsAlphaNumeric(string str)
    {
        bool result = false;
        // IsMatch succeeds if any part of the string matches, so a longer string passes if it
        // contains one allowed character. The "!-+" range covers every character from '!' to '+'.
        Regex regex = new Regex(@"[0-9A-Za-z!-+_.{}~`<>()?[\]|\/@-]+");
        result = regex.IsMatch(str);
        return result;
        
    }

    public static bool IsAlphabet(string str)
    {
        bool result = false;
        // Returns true if the string contains at least one ASCII letter.
        Regex regex = new Regex(@"[A-Za-z]+");
        result = regex.IsMatch(str);
        return result;
        
    }
}
