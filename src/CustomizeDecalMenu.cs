/*
 * When the decal menu starts, builds a horizontal row of color buttons from the colors database,
 * hands the row to the DecalManager to set the default decal, and moves the camera. Button
 * animators are kept in colorButtons so that a selection can disable the others and the stock
 * option can reset every button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CustomizeDecalMenu : MonoBehaviour
{
	private ArrayList colorButtons;

	public DecalManager decalManager;
	CustomizeTopMenu customizeTopMenu;
	public GameObject colorsPanel;
	public HorizontalScrollSnap colorPanelSnapScroll;
	public GameObject colorButtonPrefab;

	Car car;

	void Start ()
	{
		car = SharedMenuData.GetSelectedCar ();
		CreateColorButtons ();
		// Needs the buttons created on the line above.
		decalManager.SetDefaultDecal (colorPanelSnapScroll, colorButtons);
		SharedMenuData.menuName = "CustomizeDecalMenu";		
		SharedMenuData.cameraManager.SetCameraPosition("CustomizeDecal", true);
	}

	void CreateColorButtons()
	{
		colorButtons = new ArrayList();
		var c = car;
		var carId = c.GetId();
		var colorsList = ExecDbQuery.GetColorsList ();
		var colorsPanelRT = (RectTransform)colorsPanel.transform;
		colorsPanelRT.sizeDelta = new Vector2(0, colorsPanelRT.sizeDelta.y);
		var colorButtonRect = colorButtonPrefab.GetComponent<RectTransform> ().sizeDelta;
		// Spacing is 1.9 button widths and the panel is sized to fit. With 100-wide buttons and 4
		// colors, spacing is 190, the panel is 760 wide and the buttons sit at x -282.5, -92.5,
		// 97.5 and 287.5.
		var buttonHorOffset = colorButtonRect.x * 1.9f;
		var startPos = -colorsList.Count * buttonHorOffset / 2f;
		colorsPanelRT.sizeDelta = new Vector2 (colorsList.Count * buttonHorOffset, colorsPanelRT.sizeDelta.y);

		for (int i = 0; i < colorsList.Count; i++)
		{
			var arrayList = (ArrayList)colorsList [i];
			var button = Instantiate (colorButtonPrefab);
			colorButtons.Add (button.GetComponent<Animator> ());
			button.transform.SetParent (colorsPanelRT.transform, false);
			button.transform.localScale = new Vector3(1, 1, 1);			
			var rt = button.GetComponent<RectTransform> ();
			rt.anchoredPosition = new Vector2 (startPos + colorButtonRect.x / 2 + buttonHorOffset / 4, 0);
			var cb = button.GetComponent<ColorButton> ();
			// Each row holds the id at index 0 and encrypted red, green and blue strings at
			// indices 1 to 3, which are decrypted and parsed as floats.
			cb.id = (int)arrayList [0];
			cb.positionIndex = i;
			cb.r = float.Parse (Security.Decrypt (arrayList [1].ToString()));
			cb.g = float.Parse (Security.Decrypt (arrayList [2].ToString()));
			cb.b = float.Parse (Security.Decrypt (arrayList [3].ToString()));
			cb.matcap = 1f;
			cb.reflectionAmount = 0.2f;
			startPos += buttonHorOffset;
		}
	}

	public void DeselectAllColorButton(Animator selectedAnim)
	{
		for (int i = 0; i < colorButtons.Count; i++)
		{
			var anim = (Animator)colorButtons [i];
			if (anim != selectedAnim)
			{
				anim.SetTrigger ("Disabled");
			}
		}
	}

	public void StockSelected()
	{
		// Does nothing before Start has built the buttons.
		if (colorButtons != null && colorButtons.Count > 0)
		{
			for (int i = 0; i < colorButtons.Count; i++)
			{
				var button = ((Animator)colorButtons [i]).transform.GetComponent<ColorButton>();
				button.SetStockSelected ();
			}
		}
	}
}
