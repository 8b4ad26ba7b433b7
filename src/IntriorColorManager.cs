/*
 * Colours a set of interior materials from the car's stored colour and saves changes to the colour
 * list. Start uses ingameCar in tutorial mode and the selected car otherwise, registers itself on
 * that car, and applies the first id in its owned list. SetIntriorColor reads a colour row by id
 * and writes it to every material's _Color. ApplyIntriorColor stores a new id and saves a
 * dash-separated list that starts with that id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class IntriorColorManager : MonoBehaviour
{
    public Material[] colorableMaterials;

    int intriorColorId = 1;

    void Start()
    {
        Car car;

        if (StaticValues.gameMode == StaticValues.GameMode.tutorial)
        {
            car = SharedMenuData.ingameCar;
        }
        else
        {
            car = SharedMenuData.cars[SharedMenuData.selectedCarIndex];
        }

        // The first owned id is taken as the current colour, which matches
        // CreateIntriorColorString putting the selection first.
        intriorColorId = int.Parse(car.GetOwnedIntriorColorsId()[0]);
        car.intriorColorManager = this;
        SetIntriorColor(intriorColorId);
    }

    public void RefreshIntriorColor()
    {
        SetIntriorColor(intriorColorId);
    }

    public void SetIntriorColor(int colorId)
    {
        ArrayList colorSetting = ExecDbQuery.GetColorById(colorId);

        ArrayList rawIntriorColor = (ArrayList)colorSetting[0];

        // Channels are decrypted and scaled from 0 to 255 down to 0 to 1, so "128" becomes about
        // 0.502, and alpha is fixed at 1.
        var r = float.Parse(Security.Decrypt((string)rawIntriorColor[1])) / 255f;
        var g = float.Parse(Security.Decrypt((string)rawIntriorColor[2])) / 255f;
        var b = float.Parse(Security.Decrypt((string)rawIntriorColor[3])) / 255f;

        foreach (Material colorableMaterial in colorableMaterials)
        {
            colorableMaterial.SetColor("_Color", new Color(r, g, b, 1f));
        }
    }

    public void ApplyIntriorColor(int colorId)
    {
        intriorColorId = colorId;
        UpdateCarIntriorColor(colorId);
    }

    void UpdateCarIntriorColor(int colorId)
    {
        Car selectedCar = SharedMenuData.GetSelectedCar();

        string newIntriorColor = CreateIntriorColorString(colorId, selectedCar.GetOwnedIntriorColorsId());


        selectedCar.intriorColorId = newIntriorColor;
        ExecDbQuery.UpdateIntriorColorId(selectedCar.GetId(), newIntriorColor);
    }

    /// <summary>
    /// Removes the selected id if present, then puts it first: selected 3 with owned ["1","3","5"]
    /// gives "3-1-5". The trailing dash is removed at the end, so an empty owned list gives "3".
    /// </summary>
    string CreateIntriorColorString(int selectedColor, List<string> ownedColors)
    {
        if (ownedColors.Contains(selectedColor.ToString()))
        {
            ownedColors.Remove(selectedColor.ToString());
        }

        StringBuilder result = new StringBuilder(string.Empty);
        result.Append(selectedColor.ToString() + "-");
        foreach (string ownedColor in ownedColors)
        {
            result.Append(ownedColor + "-");
        }
        result.Remove(result.Length - 1, 1);

        return result.ToString();
    }
}
