/*
 * Skip button for the level-up sequence. Clicking it runs both animators at 100 times speed, and
 * DisableSkipAnimButton hides the button.
 */
using UnityEngine;

using UnityEngine.UI;

public class LevelUp_SkipAnim : MonoBehaviour {


	public Animator messageAnimator, levelUPAnimator;

	public GameObject skipAnim;

	public void DisableSkipAnimButton()
	{
		skipAnim.SetActive (false);
	}

	public void btnSkipAnim_Click()
	{
		levelUPAnimator.speed = 100;
		messageAnimator.speed = 100;
	}
}
