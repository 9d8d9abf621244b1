/*
 * Pulses this object's x and y scale. Update shrinks the scale by fValue each frame until it drops
 * below 0.8, grows it back to at least 1, then shrinks again. With 0.01 that cycle lasts roughly
 * forty frames.
 */
using UnityEngine;

public class ScaleAni : MonoBehaviour 
{
	private bool bUpdate;
	private Vector3 vScale = new Vector3(1f, 1f, 1f);
	public bool bScaleUp;

	private float fScale = 1f;
	public float fValue = 0.01f;
	public bool bTest;
	private bool bRelease;

	void Start () 
	{
	}
	
	void Update () 
	{
		if(bUpdate)
		{
			if(fScale < 1.1f && fScale >= 0.8f && !bScaleUp)
			{
				fScale -= fValue;
				vScale.x = fScale;
				vScale.y = fScale;

				transform.localScale = vScale;				
			}
			else
			{
				bScaleUp = true;
				fScale += fValue;
				vScale.x = fScale;
				vScale.y = fScale;

				transform.localScale = vScale;				

				if(fScale >= 1f)
				{
					bScaleUp = false;
				}
			}
		}
	}

	public void StartScaleAni(int nIndex)
	{
        vScale.x = 1f;
        vScale.y = 1f;

        fScale = 1f;
        bRelease = false;
        // Staggers starts: nIndex 3 waits 0.15 seconds. EndScaleAni sets bRelease during that
        // wait, and StartAni then does nothing.
        Invoke("StartAni", nIndex * 0.05f);
    }

    private void StartAni()
	{
	    if(bRelease == false)
        {
            bUpdate = true;
            bScaleUp = false;
            bRelease = false;
        }
	}

	public void EndScaleAni()
	{
		vScale.x = 1f;
		vScale.y = 1f;
		transform.localScale = vScale;	
		bUpdate = false;
		bRelease = true;
	}
}
