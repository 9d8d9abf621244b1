/*
 * The slot machine of a stage. Its GameObject is named after the stage, and Stage and BotSystem pick
 * the game type by that name. Spin takes the bet through Stage.PlaceBet (not in a free spin), draws
 * the outcome from the stage's math tables (GameMath), turns the five reels and stops them one after
 * another on it; CalculateWins pays the lines and shows one effect, and CalculateDone leads on to the
 * next free spin or autospin. Bets, pays and paylines are the slot's own settings, set in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Slot : MonoBehaviour {

	[Serializable]
	public class Credits
	{
		public int betsPerLineIdx = 0;
		public int betsPerLineValue = 0;
		public int linesPlayed = 0;
		public int maxBetPerLine = 0;
	}

	[Serializable]
	public class Refs
	{
		public Credits credits = new Credits();
	}

	// pays[n - 1]: the multiplier of the bet per line for n equal symbols on a payline.
	[Serializable]
	public class SetPay
	{
		public int[] pays;
	}

	public Refs refs = new Refs();
	public List<GameObject> reels = new List<GameObject>();
	public Sound sound;

	[HideInInspector]
	public List<aSlot.BetsWrapper> betsPerLine;
	[HideInInspector]
	public List<SetPay> setPays;
	[HideInInspector]
	public SlotState state = SlotState.ready;
	[HideInInspector]
	public bool isAutoSpin = false, isFreeSpinEffect = false, isStopDelay = false;
	[HideInInspector]
	public bool isBigWin = false, isMegaWin = false, isEpicWin = false, isJackPot = false, isFiveofakind = false;
	[HideInInspector]
	public int totalFreeSpinCount = 0;

	int[][] paylines;
	readonly int jackPotOdds = 500;			// one spin in 500 of a jackpot stage draws from JackPotMath
	readonly float reelSpinTime = 1f;
	readonly float reelStopDelay = 0.25f;
	readonly float nextSpinDelay = 1f;
	bool isFreeSpin = false;
	bool isJackPotSpin = false;
	int reelsTurning = 0;
	int[,] outcome = new int[3, 5];

	// The scatter comes after the paying symbols.
	public int scatter => setPays.Count;

	void Awake()
	{
		GM.slot = this;

		betsPerLine = new List<aSlot.BetsWrapper>();
		for (int value = 1000; value <= 5000; value += 1000)
			betsPerLine.Add(new aSlot.BetsWrapper { value = value, canBet = true });

		setPays = new List<SetPay>()
		{
			new SetPay { pays = new int[] { 0, 0, 2, 5, 20 } },
			new SetPay { pays = new int[] { 0, 0, 3, 8, 30 } },
			new SetPay { pays = new int[] { 0, 0, 4, 10, 40 } },
			new SetPay { pays = new int[] { 0, 0, 5, 15, 50 } },
			new SetPay { pays = new int[] { 0, 0, 8, 20, 80 } },
			new SetPay { pays = new int[] { 0, 0, 10, 30, 100 } },
			new SetPay { pays = new int[] { 0, 0, 15, 50, 150 } },
			new SetPay { pays = new int[] { 0, 0, 20, 80, 250 } },
			new SetPay { pays = new int[] { 0, 0, 25, 100, 500 } }
		};

		// Rows per reel: 0 top, 1 middle, 2 bottom.
		paylines = new int[][]
		{
			new int[] { 1, 1, 1, 1, 1 }, new int[] { 0, 0, 0, 0, 0 }, new int[] { 2, 2, 2, 2, 2 }, new int[] { 0, 1, 2, 1, 0 },
			new int[] { 2, 1, 0, 1, 2 }, new int[] { 0, 0, 1, 2, 2 }, new int[] { 2, 2, 1, 0, 0 }, new int[] { 1, 0, 0, 0, 1 },
			new int[] { 1, 2, 2, 2, 1 }, new int[] { 0, 1, 1, 1, 0 }, new int[] { 2, 1, 1, 1, 2 }, new int[] { 1, 0, 1, 2, 1 },
			new int[] { 1, 2, 1, 0, 1 }, new int[] { 0, 1, 0, 1, 0 }, new int[] { 2, 1, 2, 1, 2 }, new int[] { 1, 1, 0, 1, 1 },
			new int[] { 1, 1, 2, 1, 1 }, new int[] { 0, 0, 2, 0, 0 }, new int[] { 2, 2, 0, 2, 2 }, new int[] { 0, 2, 0, 2, 0 }
		};

		refs.credits.betsPerLineIdx = 0;
		refs.credits.betsPerLineValue = betsPerLine[0].value * GM.stageMultiply;
		refs.credits.linesPlayed = paylines.Length;
		refs.credits.maxBetPerLine = betsPerLine.Count;
	}

	void Start()
	{
		GM._stageUi.totalBetText.text = Currency.ConvertToString(TotalBet());
		GM._stageUi.winText.text = "0";
		SetState(SlotState.ready);
	}

	ulong TotalBet()
	{
		return (ulong)(refs.credits.betsPerLineValue * refs.credits.linesPlayed);
	}

	/* Spin button, space bar: spins when the reels stand, stops them all while they turn */
	public void Spin()
	{
		if (state == SlotState.spinning)
		{
			StopReels();
			return;
		}
		if (state != SlotState.ready && state != SlotState.playingwins)		return;
		if (isFreeSpinEffect || GM.stage.isEffectPlay)							return;

		if (totalFreeSpinCount > 0)
		{
			isFreeSpin = true;
			totalFreeSpinCount--;
			GM._stageUi.freeCountText.text = totalFreeSpinCount.ToString();
		}
		else
		{
			isFreeSpin = false;
			if (!GM.stage.PlaceBet())	return;
		}
		if (GM.isNormalWins)	NormalWinCoinRollingStop();
		GM._stageUi.winText.text = "0";

		Draw();
		SetState(SlotState.spinning);
		GM.stage.SoundVolumeReset();
		sound.PlaySound((int)eSounds.SPIN);
		reelsTurning = reels.Count;
		for (int i = 0; i < reels.Count; i++)
		{
			int[] rows = new int[] { outcome[0, i], outcome[1, i], outcome[2, i] };
			reels[i].GetComponent<SlotReel>().StartSpin(rows, reelSpinTime + i * reelStopDelay);
		}
	}

	void Draw()
	{
		GameMath.MathType type = isFreeSpin ? GameMath.MathType.FreeSpinMath : GameMath.MathType.NormalMath;
		isJackPotSpin = GM.jackpotStages.Contains(name) && (GM.stage.jackPotEnabler || UnityEngine.Random.Range(0, jackPotOdds) == 0);
		int mathId;
		if (isJackPotSpin)
		{
			GM.stage.jackPotEnabler = false;
			type = GameMath.MathType.JackPotMath;
			mathId = GameMath.GetRandMathId(type);
		}
		else
		{
			mathId = ForcedMathId(type);
		}
		ReadOutcome(mathId, type);
	}

	void ReadOutcome(int mathId, GameMath.MathType type)
	{
		for (int row = 0; row < 3; row++)
		{
			for (int reel = 0; reel < 5; reel++)
				outcome[row, reel] = GameMath.GetMathData(mathId, row, reel + 1, type);
		}
	}

	// Stage's debug switches: the first outcome of the table that gives the wanted result, else a random one.
	int ForcedMathId(GameMath.MathType type)
	{
		Stage st = GM.stage;
		if (!st.epicWinEnabler && !st.megaWinEnabler && !st.bigWinEnabler && !st._5OfAKindEnabler && !st.freeSpinEnabler)
			return GameMath.GetRandMathId(type);

		int count = type == GameMath.MathType.NormalMath ? GameMath.normalId.Count : GameMath.freeId.Count;
		for (int id = 1; id <= count; id++)
		{
			ReadOutcome(id, type);
			bool five;
			int winType = WinType(LineWins(outcome, out five));
			if ((st.epicWinEnabler && winType == 4) || (st.megaWinEnabler && winType == 3) || (st.bigWinEnabler && winType == 2)
				|| (st._5OfAKindEnabler && five && winType == 1) || (st.freeSpinEnabler && Scatters(outcome) >= 3))
			{
				st.epicWinEnabler = st.megaWinEnabler = st.bigWinEnabler = st._5OfAKindEnabler = st.freeSpinEnabler = false;
				return id;
			}
		}
		return GameMath.GetRandMathId(type);
	}

	void StopReels()
	{
		if (isStopDelay)	return;
		isStopDelay = true;
		foreach (GameObject reel in reels)
			reel.GetComponent<SlotReel>().Stop();
	}

	/* Each SlotReel calls it when it stands; once all stand the wins are counted */
	public void ReelStopped()
	{
		sound.StopSound((int)eSounds.REELSTOP);
		if (--reelsTurning > 0)		return;

		isStopDelay = false;
		SetState(SlotState.calculatingwins);
		GameObject mpResult = GM._stageUi.mpResult;
		if (GM._stageUi.rewardResult.activeSelf || (mpResult != null && mpResult.activeSelf))
		{
			// Stage.RewardClose and MonoPolyClose call CalculateWins
			GM.stage.isSpinLock = true;
			return;
		}
		CalculateWins();
	}

	// The sum of the paylines' wins: equal symbols from the leftmost reel, paid setPays x betsPerLineValue.
	public ulong LineWins(int[,] grid, out bool fiveOfAKind)
	{
		ulong win = 0;
		fiveOfAKind = false;
		foreach (int[] line in paylines)
		{
			int symbol = grid[line[0], 0];
			if (symbol >= scatter)	continue;
			int n = 1;
			while (n < line.Length && grid[line[n], n] == symbol)	n++;
			int pay = setPays[symbol].pays[n - 1];
			if (pay > 0 && n == 5)	fiveOfAKind = true;
			win += (ulong)pay * (ulong)refs.credits.betsPerLineValue;
		}
		return win;
	}

	public int Scatters(int[,] grid)
	{
		int n = 0;
		foreach (int symbol in grid)
		{
			if (symbol == scatter)	n++;
		}
		return n;
	}

	// As BotSystem's winType: 4 epic at 10x, 3 mega at 8x, 2 big at 4x the total bet, 1 any other win.
	public int WinType(ulong win)
	{
		if (win >= TotalBet() * 10)		return 4;
		if (win >= TotalBet() * 8)		return 3;
		if (win >= TotalBet() * 4)		return 2;
		return win > 0 ? 1 : 0;
	}

	public void CalculateWins()
	{
		bool five;
		ulong lineWin = LineWins(outcome, out five);
		ulong jackPotWin = isJackPotSpin ? JackPotHit() : 0;
		ulong total = lineWin + jackPotWin;
		int winType = WinType(lineWin);

		if (total > 0)
		{
			GM.stage.AwardWin(total);
			if (isFreeSpin)		GM.stage.bonusTotalCredits += total;
			GM._stageUi.winText.text = Currency.ConvertToString(total);
			SetState(SlotState.playingwins);
		}
		else
		{
			SetState(SlotState.ready);
		}

		if (jackPotWin > 0)
		{
			isJackPot = true;
			PlayEffect(GM._stageUi.jackPotParticle, GM._stageUi.jackPotEffectText, total, eSounds.JACKPOT);
		}
		else if (winType >= 2)
		{
			isEpicWin = winType == 4;
			isMegaWin = winType == 3;
			isBigWin = winType == 2;
			if (isEpicWin)			PlayEffect(GM._stageUi.epicWinParticle, GM._stageUi.effectWinText, total, eSounds.EPICWIN);
			else if (isMegaWin)		PlayEffect(GM._stageUi.megaWinParticle, GM._stageUi.effectWinText, total, eSounds.MEGAWIN);
			else					PlayEffect(GM._stageUi.bigWinParticle, GM._stageUi.effectWinText, total, eSounds.BIGWIN);
			Mission.BigWin();
			GM.stage.botLikeBonus = (ulong)GM.stage.bs.BotLikeToUserSpecialWins(winType);
		}
		else if (five)
		{
			isFiveofakind = true;
			GM._stageUi.fiveofakind.SetActive(true);
			sound.PlaySound((int)eSounds.FIVEOFAKIND);
		}
		else if (total > 0)
		{
			GM.nwCoin = 0;
			GM.nweCoin = total;
			GM.nwiCoin = Math.Max(1UL, total / 50);
			GM.nwCoinText = GM._stageUi.normalWinText;
			GM.isNormalWinsHide = false;
			GM.normalWinEffectHideTime = 2f;
			GM.isNormalWins = true;
			GM._stageUi.normalWin.SetActive(true);
			sound.PlaySound((int)eSounds.WIN);
		}

		int scatters = Scatters(outcome);
		if (scatters >= 3)
		{
			if (!isFreeSpin)	GM.stage.bonusTotalCredits = 0;
			totalFreeSpinCount += GM.stage.freeSpinsCount[Math.Min(scatters, 5) - 3];
			GM._stageUi.freeCountText.text = totalFreeSpinCount.ToString();
			isFreeSpinEffect = true;
			GM._stageUi.freeSpinEffect.SetActive(true);
			Mission.FreeSpin();
		}

		CalculateDone();
	}

	// Pays the pool for the bet and starts it again at its first value, 5000 x the bet per line as JackPot.Awake sets them.
	ulong JackPotHit()
	{
		int bet = refs.credits.betsPerLineValue;
		Dictionary<int, ulong> pools = name == "TrebleDia" ? JackPot.tdJackPot : JackPot.qbJackPot;
		ulong pot = pools[bet];
		pools[bet] = (ulong)bet * 5000;
		return pot;
	}

	// The effect's particle shows it until it dies (Paticle_Destroy); the amount rolls meanwhile.
	void PlayEffect(GameObject particle, TMPro.TMP_Text text, ulong amount, eSounds effectSound)
	{
		GM.stage.isEffectPlay = true;
		GM.swCoin = 0;
		GM.sweCoin = amount;
		GM.swiCoin = Math.Max(1UL, amount / 150);
		GM.swCoinText = text;
		GM.isSpecialWins = true;
		particle.SetActive(true);
		sound.PlaySound((int)effectSound);
	}

	public void EffectClosed()
	{
		GM.stage.isEffectPlay = false;
		SpecialWinCoinRollingStop();
		CalculateDone();
	}

	/* Goes on once the effect and the free-spin popup are closed */
	public void CalculateDone()
	{
		if (isFreeSpinEffect || GM.stage.isEffectPlay)		return;

		if (totalFreeSpinCount > 0)
		{
			Invoke("NextSpin", nextSpinDelay);
			return;
		}
		if (isFreeSpin)
		{
			isFreeSpin = false;
			GM._stageUi.freeSpinResultText.text = Currency.ConvertToString(GM.stage.bonusTotalCredits);
			GM._stageUi.freeSpinResult.SetActive(true);
			SetState(state);
		}
		GM.stage.LevelUp();
		if (isAutoSpin)		Invoke("NextSpin", nextSpinDelay);
	}

	void NextSpin()
	{
		if ((isAutoSpin || totalFreeSpinCount > 0) && (state == SlotState.ready || state == SlotState.playingwins))
			Spin();
	}

	public void ClickToAutoSpin()
	{
		isAutoSpin = true;
		SetState(state);
		NextSpin();
	}

	public void ClickToAutoSpinStop()
	{
		isAutoSpin = false;
		SetState(state);
	}

	/* Shows the spin, stop, auto-stop or free button for the state */
	public void SetState(SlotState newState)
	{
		state = newState;
		bool spinning = state == SlotState.spinning;
		bool free = totalFreeSpinCount > 0 || isFreeSpin;
		GM._stageUi.spinBtn.SetActive(!isAutoSpin && !free && !spinning);
		GM._stageUi.stopBtn.SetActive(!isAutoSpin && !free && spinning);
		GM._stageUi.autoStopBtn.SetActive(isAutoSpin && !free);
		GM._stageUi.freeBtn.SetActive(free);
	}

	public void IncrementedBet(int betsPerLineValue)
	{
		sound.PlaySound((int)eSounds.BET);
	}

	public void DecrementedBet(int betsPerLineValue)
	{
		sound.PlaySound((int)eSounds.BET);
	}

	public void SpecialWinCoinRollingStop()
	{
		GM.isSpecialWins = false;
		GM.swCoin = GM.sweCoin;
		if (GM.swCoinText != null)	GM.swCoinText.text = Currency.ConvertToString(GM.sweCoin);
	}

	public void NormalWinCoinRollingStop()
	{
		GM.isNormalWins = false;
		GM.nwCoin = GM.nweCoin;
		if (GM.nwCoinText != null)	GM.nwCoinText.text = Currency.ConvertToString(GM.nweCoin);
		GM.isNormalWinsHide = true;
	}
}
