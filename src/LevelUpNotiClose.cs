/*
 * Hides the level-up notice, then clears Mission.mission.isLevelUpNotiBusy even if the notice was
 * already hidden.
 */
using UnityEngine;

public class LevelUpNotiClose : MonoBehaviour
{
	public void Close()
	{
		if (gameObject.activeSelf)
			gameObject.SetActive(false);

        Mission.mission.isLevelUpNotiBusy = false;
    }
}
