/*
 * Builds and tracks a horizontal carousel of profile pictures inside a ScrollRect driven by
 * HorizontalScrollSnap. Start creates one item for each picture not named none, numbers the items
 * from 0 to match the snap's screen indices and aims the snap at the current picture. LateUpdate
 * recolours the items whenever the snap's selected index changes. SelectBtn_Clicked and
 * GetSelectedPictureName map that index back to the sprite name read from each item's itemPicture
 * child.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;

public class ProfilePictureManager : MonoBehaviour
{
    public GameObject profilePictureMenu;
    public GameObject profilePictureItemPrefab;
    public Color selectedColor, diselectedColor;

    /// <summary>
    /// selectedIndex starts at 0 and lastSelectedIndex at -1, so the first LateUpdate always
    /// colours the items.
    /// </summary>
    int selectedIndex, lastSelectedIndex = -1;
    RectTransform content;

    void Start()
    {
        Debug.Log("PPM Started");
        ResourceManager rm = SharedMenuData.rm;
        float p_sz = profilePictureItemPrefab.GetComponent<RectTransform>().sizeDelta.x;
        float pc_sz = p_sz * 1.2f;
        // Items are laid out starting half the total width left of centre, and that count includes
        // none entries even though they get no item.
        float pos_x = -rm.profilePictures.Count * pc_sz / 2;

        content = GetComponent<ScrollRect>().content;
        // Content width is fixed at 60 slots, however many pictures exist.
        content.sizeDelta = new Vector2(60 * pc_sz, content.sizeDelta.y);
        int i = 0;

        lastSelectedIndex = -1;
        HorizontalScrollSnap HSS = GetComponent<HorizontalScrollSnap>();

        HSS.Screens = 0;
        HSS.StartingScreen = 1;
        HSS.selectedIndex = 0;
        HSS.StartingScreen = (rm.profilePictures.Count / 2);

        foreach (AssetLoader ap in rm.profilePictures)
        {
            if (ap.name != "none")
            {
                HSS.Screens++;
                if (ap.name == StaticValues.profilePictureName)
                {
                    // The matching picture becomes the starting screen and the target; i is still
                    // the index this item is about to receive.
                    HSS.StartingScreen = i + 1;
                    selectedIndex = i;
                    HSS.SetTarget(i);
                }

                GameObject toInstantiate = Instantiate(profilePictureItemPrefab);
                RectTransform panel = toInstantiate.GetComponent<RectTransform>();
                panel.parent = content;
                panel.localScale = new Vector3(1, 1, 1);
                // With a prefab width of 100 the slots are 120 wide, so for five pictures the
                // first item sits at -300 + 50 + 30 = -220 and the next at -100.
                panel.anchoredPosition = new Vector2(pos_x + p_sz / 2 + pc_sz / 4, 0);
                pos_x += pc_sz;

                ProfilePictureItem item = toInstantiate.GetComponent<ProfilePictureItem>();
                item.index = i++;
                item.image = ap.GetAsset<Sprite>();
            }
        }
        HSS.StartExecute();
    }

    public void SelectBtn_Clicked()
    {
        HorizontalScrollSnap HSS = GetComponent<HorizontalScrollSnap>();
        // If no item carries the snapped index, nothing is saved and the menu stays open.
        selectedIndex = HSS.selectedIndex;

        ProfilePictureItem[] items = GetComponentsInChildren<ProfilePictureItem>();
        foreach (ProfilePictureItem item in items)
        {
            Image image = item.transform.FindChild("itemPicture").GetComponent<Image>();
            if (item.index == selectedIndex)
            {
                StaticValues.profilePictureName = image.sprite.name;
                StaticValues.UpdateData("b3", StaticValues.profilePictureName);
                profilePictureMenu.SetActive(false);
                if (ProfileMenu.instance != null)
                {
                    ProfileMenu.instance.SetMenu();
                }
                break;
            }
        }
    }

    public string GetSelectedPictureName()
    {
        HorizontalScrollSnap HSS = GetComponent<HorizontalScrollSnap>();
        selectedIndex = HSS.selectedIndex;

        ProfilePictureItem[] items = GetComponentsInChildren<ProfilePictureItem>();
        foreach (ProfilePictureItem item in items)
        {
            Image image = item.transform.FindChild("itemPicture").GetComponent<Image>();
            if (item.index == selectedIndex)
            {
                return image.sprite.name;
            }
        }
        // Empty when no item matches the snap's index.
        return string.Empty;
    }

    void LateUpdate()
    {
        HorizontalScrollSnap HSS = GetComponent<HorizontalScrollSnap>();
        selectedIndex = HSS.selectedIndex;
        if (selectedIndex != lastSelectedIndex)
        {
            lastSelectedIndex = selectedIndex;
            ProfilePictureItem[] items = GetComponentsInChildren<ProfilePictureItem>();
            foreach (ProfilePictureItem item in items)
            {
                Image image = item.gameObject.GetComponent<Image>();
                if (item.index == selectedIndex)
                {
                    image.color = selectedColor;
                }
                else
                {
                    image.color = diselectedColor;
                }
            }
        }
    }
}
