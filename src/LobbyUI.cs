/*
 * Holds the lobby screen's references: the coin text and the addCoin popup prefab. Awake registers
 * this instance in GM._lobbyUi, as StageUI does for the stage.
 */
using UnityEngine;
using TMPro;

public class LobbyUI : MonoBehaviour {

	[Header("Profile")]
	public TMP_Text coinTxt;
	public GameObject addCoin;

	private void Awake ()
	{
		GM._lobbyUi = this;
	}
}
