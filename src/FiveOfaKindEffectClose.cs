/*
 * Closes the five-of-a-kind popup, clearing GM.slot.isFiveofakind before hiding the popup.
 */
using UnityEngine;

public class FiveOfaKindEffectClose : MonoBehaviour
{
    public void Close()
    {
        GM.slot.isFiveofakind = false;

        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }
}
