/*
 * One selectable rim in the customize menu. It finds the "scrollMenu" HorizontalScrollSnap, then
 * each frame sets its Animator to Disabled when it is not the scroll's selected index, or to the
 * selection animation when it is. LoadRim fills the id, name, colour, ownership and cost from a
 * database row. RefreshRimColor recolours the matching tire asset's rim material.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Rim : MonoBehaviour
{

    public int index;
    public string rimName;
    public int colorId;
    public int rimId;
    public bool owned;
    public bool selected;
    public CostManager.Cost cost;
    public Animator rimAnim;
    HorizontalScrollSnap hss;

    void Start()
    {
        GameObject HSsnapObj = GameObject.Find("scrollMenu");
        if (HSsnapObj != null)
        {
            hss = HSsnapObj.GetComponent<HorizontalScrollSnap>();
        }
    }

    void Update()
    {
        if (hss != null)
        {
            // The state check keeps the Disabled trigger from being fired on every frame once the
            // Animator is already in that state.
            if (hss.selectedIndex != index)
            {
                if (!rimAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
                {
                    rimAnim.SetTrigger("Disabled");
                }
            }
            else
            {
                SetSelectedRimAnim();
            }
        }
    }

    public void LoadRim(System.Collections.ArrayList rimData)
    {
        // Uses row fields 0 (id), 2 (colour id), 3 (encrypted full name), 5 and 6 (encrypted owned
        // and selected flags). The rim name is the last space-separated word of the full name, so
        // "A B Tire2" gives "Tire2".
        rimId = int.Parse(rimData[0].ToString());
        string[] rims = Security.Decrypt(rimData[3].ToString()).Split(' ');
        rimName = rims[rims.Length - 1];
        colorId = int.Parse(rimData[2].ToString());
        owned = bool.Parse(Security.Decrypt(rimData[5].ToString()));
        selected = bool.Parse(Security.Decrypt(rimData[6].ToString()));

        // Cost is only looked up when a car is selected; otherwise it keeps its previous value.
        if (SharedMenuData.GetSelectedCar() != null)
        {
            cost = GameManager.costManager.GetRimCost(SharedMenuData.cars[SharedMenuData.selectedCarIndex].carClass, rimName);
        }
    }
    public void LoadRimByTireName(string tireName)
    {
        System.Collections.ArrayList rimData = ExecDbQuery.LoadRimByTireName(tireName);
        LoadRim(rimData);
    }

    public void ReloadData()
    {
        // Rebuilds the full tire name as the car name plus this rim's name to reload its row.
        LoadRimByTireName(SharedMenuData.GetSelectedCar().GetCarName() + " " + rimName);
    }
    public void RefreshRimColor(Car c)
    {
        ResourceManager rm = SharedMenuData.rm;
        System.Collections.ArrayList colors = ExecDbQuery.GetColorById(colorId);
        System.Collections.ArrayList co = (System.Collections.ArrayList)colors[0];
        // Expects a tire asset named company, car name and rim name joined by single spaces.
        GameObject currentTires = rm.tires.Where(
           RIM => RIM.name == c.company + " " + c.name + " " + rimName).FirstOrDefault().GetAsset<GameObject>();
        Transform[] allTransforms = currentTires.GetComponentsInChildren<Transform>();
        for (int i = 0; i < allTransforms.Length; i++)
        {
            if (allTransforms[i].tag == "Rim")
            {
                // Only the first transform tagged Rim is recoloured. Colour components are divided
                // by 255 to fit Color's 0–1 range. The material comes from sharedMaterials, so
                // every renderer using it changes too.
                float r = float.Parse(Security.Decrypt((string)co[1]));
                float g = float.Parse(Security.Decrypt((string)co[2]));
                float b = float.Parse(Security.Decrypt((string)co[3]));
                float matCapLookupIntensity = 1;

                Material mat = allTransforms[i].GetComponent<MeshRenderer>().sharedMaterials[0];

                mat.shader = Shader.Find("Beffio/Car Paint Opaque");
                mat.SetColor("_DiffuseColor", new Color(r / 255, g / 255, b / 255));
                mat.SetFloat("_MatCapLookupIntensity", matCapLookupIntensity);
                break;
            }
        }

    }

    /// <summary>
    /// Only scrolls the menu. The selection animation follows from Update once the scroll's
    /// selectedIndex matches this rim's index.
    /// </summary>
    public void clicked()
    {
        Debug.Log("Rim Name: " + rimName);

        if (hss != null)
        {
            hss.SetTarget(this.index);
        }
    }


    public void SetSelectedRimAnim()
    {
        // Acts only once the Disabled state has settled outside a transition, so the trigger isn't
        // re-fired mid-change. It first disables every other rim through the RimManager under the
        // same root.
        if (rimAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled")
            && !rimAnim.IsInTransition(0))
        {
            transform.root.GetComponentInChildren<RimManager>().DeselectAllRims(rimAnim);
            rimAnim.SetTrigger("DragSelected");
        }
    }
}
