/*
 * Timed popup. SetWindowData fills the text and starts a coroutine that shows the window for
 * showTime, hides it, and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class MissionCompleteWindow : MonoBehaviour{

	public Animator windowAnim;
	public PersianText txtHeader, txtDescription;

	public float showTime;

	public void SetWindowData(string description, string header = "")
	{

		// An empty header leaves the header text as it is.
		if (!header.Equals (string.Empty)) {
			txtHeader.SetPersianText (header);
		}

		txtDescription.SetPersianText (description);

		StartCoroutine (ShowWindowHandler ());

	}

	IEnumerator ShowWindowHandler()
	{
		windowAnim.SetTrigger ("showWindow");
		yield return new WaitForSeconds (showTime*Time.timeScale);
		windowAnim.SetTrigger ("hideWindow");
		// This short pause lets the hide animation start before the object is destroyed.
		yield return new WaitForSeconds (0.15f*Time.timeScale);
		Destroy (this.gameObject);
	}
}
