/*
 * Shows effect and effectWin when this particle object is enabled. It then checks every half
 * second until the particle system, children included, is no longer alive, and closes everything.
 * Closing clears the GM.slot win flag matched by effect's name. It then calls EffectClosed,
 * LikeEffectShow and LevelUp, in that order.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class Paticle_Destroy : MonoBehaviour
{
	public GameObject effect;
	public GameObject effectWin;

	private void OnEnable()
	{
		if(effect != null && !effect.activeSelf)
			effect.SetActive(true);

		if(effectWin != null && !effectWin.activeSelf)
			effectWin.SetActive(true);

		StartCoroutine(CheckIfAlive());		
	}

	public IEnumerator CheckIfAlive()
	{
		while(true)
		{
			if(!GetComponent<ParticleSystem>().IsAlive(true)) 
			{
				Close();
				break;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	public void Close()
	{
		if(effect != null && effect.activeSelf)
			effect.SetActive(false);

		if(effectWin != null && effectWin.activeSelf)
			effectWin.SetActive(false);

		if(gameObject.activeSelf)
			gameObject.SetActive(false);
        
        // Only these four names clear a flag; any other name goes straight on to the GM calls
        // below.
        if (effect.name == "BigWin")
        {
            GM.slot.isBigWin = false;
        }
        else if(effect.name == "MegaWin")
        {
            GM.slot.isMegaWin = false;
        }
        else if(effect.name == "EpicWin")
        {
            GM.slot.isEpicWin = false;
        }
        else if(effect.name == "Jackpot")
        {
            GM.slot.isJackPot = false;
        }

        GM.slot.EffectClosed();
        GM.stage.LikeEffectShow();
        GM.stage.LevelUp();
	}
}
