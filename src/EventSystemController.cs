/*
 * Switches the scene's UI input between UITouchInputModule and StandaloneInputModule, both read
 * from the object tagged EventSystem. The lookup waits until the first switch call, and each
 * switch turns one module on and the other off.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemController : MonoBehaviour
{
    private UITouchInputModule singleTochModule;
    private StandaloneInputModule multiTochModule;

    private GameObject eventSystem;

    void Start()
    {
    }

    void findModuls()
    {
        eventSystem = GameObject.FindGameObjectWithTag("EventSystem");
        if (eventSystem)
        {
            singleTochModule = eventSystem.GetComponent<UITouchInputModule>();
            multiTochModule = eventSystem.GetComponent<StandaloneInputModule>();
        }
    }

    public void switchToSingleTouch()
    {
        // The lookup runs again whenever the reference is unset or points at a destroyed object,
        // because Unity's object test treats a destroyed object as false.
        if (!eventSystem)
        {
            findModuls();
        }
        
        singleTochModule.enabled = true;
        multiTochModule.enabled = false;
    }

    public void switchToMultiTouch()
    {
        if (!eventSystem)
        {
            findModuls();
        }
        
        multiTochModule.enabled = true;
        singleTochModule.enabled = false;
    }
}
