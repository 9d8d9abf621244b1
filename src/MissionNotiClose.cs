/*
 * Hides the mission notice, then clears Mission.mission.isMissionNotiBusy even if the notice was
 * already hidden.
 */
using UnityEngine;

public class MissionNotiClose : MonoBehaviour
{
	public void Close()
	{
		if(gameObject.activeSelf)
			gameObject.SetActive(false);

        Mission.mission.isMissionNotiBusy = false;
    }
}
