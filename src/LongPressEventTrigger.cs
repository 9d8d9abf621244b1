/*
 * Turns a pointer held on this object's Button into a long-press event. OnPointerDown starts
 * timing only while the button is interactable and autoTouch is hidden, and it shows autoTouch.
 * Update fires onLongPress once after durationThreshold seconds. Releasing the pointer or leaving
 * the object stops the timing and hides autoTouch.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LongPressEventTrigger : UIBehaviour
    , IPointerDownHandler
    , IPointerUpHandler
    , IPointerExitHandler
{
    public float durationThreshold = 10f;
    [Tooltip("How long must pointer be down on this object to trigger a long press")]
    public Slot slot;

    public UnityEvent onLongPress = new UnityEvent();

    private bool isPointerDown = false;
    private bool longPressTriggered = false;
    private float timePressStarted;

    private void Update()
    {
        if (isPointerDown && !longPressTriggered)
        {
            if (Time.time - timePressStarted > durationThreshold)
            {
                longPressTriggered = true;
                onLongPress.Invoke();

                // After the event fires, autoTouch is hidden here only when a Slot is assigned.
                // Otherwise it stays up until the pointer is released or exits.
                if (slot != null && GM._stageUi.autoTouch.activeSelf == true)
                    GM._stageUi.autoTouch.SetActive(false);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        timePressStarted = Time.time;
        longPressTriggered = false;
        
        // A press that begins while autoTouch is already showing leaves isPointerDown false, so no
        // long press can fire from it.
        if (GM._stageUi.autoTouch.activeSelf == false)
        {
            if (GetComponent<UnityEngine.UI.Button>().interactable == true)
            {
                isPointerDown = true;
                if (GM._stageUi.autoTouch.activeSelf == false)
                    GM._stageUi.autoTouch.SetActive(true);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;

        if (GM._stageUi.autoTouch.activeSelf == true)
            GM._stageUi.autoTouch.SetActive(false);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerDown = false;

        if (GM._stageUi.autoTouch.activeSelf == true)
            GM._stageUi.autoTouch.SetActive(false);
    }
}
