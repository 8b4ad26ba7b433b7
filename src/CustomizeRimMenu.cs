/*
 * Builds a horizontal row of rim color buttons, one per row of the database color list, laid out
 * around the centre of a panel. The button animators are kept in creation order and handed, with
 * the snap scroller, to RimManager.SetDefaultRim. That call also receives the selected car's rim
 * state. DeselectAllColorButton and StockSelected then act on the same list. All setup happens in
 * Awake, followed by the menu name and the camera preset.
 */
#region

using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

#endregion

public class CustomizeRimMenu : MonoBehaviour
{
    /// <summary>
    /// Holds each button's Animator in the order the buttons were created, so index i matches that
    /// ColorButton's positionIndex.
    /// </summary>
    ArrayList colorButtons;
    public RimManager rimManager;
    CustomizeTopMenu customizeTopMenu;

    public GameObject rimColorButtonPrefab;
    public GameObject colorsPanel;
    public HorizontalScrollSnap colorPanelSnapScroll;
    Car car;

    private void Awake()
    {
        car = SharedMenuData.GetSelectedCar();
        CreateRimColorButtons();
        // Needs the buttons to exist already, so it must follow CreateRimColorButtons.
        rimManager.SetDefaultRim(colorPanelSnapScroll, colorButtons);
        SharedMenuData.menuName = "CustomizeRimMenu";
        SharedMenuData.cameraManager.SetCameraPosition("CustomizeRim", true);
    }

    private void CreateRimColorButtons()
    {
        colorButtons = new ArrayList();
        Car car = this.car;
        int carId = car.GetId();

        #region=> Dynamic enginer buttons size
        ArrayList colors = ExecDbQuery.GetColorsList();
        RectTransform colorsPanelRect = (RectTransform)colorsPanel.transform;
        // Layout: each button takes 1.9 prefab widths, and the panel becomes count × that width.
        // With a prefab 100 wide and 4 colors, spacing is 190 and the panel is 760. totalPosition
        // starts at -380, so buttons sit at x -282.5, -92.5, 97.5 and 287.5. With no colors, the
        // panel width is 0 and no buttons are made.
        colorsPanelRect.sizeDelta = new Vector2(0, colorsPanelRect.sizeDelta.y);
        Vector2 colorButtonPrefabSize = rimColorButtonPrefab.GetComponent<RectTransform>().sizeDelta;
        float colorButtonWidth = colorButtonPrefabSize.x * 1.9f;
        float totalPosition = -(colors.Count * colorButtonWidth) / 2;
        colorsPanelRect.sizeDelta = new Vector2(colors.Count * colorButtonWidth, colorsPanelRect.sizeDelta.y);
        #endregion

        #region=> Create Buttons With specific size
        for (int i = 0; i < colors.Count; i++)
        {
            ArrayList color = (ArrayList)colors[i];

            GameObject temp = Instantiate(rimColorButtonPrefab);
            colorButtons.Add(temp.GetComponent<Animator>());

            temp.transform.SetParent(colorsPanelRect, false);
            temp.transform.localScale = new Vector3(1, 1, 1);
            temp.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(totalPosition + colorButtonPrefabSize.x / 2 + colorButtonWidth / 4, 0);

            // Looks up ColorButton on the button or its children, then fills it from the row.
            // Index 0 is an int id, and indexes 1 to 3 are encrypted strings that are decrypted
            // and parsed as the red, green and blue channels.
            ColorButton cb = temp.GetComponentInChildren<ColorButton>();
            cb.id = (int)color[0];
            cb.positionIndex = i;
            cb.r = float.Parse(Security.Decrypt((string)(color[1])));
            cb.g = float.Parse(Security.Decrypt((string)(color[2])));
            cb.b = float.Parse(Security.Decrypt((string)(color[3])));
            // Every rim button gets the same matcap and reflection values.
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
        // Fires "Disabled" on every button except the one passed in. Passing null disables all of
        // them. The list must already have been built in Awake.
        for (int i = 0; i < colorButtons.Count; i++)
        {
            Animator anim = (Animator)colorButtons[i];
            if (anim != selectedAnim)
                anim.SetTrigger("Disabled");
        }
    }

    public void StockSelected()
    {
        // Does nothing when no buttons exist; otherwise asks each button to mark itself as
        // stock-selected.
        if (colorButtons != null && colorButtons.Count > 0)
            for (int i = 0; i < colorButtons.Count; i++)
            {
                ColorButton cb = ((Animator)colorButtons[i]).transform.GetComponent<ColorButton>();
                cb.SetStockSelected();
            }
    }
}
