/*
 * Builds the window tint picker: a centred row of color buttons from the database color list.
 * While it creates them, it points the snap scroller at the button whose id matches the car's
 * current window color. The menu name is set in Awake and the buttons in Start.
 * DeselectAllColorButton and StockSelected act on the stored animators. No manager receives the
 * list, unlike in the rim and spoiler menus.
 */
#region

using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

#endregion

public class CustomizeWindowMenu : MonoBehaviour
{
    /// <summary>
    /// Stores the Animator of each button in creation order.
    /// </summary>
    ArrayList colorButtons;
    CustomizeTopMenu customizeTopMenu;

    public GameObject colorsPanel;
    public HorizontalScrollSnap colorButtonSnapScroll;

    public GameObject windowColorButtonPrefab;

    private void Awake()
    {
        SharedMenuData.menuName = "CustomizeWindowMenu";
    }

    private void Start()
    {
        var transList = colorsPanel.GetComponentsInChildren<Transform>();
        CreateWindowColorButtons();
    }

    private void CreateWindowColorButtons()
    {
        colorButtons = new ArrayList();
        Car car = SharedMenuData.GetSelectedCar();
        int carId = car.GetId();

        #region=> Dynamic enginer buttons size
        ArrayList colors = ExecDbQuery.GetColorsList();
        RectTransform colorsPanelRect = (RectTransform)colorsPanel.transform;
        colorsPanelRect.sizeDelta = new Vector2(0, colorsPanelRect.sizeDelta.y);
        Vector2 colorButtonPrefabSize = windowColorButtonPrefab.GetComponent<RectTransform>().sizeDelta;
        // Slots here take 1.3 prefab widths. With a prefab 100 wide and 3 colors, spacing is 130,
        // the panel is 390 wide, and buttons sit at x -112.5, 17.5 and 147.5.
        float colorButtonWidth = colorButtonPrefabSize.x * 1.3f;
        float totalPosition = -(colors.Count * colorButtonWidth) / 2;
        colorsPanelRect.sizeDelta = new Vector2(colors.Count * colorButtonWidth, colorsPanelRect.sizeDelta.y);
        #endregion

        #region=> Create Buttons With specific size
        for (int i = 0; i < colors.Count; i++)
        {
            ArrayList color = (ArrayList)colors[i];

            GameObject temp = Instantiate(windowColorButtonPrefab);
            colorButtons.Add(temp.GetComponent<Animator>());

            temp.transform.SetParent(colorsPanelRect, false);
            temp.transform.localScale = new Vector3(1, 1, 1);
            temp.GetComponent<RectTransform>().anchoredPosition = 
                new Vector2(totalPosition + colorButtonPrefabSize.x / 2 + colorButtonWidth / 4, 0);

            ColorButton cb = temp.GetComponent<ColorButton>();
            cb.id = (int)color[0];
            cb.positionIndex = i;
            // Converts each channel with ToString before decrypting, then parses it as a float.
            cb.r = float.Parse(Security.Decrypt(color[1].ToString()));
            cb.g = float.Parse(Security.Decrypt(color[2].ToString()));
            cb.b = float.Parse(Security.Decrypt(color[3].ToString()));
            cb.matcap = 1f;
            cb.reflectionAmount = 0.2f;

            // Selects the car's current tint. StartingScreen is set one above the index, so the
            // fourth button (i = 3) gives selectedIndex 3 and StartingScreen 4. If no id matches,
            // the scroller keeps its defaults. If several match, the last one wins.
            if (car.windowColorId == cb.id)
            {
                colorButtonSnapScroll.selectedIndex = i;
                colorButtonSnapScroll.StartingScreen = i + 1;
                colorButtonSnapScroll.StartExecute();
                colorButtonSnapScroll.SetTarget(i);
            }
            totalPosition += colorButtonWidth;
        }
        #endregion
    }

    /// <summary>
    /// Deselect All Color Button Except SelectedAnim
    /// </summary>
    public void DeselectAllColorButton(Animator selectedAnim)
    {
        // Triggers "Disabled" on all stored animators except selectedAnim, or on all of them when
        // it is null.
        for (int i = 0; i < colorButtons.Count; i++)
        {
            Animator anim = (Animator)colorButtons[i];
            if (anim != selectedAnim)anim.SetTrigger("Disabled");
        }
    }

    public void StockSelected()
    {
        // No-op when the list is null or empty; otherwise resets each button to stock.
        if (colorButtons != null && colorButtons.Count > 0)
            for (int i = 0; i < colorButtons.Count; i++)
            {
                ColorButton cb = ((Animator)colorButtons[i]).transform.GetComponent<ColorButton>();
                cb.SetStockSelected();
            }
    }
}
