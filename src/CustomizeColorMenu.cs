/*
 * Builds a row of color swatch buttons from the database color list and snaps the scroller to the
 * selected car's current color. The Animators of the created buttons are kept in colorButtons, so
 * DeselectAllColorButton and StockSelected can reach every swatch afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CustomizeColorMenu : MonoBehaviour {
	/// <summary>
	/// Holds the Animators in the same order as the color list.
	/// </summary>
	private ArrayList colorButtons;
	private Car car;
	public GameObject colorsPanel;
	public HorizontalScrollSnap colorPanelSnapScroll;
	public GameObject colorButtonPrefab;

	private void Start () {
		car = SharedMenuData.GetSelectedCar ();
		CreateColorButtons ();
		SharedMenuData.menuName = "CustomizeColorMenu";
		SharedMenuData.cameraManager.SetCameraPosition ("CustomizeDecal",true);
	}

	void CreateColorButtons(){
		colorButtons = new ArrayList ();
		Car currentCar = car;
		int currentCarId = currentCar.GetId ();
		// Each entry is an ArrayList: index 0 is the int id, and indexes 1 to 3 are the red, green
		// and blue values as encrypted strings.
		ArrayList allColors = ExecDbQuery.GetColorsList ();

		RectTransform p = (RectTransform)colorsPanel.transform;
		p.sizeDelta = new Vector2 (0f, p.sizeDelta.y);

		Vector2 buttonSize = colorButtonPrefab.GetComponent<RectTransform> ().sizeDelta;
		// Example: a 100-wide button gives a distance of 180. With 4 colors the panel is 720 wide,
		// pos starts at -360, and the buttons land at x -265, -85, 95 and 275.
		float distance = buttonSize.x * 1.8f; 
		float pos = -allColors.Count * distance / 2; 
		p.sizeDelta = new Vector2 (allColors.Count * distance, p.sizeDelta.y);

		for (int i = 0; i < allColors.Count; i++) {
			ArrayList colorData = (ArrayList)allColors [i];


			GameObject newButton = Instantiate (colorButtonPrefab);
			colorButtons.Add (newButton.GetComponent<Animator> ());
			newButton.transform.SetParent (p.transform, false);
			newButton.transform.localScale = new Vector3 (1f, 1f, 1f);
			newButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (pos + buttonSize.x / 2 + distance / 4, 0);
			ColorButton newButtonData = newButton.GetComponent<ColorButton> ();
			newButtonData.id = (int)colorData [0];
			newButtonData.positionIndex = i;
			// If a decrypted value does not parse, float.Parse throws and the rest of the row is
			// not built.
			newButtonData.r = float.Parse (Security.Decrypt (colorData [1].ToString ()));
			newButtonData.g = float.Parse (Security.Decrypt (colorData [2].ToString ()));
			newButtonData.b = float.Parse (Security.Decrypt (colorData [3].ToString ()));
			newButtonData.matcap = 1;
			newButtonData.reflectionAmount = 0.2f;

			if (currentCar.colorId == newButtonData.id) {
				colorPanelSnapScroll.selectedIndex = i;
				// StartingScreen is one-based, while selectedIndex and SetTarget take the
				// zero-based index.
				colorPanelSnapScroll.StartingScreen = i + 1;
				colorPanelSnapScroll.StartExecute ();
				colorPanelSnapScroll.SetTarget (i);
			}

			pos += distance;
		}
	}

	/// <summary>
	/// A button that is not in the list never matches, so every swatch gets Disabled.
	/// </summary>
	public void DeselectAllColorButton(Animator selectedAnim){
		for(int i = 0 ; i < colorButtons.Count ; i++){
			Animator currentButtonAnim = (Animator)colorButtons [i];
			if (currentButtonAnim != selectedAnim) {
				currentButtonAnim.SetTrigger ("Disabled");
			}
		}
	}

	public void StockSelected(){
		if (colorButtons != null && colorButtons.Count > 0) {
			for (int i = 0; i < colorButtons.Count; i++) {
				
				Animator currentButtonAnim = (Animator)colorButtons [i];
				ColorButton currentButton = currentButtonAnim.transform.GetComponent<ColorButton> ();
				currentButton.SetStockSelected ();
			}
		}
	}

}
