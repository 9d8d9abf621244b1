/*
 * Hides the result popup, then calls GM.stage.MonoPolyClose whether or not the popup was visible.
 */
using UnityEngine;

public class MonoPolyResultClose : MonoBehaviour {

	public void Close()
	{
		if(gameObject.activeSelf)
			gameObject.SetActive(false);
		
		GM.stage.MonoPolyClose();
	}
}
