/*
 * Pops up a "+amount" label for the oldest reward queued in the lobby's or stage's addCoinList,
 * starts the rolling coin counter toward it and dequeues it; Close removes the popup.
 */
using UnityEngine;
using TMPro;

public class AddCoin : MonoBehaviour
{
    private void OnEnable()
    {
        // If both or neither are set, nothing happens.
        if (GM.lobby != null && GM.stage == null)
        {
            GetComponent<TMP_Text>().text = "+" + Currency.ConvertToString(GM.lobby.addCoinList[0]);
            GM.IncreaseRolling(GM._lobbyUi.coinTxt, GM.lobby.addCoinList[0]);
            GM.lobby.addCoinList.RemoveAt(0);
            return;
        }
        else if (GM.lobby == null && GM.stage != null)
        {
            GetComponent<TMP_Text>().text = "+" + Currency.ConvertToString(GM.stage.addCoinList[0]);
            GM.IncreaseRolling(GM._stageUi.coinTxt, GM.stage.addCoinList[0]);
            GM.stage.addCoinList.RemoveAt(0);
            return;
        }
    }

    public void Close()
    {
        Destroy(this.gameObject);
    }
}
