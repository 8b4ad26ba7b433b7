/*
 * Builds the spoiler color picker: a centred row of buttons, one per row of the database color
 * list, with their animators kept in creation order. In Start the row is passed with the snap
 * scroller to SpoilerManager.SetDefaultSpoiler, and then the menu name and camera preset are set.
 * Unlike the rim menu, all of this waits until Start. The buttons read their ColorButton from the
 * root object.
 */
#region

using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

#endregion

public class CustomizeSpoilerMenu : MonoBehaviour
{
    /// <summary>
    /// Stores the Animator of each created button, indexed like the ColorButton positionIndex
    /// values.
    /// </summary>
    ArrayList colorButtons;
    public SpoilerManager spoilerManager;
    CustomizeTopMenu customizeTopMenu;

    public GameObject spoilerColorButtonPrefab;
    public GameObject colorPanel;
    public HorizontalScrollSnap colorPanelHSS;
    private void Awake()
    {

    }

    private void Start()
    {
        CreateSpoilerColorButtons();
        // The list must be filled first, so this call has to follow CreateSpoilerColorButtons.
        spoilerManager.SetDefaultSpoiler(colorPanelHSS, colorButtons);
        SharedMenuData.menuName = "CustomizeSpoilerMenu";
        SharedMenuData.cameraManager.SetCameraPosition("CustomizeSpoiler", true);
    }

    private void CreateSpoilerColorButtons()
    {
        colorButtons = new ArrayList();
        Car car = SharedMenuData.GetSelectedCar();
        int carId = car.GetId();

        #region=> Dynamic enginer buttons size
        ArrayList colors = ExecDbQuery.GetColorsList();
        RectTransform colorPanelRect = (RectTransform)colorPanel.transform;
        colorPanelRect.sizeDelta = new Vector2(0, colorPanelRect.sizeDelta.y);
        Vector2 colorButtonPrefabSize = spoilerColorButtonPrefab.GetComponent<RectTransform>().sizeDelta;
        // Uses 1.9 prefab widths per slot. For example, 5 colors with a prefab 80 wide give
        // spacing 152, a panel 760 wide and a first button at x -380 + 40 + 38 = -302, and each
        // later button sits 152 further right. With an empty list, the panel has width 0.
        float colorButtonWidth = colorButtonPrefabSize.x * 1.9f;
        float totalPosition = -(colors.Count * colorButtonWidth) / 2;
        colorPanelRect.sizeDelta = new Vector2(colors.Count * colorButtonWidth, colorPanelRect.sizeDelta.y);
        #endregion

        #region=> Create Buttons With specific size
        for (int i = 0; i < colors.Count; i++)
        {
            ArrayList color = (ArrayList)colors[i];

            GameObject temp = Instantiate(spoilerColorButtonPrefab);
            colorButtons.Add(temp.GetComponent<Animator>());

            temp.transform.SetParent(colorPanelRect, false);
            temp.transform.localScale = new Vector3(1, 1, 1);
            temp.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(totalPosition + colorButtonPrefabSize.x / 2 + colorButtonWidth / 4, 0);

            // Row layout is an int id at index 0, then three encrypted channel strings that are
            // decrypted and parsed as floats.
            ColorButton cb = temp.GetComponent<ColorButton>();
            cb.id = (int)color[0];
            cb.positionIndex = i;
            cb.r = float.Parse(Security.Decrypt((string)(color[1])));
            cb.g = float.Parse(Security.Decrypt((string)(color[2])));
            cb.b = float.Parse(Security.Decrypt((string)(color[3])));
            cb.matcap = 1f;
            cb.reflectionAmount = 0.2f;

            totalPosition += colorButtonWidth;
        }
        #endregion
    }

    /// <summary>
    /// Deselect All Color Button Except SelectedAnim
    /// </summary>
    public void DeselectAllColorButton(Animator selectedAnim)
    {
        // Triggers "Disabled" on every stored animator except selectedAnim. With null, every
        // button is disabled. colorButtons is filled in Start, so a call before Start reaches a
        // null list.
        for (int i = 0; i < colorButtons.Count; i++)
        {
            Animator anim = (Animator)colorButtons[i];
            if (anim != selectedAnim)
                anim.SetTrigger("Disabled");
        }
    }

    public void StockSelected()
    {
        // Skips when the list is missing or empty; otherwise resets every button to its stock
        // state.
        if (colorButtons != null && colorButtons.Count > 0)
            for (int i = 0; i < colorButtons.Count; i++)
            {
                ColorButton cb = ((Animator)colorButtons[i]).transform.GetComponent<ColorButton>();
                cb.SetStockSelected();
            }
    }
}
