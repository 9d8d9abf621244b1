/*
 * Watches a single touch once SpinTouch arms it. Began records the start time. A Stationary touch
 * held longer than STANDARD_TOUCH_TIME sets longPressDetected and disarms. Other phases clear both
 * flags and disarm, and frames with zero or several touches change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LongPressTouch : MonoBehaviour 
{
	const float STANDARD_TOUCH_TIME = 1.0f;
	bool longPressDetected = false;
	bool newTouch = false;

	float touchTime = 0.3f;
	bool bUpdate;

	void Start ()
	{
		
	}

	public void SpinTouch()
	{
		bUpdate = true;
    }
	
	void Update () 
	{
		if (bUpdate == false)
			return;

		if (Input.touchCount == 1)
		{
			switch (Input.GetTouch(0).phase)
			{
				case TouchPhase.Began:
					newTouch = true;
					touchTime = Time.time;
					break;

				case TouchPhase.Stationary:
					if (newTouch && (Time.time - touchTime) > STANDARD_TOUCH_TIME)
					{
						newTouch = false;
                        bUpdate = false;
                        longPressDetected = true;
					}
					else if(!newTouch && !longPressDetected)
                    {
						newTouch = true;
						bUpdate = true;
						touchTime = Time.time;
					}

					break;
					
				default:
					newTouch = false;
					bUpdate = false;
					longPressDetected = false;
					break;
			}
		}
	}
}
