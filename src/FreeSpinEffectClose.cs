/*
 * Closes the free-spin popup and reshows freeBtn. It then clears the effect flag and calls
 * CalculateDone and LevelUp, in that order.
 */
using UnityEngine;

public class FreeSpinEffectClose : MonoBehaviour
{
    public void Close()
    {
        if (GM._stageUi.freeBtn.activeSelf == false)
            GM._stageUi.freeBtn.SetActive(true);

		if(gameObject.activeSelf)
			gameObject.SetActive(false);

		GM.slot.isFreeSpinEffect = false;
		GM.slot.CalculateDone();
		GM.stage.LevelUp();
	}
}
