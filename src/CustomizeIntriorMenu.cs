/*
 * Shows interior color swatches for the selected car, unlocks the colors it owns, and handles
 * equipping or buying the chosen one. Owned ids are strings, and element 0 is treated as the
 * applied color. A swatch reports through SetSelectedColor, which stores the id and button and
 * picks the panel to show. EquipeIntriorColor and btnBuyIntriorColor_Click then act on those
 * stored values.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CustomizeIntriorMenu : MonoBehaviour {
	/// <summary>
	/// The price for this car class, looked up once in Start.
	/// </summary>
	private CostManager.Cost colorCost;
	private Car car;
	private ArrayList colorButtons;
	public GameObject colorsPanel;
	public HorizontalScrollSnap colorPanelSnapScroll;
	public GameObject colorButtonPrefab;
	public GameObject onlyCoinObject;
	public Text txtCoinNumber;
	public GameObject ownedObject;
	public GameObject noCoinWindow;
	private GameObject selectedColorButton;
	/// <summary>
	/// Holds -1 until a swatch calls SetSelectedColor.
	/// </summary>
	private int selectedColorId = -1;

	private void Start () {
		car = SharedMenuData.GetSelectedCar ();
		CreateColorButtons ();
		SharedMenuData.menuName = "CustomizeIntriorMenu";
		SetCoinNumber ();
	}

	private void SetCoinNumber(){
		colorCost = GameManager.costManager.GetIntriorColorCost (car.carClass);
		// N0 adds group separators with no decimals, so 12000 shows as 12,000 under an English
		// culture.
		txtCoinNumber.text = colorCost.silverCost.ToString("N0");
	}

	void CreateColorButtons(){
		colorButtons = new ArrayList ();
		Car currentCar = car;
		int currentCarId = currentCar.GetId ();
		ArrayList allColors = ExecDbQuery.GetColorsList ();

		RectTransform p = (RectTransform)colorsPanel.transform;
		p.sizeDelta = new Vector2 (0f, p.sizeDelta.y);

		Vector2 buttonSize = colorButtonPrefab.GetComponent<RectTransform> ().sizeDelta;
		float distance = buttonSize.x * 1.8f; 
		float pos = -allColors.Count * distance / 2; 
		p.sizeDelta = new Vector2 (allColors.Count * distance, p.sizeDelta.y);

		// The applied color is the one the scroller snaps to; the owned list needs at least one
		// element.
		int orignalSelectedColorId = int.Parse(currentCar.GetOwnedIntriorColorsId () [0]);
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
			newButtonData.r = float.Parse (Security.Decrypt (colorData [1].ToString ()));
			newButtonData.g = float.Parse (Security.Decrypt (colorData [2].ToString ()));
			newButtonData.b = float.Parse (Security.Decrypt (colorData [3].ToString ()));
			newButtonData.matcap = 1;
			newButtonData.reflectionAmount = 0.2f;

			// Ids are compared as strings against the owned list.
			if (currentCar.GetOwnedIntriorColorsId ().Contains (newButtonData.id.ToString ())) {
				newButton.GetComponent<IntriorColorLockManager> ().DeactiveLockColor ();
			}

			if (orignalSelectedColorId == newButtonData.id) {
				colorPanelSnapScroll.selectedIndex = i;
				colorPanelSnapScroll.StartingScreen = i + 1;
				colorPanelSnapScroll.StartExecute ();
				colorPanelSnapScroll.SetTarget (i);
			}

			pos += distance;
		}

		// If no swatch matched the applied color, the loop never started the scroller, so it is
		// started here with its default screen.
		if (!colorPanelSnapScroll.inited) {
			colorPanelSnapScroll.StartExecute ();
		}

	}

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

	public void SetSelectedColor(int colorId,GameObject colorButton){
		selectedColorId = colorId;
		selectedColorButton = colorButton;

		// The applied color needs no panel, another owned color offers equip, and an unowned color
		// shows its coin price.
		if (car.GetOwnedIntriorColorsId () [0].Equals (colorId.ToString())) {
			ownedObject.SetActive (false);
			onlyCoinObject.SetActive (false);
		} else if (car.GetOwnedIntriorColorsId ().Contains (colorId.ToString ())) {
			ownedObject.SetActive (true);
			onlyCoinObject.SetActive (false);
		} else {
			ownedObject.SetActive (false);
			onlyCoinObject.SetActive (true);
		}
	}

	public void EquipeIntriorColor(){
		GameManager.soundManager.PlayClick1 ();
		car.intriorColorManager.ApplyIntriorColor (selectedColorId);
		ownedObject.SetActive (false);
	}

	public void btnBuyIntriorColor_Click(){
		GameManager.soundManager.PlayClick1 ();
		// The price depends on car class, not color. On success the swatch is unlocked, the top
		// menu refreshed when present, and the color applied. On failure a no-coin window is
		// spawned.
		if (PurchaseManager.BuyIntriorColor (car.carClass)) {
			selectedColorButton.GetComponent<IntriorColorLockManager> ().DeactiveLockColor ();
			if (SharedMenuData.topMenu != null) {
				SharedMenuData.topMenu.SetMenu ();
			}
			car.intriorColorManager.ApplyIntriorColor (selectedColorId);
			onlyCoinObject.SetActive (false);
		} else {
			Instantiate (noCoinWindow);
		}
	}

}
