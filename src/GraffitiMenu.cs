/*
 * Shows the selected car's company logo and name, and registers itself in SharedMenuData on Awake
 * so other menus such as MainMenu can refresh it. The logo is the first sprite in the shared
 * company logo list whose name equals the car's company name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class GraffitiMenu : MonoBehaviour
{
	public Animator carCompanyAnim;
	public Image carCompanyLogo;
	public Text carName;

	void Awake ()
	{
		// Awake runs before any Start, so the reference is in place before scripts read it in
		// their own Start.
		SharedMenuData.graffitiMenu = this;
	}

	public void SetMenu ()
	{
		Sprite companyLogo = SharedMenuData.rm.companyLogos.Where (sprite => sprite.name == SharedMenuData.GetSelectedCar ().GetCompanyName ()).FirstOrDefault ().GetAsset<Sprite> ();
		carCompanyLogo.sprite = companyLogo;
		carName.text = SharedMenuData.GetSelectedCar ().GetCarName ();
	}

	/// <summary>
	/// Does the same as the parameterless overload, but for the given car instead of the currently
	/// selected one.
	/// </summary>
	public void SetMenu (Car c)
	{
		Sprite companyLogo = SharedMenuData.rm.companyLogos.Where (sprite => sprite.name == c.GetCompanyName ()).FirstOrDefault ().GetAsset<Sprite> ();
		carCompanyLogo.sprite = companyLogo;
		carName.text = c.GetCarName ();
	}

	public void ShowMenu ()
	{
	}

	public void HideMenu ()
	{
	}



}
