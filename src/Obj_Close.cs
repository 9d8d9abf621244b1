/*
 * Hides its own GameObject when Close is called; on an object that is already inactive, Close does
 * nothing.
 */
using UnityEngine;

public class Obj_Close : MonoBehaviour
{
    public void Close()
    {
		if(gameObject.activeSelf)
			gameObject.SetActive(false);
	}
}
