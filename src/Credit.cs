/*
 * Auto-scrolling credits roll. While the mouse or a touch is held, the position is clamped between
 * endScroll and startScroll and the speed is reset. delayTime seconds after release, the speed
 * eases toward scrollSpeed and the position drifts down, wrapping to 1 once it falls below 0.03.
 * Unscaled time keeps it moving while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Credit : BaseMenu
{
	public ScrollRect scrollRect;
    public float scrollSpeed;
    public float endScroll;

    float currentScrollSpeed;
    float lastTouchTime;
    float scroll = 1;
    public float startScroll = 0.75f;

    public float delayTime = 0.7f;
    void Start()
    {
        SetMenuName("CreditMenu");
        lastTouchTime = Time.unscaledTime;
        scrollRect.verticalNormalizedPosition = scroll = startScroll;
    }

	public override void CloseMenu()
	{
		CloseWindow();
	}

    public void CloseWindow()
    {
        GameManager.soundManager.PlayClick1();
        SharedMenuData.topMenuName = "SettingMenu";
        Destroy(gameObject);
    }

    public override void Update()
    {
        base.Update();
        if (Input.GetMouseButton(0))
        {
            scrollRect.verticalNormalizedPosition = Mathf.Clamp(scrollRect.verticalNormalizedPosition, endScroll, startScroll);
            scroll = scrollRect.verticalNormalizedPosition;
            currentScrollSpeed = 0;
            lastTouchTime = Time.unscaledTime;
        }
        else
        {
            if(lastTouchTime + delayTime < Time.unscaledTime)
            {
                currentScrollSpeed = Mathf.Lerp(currentScrollSpeed, scrollSpeed, 0.3f * Time.unscaledDeltaTime);
            }
            // Lerping toward -2, below the whole range, keeps each step moving: at scroll 0.5 with
            // speed times delta of 0.01, the next value is 0.475.
            scroll = Mathf.Lerp(scroll, -2, currentScrollSpeed * Time.unscaledDeltaTime);
            scrollRect.verticalNormalizedPosition = scroll;
        }
        if (scrollRect.verticalNormalizedPosition < 0.03f)
        {
            scrollRect.verticalNormalizedPosition = scroll = 1;
        }
    }
}
