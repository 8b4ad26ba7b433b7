using UnityEngine;

/// <summary>
/// One colour of a customize menu's colour scroller, made by the menu from a colour row (id and
/// r, g, b from 0 to 255). Like the decal and rim tiles it follows its scroll snap: when its
/// positionIndex becomes the selected index, it deselects the other buttons and puts its colour
/// on the part that the open menu (SharedMenuData.menuName) paints.
/// </summary>
public class ColorButton : MonoBehaviour
{
    public int id;
    public int positionIndex;
    public float r, g, b;
    public float matcap;
    public float reflectionAmount;

    private Animator colorAnim;
    private HorizontalScrollSnap hss;

    void Start()
    {
        colorAnim = GetComponent<Animator>();
        // The menus put the buttons in the content of the colour scroller.
        hss = GetComponentInParent<HorizontalScrollSnap>();
    }

    void Update()
    {
        if (hss.selectedIndex != positionIndex)
        {
            if (!colorAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
            {
                colorAnim.SetTrigger("Disabled");
            }
        }
        // Only from a settled Disabled state, so the colour is put on once per selection.
        else if (colorAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && !colorAnim.IsInTransition(0))
        {
            SetSelectedColor();
            colorAnim.SetTrigger("DragSelected");
        }
    }

    void SetSelectedColor()
    {
        Car car = SharedMenuData.GetSelectedCar();
        Transform root = transform.root;
        switch (SharedMenuData.menuName)
        {
            case "CustomizeColorMenu":
                root.GetComponentInChildren<CustomizeColorMenu>().DeselectAllColorButton(colorAnim);
                car.ChangeColor(this, "Beffio/Car Paint Opaque");
                break;
            case "CustomizeWindowMenu":
                root.GetComponentInChildren<CustomizeWindowMenu>().DeselectAllColorButton(colorAnim);
                car.ChangeWindowColor(this, "Beffio/Car Paint Transparent");
                break;
            case "CustomizeDecalMenu":
                root.GetComponentInChildren<CustomizeDecalMenu>().DeselectAllColorButton(colorAnim);
                car.ChangeDecalColor(this, "Beffio/Car Paint Opaque");
                break;
            case "CustomizeRimMenu":
                root.GetComponentInChildren<CustomizeRimMenu>().DeselectAllColorButton(colorAnim);
                car.ChangeRimColor(this, "Beffio/Car Paint Opaque");
                break;
            case "CustomizeSpoilerMenu":
                root.GetComponentInChildren<CustomizeSpoilerMenu>().DeselectAllColorButton(colorAnim);
                car.ChangeSpoilerColor(this, "Beffio/Car Paint Opaque");
                break;
            case "CustomizeIntriorMenu":
                // The interior colour is only shown here; the menu's equip or buy button applies it.
                CustomizeIntriorMenu intriorMenu = root.GetComponentInChildren<CustomizeIntriorMenu>();
                intriorMenu.DeselectAllColorButton(colorAnim);
                intriorMenu.SetSelectedColor(id, gameObject);
                car.ChangeIntriorColor(this, "Beffio/Car Paint Opaque");
                break;
        }
    }

    /// <summary>
    /// The stock part takes no colour, so no colour shows as selected. The rim menu calls this
    /// while it is still building, before Start.
    /// </summary>
    public void SetStockSelected()
    {
        GetComponent<Animator>().SetTrigger("Disabled");
    }
}
