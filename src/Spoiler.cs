/*
 * Represents one spoiler card in a horizontal scroll menu. LoadSpoiler fills the card from a
 * database row and decrypts the name, owned and selected columns with Security.Decrypt. It also
 * looks up the price for the selected car's class. Each frame the card compares its index with the
 * scroll menu's selectedIndex: when off-center it triggers the Disabled animation, and when
 * centered it plays the selection animation. RefreshSpoilerColor paints the matching asset's
 * material from a color row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Linq;



public class Spoiler : MonoBehaviour
{
	public int index;
	public string spoilerName;
	public int colorId;
	public int spoilerId;
	public bool owned = false;
	public bool selected = false;

	public CostManager.Cost cost;

	public Animator spoilerAnim;
	HorizontalScrollSnap hss;
	public Sprite selectedSprite;
	public Sprite deselectedSprite;
	Image image;

	void Start()
	{
		GameObject obj = GameObject.Find("scrollMenu");
		if (obj != null)
		{
			hss = GameObject.Find("scrollMenu").GetComponent<HorizontalScrollSnap>();
		}
	}

	void Update()
	{
		if (hss.selectedIndex != index)
		{
			if (!spoilerAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				spoilerAnim.SetTrigger("Disabled");
			}

		}
		else
		{
			SetSelectedSpoilerAnim();

		}
	}
	public void LoadSpoiler(ArrayList spoilerData)
	{
		spoilerName = Security.Decrypt(spoilerData[3].ToString());
		// Keeps only the text from "Spoiler" onward, so a full name that starts with the car
		// prefix becomes a short name like "Spoiler2".
		spoilerName = spoilerName.Substring(spoilerName.IndexOf("Spoiler"));
		spoilerId = Int32.Parse(spoilerData[0].ToString());
		if (SharedMenuData.GetSelectedCar() != null)
			cost = GameManager.costManager.GetSpoilerCost(SharedMenuData.cars[SharedMenuData.selectedCarIndex].carClass, spoilerName);
		colorId = Int32.Parse(spoilerData[2].ToString());
		owned = Boolean.Parse(Security.Decrypt(spoilerData[5].ToString()));
		selected = Boolean.Parse(Security.Decrypt(spoilerData[6].ToString()));
	}
	public void LoadSpoilerBySpoilerName(string spoilerName)
	{
		ArrayList spoilerData = ExecDbQuery.LoadSpoilerByName(spoilerName);
		LoadSpoiler(spoilerData);
	}
	public void ReloadData()
	{
		// Rebuilds the full database name by putting the car name and a space before the short
		// spoiler name.
		LoadSpoilerBySpoilerName(SharedMenuData.GetSelectedCar().GetCarName() + " " + this.spoilerName);
	}
	public void RefreshSpoilerColor(Car c)
	{
		ResourceManager resourceManager = SharedMenuData.rm;
		ArrayList allRows = ExecDbQuery.GetColorById(colorId);
		ArrayList data = (ArrayList)allRows[0];

		// Asset names are company, car name and short spoiler name, joined by single spaces.
		GameObject spoilerBundleObject = resourceManager.spoilers.Where(SPOILER => SPOILER.name == c.company + " " + c.name + " " + this.spoilerName).FirstOrDefault().GetAsset<GameObject>();

		Transform[] allTransforms = spoilerBundleObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in allTransforms)
		{
			// Only the first renderer tagged Spoiler is painted. Spoiler1 is never recolored,
			// which matches SpoilerManager hiding the color panel for it.
			if (t.tag == "Spoiler" && t.GetComponent<MeshRenderer>() != null && spoilerName != ("Spoiler1"))
			{
				float red = float.Parse(Security.Decrypt(data[1].ToString()));
				float green = float.Parse(Security.Decrypt(data[2].ToString()));
				float blue = float.Parse(Security.Decrypt(data[3].ToString()));
				float metallic = 1;
				float reflactionStrength = 0.2f;
				Material mat = t.GetComponent<MeshRenderer>().sharedMaterials[0];

				mat.shader = Shader.Find("Beffio/Car Paint Opaque");

				// Stored components are in 0–255 and are divided into Unity's 0–1 range. Editing
				// sharedMaterials changes the material for every renderer that uses it.
				mat.SetColor("_DiffuseColor", new Color(red / 255, green / 255, blue / 255));
				mat.SetFloat("_ReflectionStrength", reflactionStrength);
				mat.SetFloat("_MatCapLookupIntensity", metallic);
				break;
			}
		}

	}

	public void clicked()
	{
		Debug.Log("Spoiler Name: " + this.spoilerName);
		hss.SetTarget(index);
	}
	public void SetSelectedSpoilerAnim()
	{
		// Fires only from a settled Disabled state, so the trigger is not set again every frame
		// while this card stays centered.
		if (this.spoilerAnim.GetCurrentAnimatorStateInfo(0).IsName("Disabled") && !this.spoilerAnim.IsInTransition(0))
		{
			transform.root.GetComponentInChildren<SpoilerManager>().DeselectAllSpoiler(this.spoilerAnim);
			this.spoilerAnim.SetTrigger("DragSelected");
		}
	}




}
