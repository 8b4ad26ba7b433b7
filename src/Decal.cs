/*
 * Represents one decal entry in a horizontally snapping scroll menu and keeps its data and
 * animator in step with which entry is centred. Start finds the scroll component through the
 * object named "scrollMenu", and Update compares its selectedIndex with this entry's index every
 * frame. LoadDecal fills the fields from a database row, decrypting some columns before parsing
 * them. When this entry becomes centred, SetSelectedDecalAnim asks the DecalManager under the same
 * root to disable every other decal animator before it triggers its own selection state.
 */
using UnityEngine;
using System.Collections;

public class Decal : MonoBehaviour
{
    /// <summary>
    /// Position in the scroll menu; Update compares it with the scroll's selectedIndex, and clicked
    /// passes it to SetTarget.
    /// </summary>
    public int index;
    public string decalName;
    public int decalId;
    public int xp;
    public int bonus;
    public bool owned;
    public bool selected;
    public int colorId;
    public bool isColorable;
    public CostManager.Cost cost;
    public Animator decalAnim;
    public bool isSelectedIndex;
    private HorizontalScrollSnap hss;

    public Sprite selectedSprite;
    public Sprite deselectedSprite;

    void Start()
    {
        hss = GameObject.Find("scrollMenu").GetComponent<HorizontalScrollSnap>();
    }
    void Update()
    {
        if (hss.selectedIndex != index)//not selected index
        {
            // The Disabled trigger is set only while the animator is not already in that state, so
            // it is not fired again every frame.
            if (!decalAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
            {
                decalAnim.SetTrigger("Disabled");
            }

            this.isSelectedIndex = false;
        }
        else//selected index
        {
            SetSelectedDecalAnim();
            this.isSelectedIndex = true;
        }
    }
    public void LoadDecal(ArrayList decalData)
    {
        // Columns read: 0 id, 2 colour id, 5 owned, 6 selected, 7 colorable, 8 bonus, and 5 to 8
        // pass through Security.Decrypt first. The cost lookup uses decalName, which this method
        // never assigns, so it must already be set.
        decalId = int.Parse(decalData[0].ToString());

        if (SharedMenuData.GetSelectedCar() != null)
        {
            cost = GameManager.costManager.GetDecalCost(SharedMenuData.cars[SharedMenuData.selectedCarIndex].carClass, this.decalName);
        }


        bonus = int.Parse(Security.Decrypt(decalData[8].ToString()));
        xp = 100;
        owned = bool.Parse(Security.Decrypt((string)decalData[5]));
        selected = bool.Parse(Security.Decrypt((string)decalData[6]));
        colorId = int.Parse(decalData[2].ToString());
        isColorable = bool.Parse(Security.Decrypt(decalData[7].ToString()));
    }

    public void ReloadData()
    {
        ArrayList decalData = ExecDbQuery.LoadDecalById(this.decalId);
        LoadDecal(decalData);
    }

    public void clicked()
    {
        Debug.Log("Decal Name: " + this.decalName);
        hss.SetTarget(this.index);
    }

    public void SetSelectedDecalAnim()
    {
        // Acts only once the animator has settled in Disabled and is not in a transition, so
        // repeated calls from Update trigger DragSelected just once per selection.
        if (decalAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
        {
            if (!decalAnim.IsInTransition(0))
            {
                Debug.Log("salam Omadim inia");
                transform.root.GetComponentInChildren<DecalManager>().DeselectAllDecals(this.decalAnim);
                decalAnim.SetTrigger("DragSelected");
            }
        }
    }
}
