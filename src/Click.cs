/*
 * Invokes the button's onClick on pointer up, but only when no touches remain on screen and the
 * press lasted under half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Click : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Button button;
	 
	float pointerDownTime;
	
	public void OnPointerDown(PointerEventData eventData)
	{
		pointerDownTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
        bool allTouchesReleased = false;
        allTouchesReleased = Input.touchCount == 0;
		if (allTouchesReleased && Time.time - pointerDownTime < 0.5f)
		{
			Debug.Log("Pointer is Up");
			button.onClick.Invoke();
		}
	}
}
