/*
 * The lobby. Awake registers it in GM.lobby, as Stage registers GM.stage. It shows the coins, pays
 * the daily bonus to a new user or on the first visit of a later day, and pays what addCoinList
 * holds through AddCoin popups, as Stage does. A room button (x1, x10, x100) enters a stage: the
 * loading panel shows while GameMath.Download reads the stage's math tables, then its scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Lobby : MonoBehaviour {

	[HideInInspector]
	public List<ulong> addCoinList = new List<ulong>();
	float addCoinTick = 0.4f;

	void Awake()
	{
		if (GM.gm.loading.activeSelf)	GM.gm.loading.SetActive(false);
		GM.lobby = this;
	}

	void Start()
	{
		GM._lobbyUi.coinTxt.text = Currency.ConvertToString(User.coin);

		// Daily bonus: day 1 to 5, then again from day 1.
		if (User.isUserNewbie || User.dailyBonusDate.Date < DateTime.Now.Date)
		{
			addCoinList.Add((ulong)GM.GetDaily(User.dayCount));
			User.dayCount = User.dayCount % 5 + 1;
			User.dailyBonusDate = DateTime.Now;
			User.isUserNewbie = false;
			User.SaveData();
		}
	}

	void FixedUpdate()
	{
		if (addCoinList.Count > 0)
		{
			addCoinTick -= 0.02f;
			if (addCoinTick <= 0)
			{
				GameObject addObj = Instantiate(GM._lobbyUi.addCoin);
				addObj.transform.SetParent(GM._lobbyUi.transform);
				addCoinTick = 0.4f;
			}
		}
	}

	/* Room buttons: the stage's name as the button's argument */
	public void Btn_Room1(string stage)
	{
		EnterStage(stage, 1);
	}
	public void Btn_Room10(string stage)
	{
		EnterStage(stage, 10);
	}
	public void Btn_Room100(string stage)
	{
		EnterStage(stage, 100);
	}

	void EnterStage(string stage, int multiply)
	{
		GM.stageMultiply = multiply;
		if (!GM.gm.loading.activeSelf)	GM.gm.loading.SetActive(true);
		StartCoroutine(LoadStage((int)Enum.Parse(typeof(SceneID), stage), GM.jackpotStages.Contains(stage)));
	}

	IEnumerator LoadStage(int sceneNum, bool isJackPotStage)
	{
		yield return StartCoroutine(GameMath.Download(sceneNum, isJackPotStage, progress => { }));
		SceneManager.LoadScene(sceneNum);
	}
}
