/*
 * Shows the current VIP level's sprite; level 1 uses index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeVipImage : MonoBehaviour
{
    public Sprite[] sprite = new Sprite[5];

    private void OnEnable()
    {
        this.GetComponent<Image>().sprite = sprite[User.vipLevel - 1];
    }
}
