/*
 * Runs one slot stage: it fills the HUD from the player's saved stats, handles spin, stop and like
 * keys, charges bets and books wins, levels the player up, and settles likes and coin gifts
 * between the player and up to four bot seats. On top of the reels it drives timed rounds. A wait
 * countdown hands over to a play countdown. When play time runs out, the reward ranking or the
 * monopoly draw settles the pot, and closing that result starts the next wait. Jackpot stages skip
 * these rounds and keep a rising jackpot counter instead. All state goes through the static GM,
 * User, Bot, JackPot and Mission holders, and Awake must register this object as GM.stage before
 * other code reaches it. Coin gains are not added directly; they are queued in addCoinList, and
 * FixedUpdate spawns one add-coin effect every 0.4 s while that list is non-empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Security.Cryptography;
using DG.Tweening;
using I2.MiniGames;

/// <summary>
/// Scene component that owns the round timers, the like bookkeeping and the bet buttons of the
/// stage UI.
/// </summary>
public class Stage : MonoBehaviour {

	/// <summary>
	/// Scratch sprite, reused by SpacePlay to swap button images.
	/// </summary>
	Sprite sprite;
	/// <summary>
	/// Sound manager, looked up once in Start and used for pausing, unpausing and muting music.
	/// </summary>
	Sound sound;
	/// <summary>
	/// Particle holder of the effect being skipped; Btn_EffectSkip sets it and the delayed
	/// Skip*Effect methods read it back.
	/// </summary>
	Paticle_Destroy pd;
	public GameObject missionBtnObj;

	[HeaderAttribute("Debugging")]
	public bool _5OfAKindEnabler = false;
	public bool bigWinEnabler = false;
	public bool megaWinEnabler = false;
	public bool epicWinEnabler = false;
	public bool jackPotEnabler = false;
	public bool freeSpinEnabler = false;

	[Space(20)]
	[HeaderAttribute("FreeSpin Count")]
	public int[] freeSpinsCount = new int[] { 10, 15, 20 };

	[HideInInspector]
	public bool isWait = false;
	[HideInInspector]
	public bool isPlay = false;
	[HideInInspector]
	public bool isSpinLock = false;
	/// <summary>
	/// Seconds left in the current round; reset to defaultPlayTime when a wait ends.
	/// </summary>
	[HideInInspector]
	public float playTime = 0;
	/// <summary>
	/// Fractional-second accumulators: FixedUpdate adds 0.02 per call, so 50 calls make one second
	/// at the default fixed timestep.
	/// </summary>
	float playTick = 0;
	float waitTick = 0;
	/// <summary>
	/// Counts down from 1 and adds one second to the saved total play time each time it reaches
	/// zero.
	/// </summary>
	float userPlayTimeTick = 1;
	readonly float defaultPlayTime = 421;
	readonly float defaultWaitTime = 31;
	float waitTime = 31;
	/// <summary>
	/// Name of the drawn monopoly winner; it is matched by name against User.name and bot names
	/// when the result is shown and paid.
	/// </summary>
	string monopolyWinnerName = string.Empty;
	/// <summary>
	/// Page index in the pay table viewer; it wraps at both ends.
	/// </summary>
	int payTableIdx = 0;
	[HideInInspector]
	public List<ulong> addCoinList = new List<ulong>();
	float addCoinTick = 0.4f;
	[HideInInspector]
	public bool isVipUp = false;
	/// <summary>
	/// Seconds the space key has been held; past 1.25 it starts autospin.
	/// </summary>
	float holdSpaceTime = 0;
	[HideInInspector]
	public bool autoSpace = false, holdSpace = false;
	Coroutine soundVolumeRoutine;
	Coroutine jackPotRollingRoutine;
	/// <summary>
	/// Blink timer and counter for the mission button: odd counts show the highlighted sprite and
	/// even counts show the normal one.
	/// </summary>
	float missionBtnBlinkTick = 0.4f;
	int missionBtnBlink = 1;
	[HideInInspector]
	public Sprite missionBtnNormal;
	Sprite missionBtnOver;
	public bool isMissionBtnBlink = false;

	[HideInInspector]
	public bool[] playersLikeOn;
	[HideInInspector]
	public bool[] playersLikeEffect;
	/// <summary>
	/// Likes the player has given each seat in the current window, and the win tier (2 big, 3 mega,
	/// 4 epic) shown on that seat.
	/// </summary>
	int[] playersLikeCount, playersWinType;
	[HideInInspector]
	public Animation bigAni, megaBigAni, megaAni, epicAni;

	[HideInInspector]
	public BotSystem bs;
	[HideInInspector]
	public ulong bonusTotalCredits = 0, likeCoinValue = 0;
	/// <summary>
	/// Payout shares for ranks 1 to 5 in RewardGameOver; set in Awake and summing to 1.
	/// </summary>
	float[] percents;
	[HideInInspector]
	public ulong winningCoins = 0;
	[HideInInspector]
	public ulong rewardCoins = 0;
	[HideInInspector]
	public int winType = 0, bonusMultiply = 0;
	[HideInInspector]
	public int lvUpBonus = 0, lvUpVipPoint = 0;
	System.Random rand = new System.Random();

	[HideInInspector]
	public bool isEffectPlay = false;
	[HideInInspector]
	public bool isSkip = false;

	[HideInInspector]
	public bool isLevelUp = false;
	[HideInInspector]
	public bool isLevelUpNotiNotShowing = false;

	[HideInInspector]
	public ulong playerAccum = 0, totalAccum = 0, botLikeBonus = 0;
	[HideInInspector]
	public ulong jackpotValue;

	/// <summary>
	/// Runs before Start, so GM.stage and the per-seat arrays exist before any Start or Update code
	/// uses them.
	/// </summary>
	void Awake()
	{
		// Global camera assign
		GameObject.Find("GlobalManager").GetComponent<Canvas>().worldCamera = Camera.main;

		// The loading overlay from the previous scene is hidden once the stage is up.
		if(GM.gm.loading.activeSelf)	GM.gm.loading.SetActive(false);
		GM.stage = this;
		// Only one of lobby and stage is registered at a time.
		GM.lobby = null;
		playersLikeOn = new bool[4] { false, false, false, false };
		playersLikeEffect = new bool[4] { false, false, false, false };
		playersLikeCount = new int[4] { 0, 0, 0, 0 };
		playersWinType = new int[4] { 0, 0, 0, 0 };
		percents = new float[5] { 0.5f, 0.2f, 0.15f, 0.1f, 0.05f };
	}

	/// <summary>
	/// Fills the HUD with coins, level, experience fill and name, then on jackpot stages loads the
	/// stored jackpot for the current bet and starts its rolling display.
	/// </summary>
	void Start () 
	{
		sound = GameObject.Find("SoundManager").GetComponent<Sound>();
		bs = GetComponent<BotSystem>();

		GM._stageUi.coinTxt.text = Currency.ConvertToString(User.coin);
		GM._stageUi.lvTxt.text = User.level + "";
		// Experience bar fill is the share of the current level done, e.g. 300 of 1200 gives 0.25.
		float fillAmount = (float)User.exp / User.expNext;
		GM._stageUi.lvGauge.fillAmount = fillAmount;

		if (!string.IsNullOrEmpty(User.name))
			GM._stageUi.nameTxt.text = User.name;
		GM._stageUi.profileImg.GetComponentInChildren<Image>().sprite = GM.gm.userProfileImgs;

		bs = GetComponent<BotSystem>();
		// When all four missions are complete, an "all" reward notice is queued.
		if (User.missionComplete.Count == 4)	Mission.showRewardNoti.Add("all");
		if (GM.jackpotStages.Contains(GM.slot.name))
		{
			if (GM.slot.name == "TrebleDia")
			{
				int betValue = GM.slot.refs.credits.betsPerLineValue;
				// The jackpot tables are keyed by the per-line bet value, not by bet index.
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.tdJackPot[betValue]);
				jackpotValue = JackPot.tdJackPot[betValue];
			}
			else if (GM.slot.name == "QuickBeat")
			{
				int betValue = GM.slot.refs.credits.betsPerLineValue;
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.qbJackPot[betValue]);
				jackpotValue = JackPot.qbJackPot[betValue];
			}
			jackPotRollingRoutine = StartCoroutine(JackPotRolling());
		}
		// The button's normal sprite and its highlighted sprite become the two frames of the
		// mission blink.
		missionBtnNormal = missionBtnObj.GetComponent<Image>().sprite;
		missionBtnOver = missionBtnObj.GetComponent<Button>().spriteState.highlightedSprite;
	}

	/// <summary>
	/// Handles keys only while the spin button is interactable, no reward or monopoly result is
	/// open and the slot is not in its stop delay.
	/// </summary>
	void Update()
	{
		if (!GM._stageUi.spinBtn.GetComponent<Button>().interactable)		return;
		if (GM._stageUi.mpResult != null)
		{
			if (GM._stageUi.rewardResult.activeSelf || GM._stageUi.mpResult.activeSelf)	return;
		}		
		if (GM.slot.isStopDelay)			return;

		// While a big, mega or epic effect plays, space only skips the effect; otherwise it spins,
		// and the number keys like bots.
		if (isEffectPlay)
		{
			SpaceEffectStop();
		}
		else
		{
			SpacePlay();
			LikeNumKey();
		}

		// Esc, PageDown키 누르면.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.PageDown))
		{
			// Only opens the confirmation panel; the scene changes in Btn_BackToLobby_Yes.
			Btn_BackToLobby();
		}
	}

	/// <summary>
	/// Time-driven work on a fixed step: play-time saving, deferred level-up notice, wait and round
	/// countdowns, add-coin effects and the mission button blink.
	/// </summary>
	void FixedUpdate()
	{
		// 사용자 total playTime 1초에 +1
		userPlayTimeTick -= 0.02f;
		if (userPlayTimeTick <= 0)
		{
			User.playTime += 1;
			// Saves every second, once per counted second.
			User.SaveData();
			userPlayTimeTick = 1;
		}

		// Retries a level-up notice that was blocked while both mission notices were busy.
		if (isLevelUpNotiNotShowing)	LevelUp();

		if (isWait)
		{
			waitTick += 0.02f;
			if (waitTick >= 1)
			{
				waitTime -= 1;
				waitTick = 0;
				GM._stageUi.totalReward.text = "Waiting...";
				// Shows the wait seconds as two digits in the seconds slots, e.g. 9 becomes "09";
				// a digit that cannot be read falls back to "0".
				string str = waitTime + "";
				if (str.Length == 1)	str = "0" + str;
				try
				{
					GM._stageUi.gameTime[2].text = str.Substring(0, 1);
				}
				catch (Exception)
				{
					GM._stageUi.gameTime[2].text = "0";
				}
				try
				{
					GM._stageUi.gameTime[3].text = str.Substring(1, 1);
				}
				catch (Exception)
				{
					GM._stageUi.gameTime[3].text = "0";
				}
			}
			// When the wait reaches zero the round begins: the pot text is cleared, both counters
			// are reset and isPlay takes over.
			if (waitTime <= 0)
			{
				GM._stageUi.totalReward.text = "0";
				waitTime = defaultWaitTime;
				playTime = defaultPlayTime;
				isWait = false;
				isPlay = true;
			}
		}
		// Jackpot stages have no timed round, so their countdown never runs.
		if (isPlay && !GM.jackpotStages.Contains(GM.slot.name))
		{
			playTick += 0.02f;
			if (playTick >= 1)
			{
				playTime -= 1;
				playTick = 0;
				// Splits the seconds into two-digit minutes and seconds, e.g. 420 gives "07" and
				// "00", shown as 0,7,0,0.
				string minStr = Math.Truncate(playTime / 60).ToString();
				string secStr = (playTime % 60).ToString();
				if (minStr.Length == 1)	minStr = "0" + minStr;
				if (secStr.Length == 1)	secStr = "0" + secStr;
				try
				{
					GM._stageUi.gameTime[0].text = minStr.Substring(0, 1);
				}
				catch (Exception)
				{
					GM._stageUi.gameTime[0].text = "0";
				}
				try
				{
					GM._stageUi.gameTime[1].text = minStr.Substring(1, 1);
				}
				catch (Exception)
				{
					GM._stageUi.gameTime[1].text = "0";
				}
				try
				{
					GM._stageUi.gameTime[2].text = secStr.Substring(0, 1);
				}
				catch (Exception)
				{
					GM._stageUi.gameTime[2].text = "0";
				}
				try
				{
					GM._stageUi.gameTime[3].text = secStr.Substring(1, 1);
				}
				catch (Exception)
				{
					GM._stageUi.gameTime[3].text = "0";
				}
			}
			// At zero the reel tweens are paused and the round is settled by the mode this slot
			// belongs to.
			if (playTime <= 0)
			{
				isPlay = false;
				for (int i = 0; i < GM.slot.reels.Count; i++)
				{
					GM.slot.reels[i].GetComponent<SlotReel>().transform.DOPause();
				}
				if (GM.rewardStages.Contains(GM.slot.name))
				{
					GM.stage.RewardGameOver();
				}
				else if (GM.monopolyStages.Contains(GM.slot.name))
				{
					GM.stage.MonoPolyGameOver();
				}
			}
		}
		if (addCoinList.Count > 0)
		{
			// Spawns one add-coin object per 0.4 s while amounts are queued; the spawned object is
			// parented under UserInfo.
			addCoinTick -= 0.02f;
			if (addCoinTick <= 0)
			{
				GameObject addObj = Instantiate(GM._stageUi.addCoin);
				addObj.transform.SetParent(GameObject.Find("UserInfo").transform);
				addCoinTick = 0.4f;
			}
		}
		if (isMissionBtnBlink)
		{
			missionBtnBlinkTick -= 0.02f;
			if (missionBtnBlinkTick <= 0)
			{
				// Alternates the two sprites every 0.4 s while blinking is on.
				if (missionBtnBlink % 2 == 1)
				{
					missionBtnObj.GetComponent<Image>().sprite = missionBtnOver;
				}
				else
				{
					missionBtnObj.GetComponent<Image>().sprite = missionBtnNormal;
				}
				missionBtnBlinkTick = 0.4f;
				missionBtnBlink++;
			}
		}
	}

	/// <summary>
	/// Endless coroutine that raises the shown jackpot by a step and waits a delay, both chosen by
	/// the current per-line bet. Higher bets rise faster: 1000 gives +1 per 0.2 s (5 per second)
	/// and 2000 gives +1 per 0.1 s (10 per second). Delays shorter than a frame end at the next
	/// frame.
	/// </summary>
	IEnumerator JackPotRolling()
	{
		while (true) 
		{
			GM._stageUi.jackPotText.text = Currency.ConvertToString(jackpotValue);
			switch (GM.slot.refs.credits.betsPerLineValue)
			{
				case 1000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.2f);
					break;
				case 2000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.1f);
					break;
				case 3000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.063f);
					break;
				case 4000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.047f);
					break;
				case 5000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.037f);
					break;
				case 10000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.02f);
					break;
				case 20000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.01f);
					break;
				case 30000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.0063f);
					break;
				case 40000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.0047f);
					break;
				case 50000:
					jackpotValue += 1;
					yield return new WaitForSeconds(0.0037f);
					break;
				case 100000:
					jackpotValue += 3;
					yield return new WaitForSeconds(0.002f);
					break;
				case 200000:
					jackpotValue += 6;
					yield return new WaitForSeconds(0.006f);
					break;
				case 300000:
					jackpotValue += 9;
					yield return new WaitForSeconds(0.006f);
					break;
				case 400000:
					jackpotValue += 12;
					yield return new WaitForSeconds(0.006f);
					break;
				case 500000:
					jackpotValue += 15;
					yield return new WaitForSeconds(0.006f);
					break;
			}
		}
	}

	/// <summary>
	/// Sets a seat's picture: ids containing "fb" are stripped of that marker and used to download
	/// a picture, and any other id uses a bundled bot picture chosen by profileIdx.
	/// </summary>
	public IEnumerator GetOtherUserPic(int idx, string id, int profileIdx)
	{
		if (id.Contains("fb"))
		{
			id = id.Replace("fb", string.Empty);
			string url = "http://graph.facebook.com/" + id + "/picture?type=normal";
			WWW www = new WWW(url);
			yield return www;
			// The seat keeps its previous sprite if the download reports an error.
			if (www.isDone && string.IsNullOrEmpty(www.error))
			{
				Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
				GM._stageUi.playersPic[idx].sprite = sprite;
			}
			www.Dispose();
		}
		else
		{
			GM._stageUi.playersPic[idx].sprite = GM.gm.botProfileImgs[profileIdx];
		}
	}
	/// <summary>
	/// Shows seat idx's win panel of the given tier while playersLikeOn[idx] is set. It turns the
	/// flag off 3 seconds later, then hides the panel and pays out the likes given in that window.
	/// The loop ends after the payout step, so each call covers one showing.
	/// </summary>
	public IEnumerator LikeRoutine(int idx, int type)
	{
		Transform form = GM._stageUi.playersWin[idx].transform;
		GameObject bigObj = form.Find("Big").gameObject;
		GameObject megaObj = form.Find("Mega").gameObject;
		GameObject epicObj = form.Find("Epic").gameObject;
		while (true)
		{
			if (playersLikeOn[idx])
			{
				GM._stageUi.playersWin[idx].SetActive(true);
				// Remembers the tier so that Btn_PlayerLike and the payout can price the likes.
				playersWinType[idx] = type;
				if (type == 2)
				{
					if (!bigObj.activeSelf)	bigObj.SetActive(true);
				}
				else if (type == 3)
				{
					if (!megaObj.activeSelf)	megaObj.SetActive(true);
				}
				else if (type == 4)
				{
					if (!epicObj.activeSelf)	epicObj.SetActive(true);
				}
			}
			else
			{
				form.Find("Coin").Find("CoinTxt").GetComponent<Text>().text = 0 + "";
				if (bigObj.activeSelf)
				{
					bigObj.SetActive(false);    
				}
				else if (megaObj.activeSelf)
				{
					megaObj.SetActive(false);    
				}
				else if (epicObj.activeSelf)
				{
					epicObj.SetActive(false);
				}
				GM._stageUi.playersWin[idx].SetActive(false);
				// The payout runs only if the player liked this seat at least once.
				if (playersLikeCount[idx] > 0)
				{
					if (!GM._stageUi.playersLike[idx].activeSelf)
					{
						GM._stageUi.playersLike[idx].SetActive(true);
						// The like badge shown here is hidden again 1.2 s later.
						Invoke("LikeEffectReset", 1.2f);
					}
					ulong microBuffCoin = 0;
					int likeVal = 0;
					if (playersWinType[idx] == 2 && playersLikeCount[idx] > 0)
					{
						likeVal = 500;
					}
					else if (playersWinType[idx] == 3 && playersLikeCount[idx] > 0)
					{
						likeVal = 1000;
					}
					else if (playersWinType[idx] == 4 && playersLikeCount[idx] > 0)
					{
						likeVal = 2000;
					}
					// The player earns like price × likes × VIP level, e.g. a big win (500) liked
					// 4 times at VIP 2 gives 4000.
					microBuffCoin = (ulong)(likeVal * playersLikeCount[idx] * User.vipLevel);

					User.sendLike += playersLikeCount[idx];
					User.likeBonus += microBuffCoin;
					addCoinList.Add(microBuffCoin);
					// Every other occupied seat also likes the winner 3 to 6 times at random. Both
					// the winning bot and the liking bot gain coins priced at the winner's VIP
					// level.
					for (int i = 0; i < bs.botIdx.Length; i++)
					{
						if (bs.botIdx[i] == -1)	continue;
						if (bs.botIdx[idx] == bs.botIdx[i])		continue;
						int likeCnt = rand.Next(3, 7);

						Bot.coin[bs.botIdx[idx]] += (ulong)(likeVal * likeCnt * Bot.vipLevel[bs.botIdx[idx]]);
						Bot.receiveLike[bs.botIdx[idx]] += likeCnt;

						Bot.sendLike[bs.botIdx[i]] += likeCnt;
						Bot.coin[bs.botIdx[i]] += (ulong)(likeVal * likeCnt * Bot.vipLevel[bs.botIdx[idx]]);
					}
					// The winning bot is then also credited for the player's own likes.
					Bot.coin[bs.botIdx[idx]] += (ulong)(likeVal * playersLikeCount[idx] * Bot.vipLevel[bs.botIdx[idx]]);
					Bot.receiveLike[bs.botIdx[idx]] += playersLikeCount[idx];

					// Counts are cleared before saving, so the next showing starts from zero.
					playersLikeCount[idx] = 0;
					likeCoinValue = 0;

					User.SaveData();
					Bot.SaveData();
				}
				break;
			}
			yield return new WaitForSeconds(3);
			playersLikeOn[idx] = false;
		}
	}

	/// <summary>
	/// Ranks the player and the occupied bot seats by round points, highest first, and writes
	/// 1-based ranks into the HUD. Names act as dictionary keys, so the player and the seated bots
	/// must all have different names, because Add throws on a repeated key.
	/// </summary>
	public void RewardRank()
	{
		Dictionary<string, ulong> dic = new Dictionary<string, ulong>();
		dic.Add(User.name, playerAccum);
		for (int i = 0; i < 4; i++)
		{
			if (bs.botIdx[i] <= -1)	continue;
			dic.Add(Bot.name[bs.botIdx[i]], bs.botAccum[i]);
		}
		var sortDic = from num in dic orderby num.Value descending select num;
		int no = 1;
		/* sortDic - accum순으로 정렬되서 text에 출력 */
		foreach (KeyValuePair<string, ulong> k in sortDic)
		{
			if (k.Key == User.name)
			{
				GM._stageUi.myRank.text = no + "";
				no++;
				continue;
			}
			// A bot's rank is written into the slot of the seat whose bot name matches.
			for (int i = 0; i < 4; i++)
			{
				if (bs.botIdx[i] <= -1)	continue;
				if (k.Key == Bot.name[bs.botIdx[i]])
				{
					GM._stageUi.playersRank[i].text = no + "";
					no++;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Ends a reward round. Entries are sorted by points, and each result row gets a reward: 5% or
	/// more of the pot earns that rank's share, and less earns back its own points. With pot 1000,
	/// a leader at 600 gets 500 and an entry at 30 gets 30. Bot round points are then added to bot
	/// coins, the round counters are cleared and the result closes after 5 seconds.
	/// </summary>
	public void RewardGameOver()
	{
		if (GM._stageUi.autoTouch.activeSelf)	GM._stageUi.autoTouch.SetActive(false);
		Dictionary<string, ulong> dic = new Dictionary<string, ulong>();
		dic.Add(User.name, playerAccum);
		for (int i = 0; i < 4; i++)
		{
			if (bs.botIdx[i] <= -1)	continue;
			dic.Add(Bot.name[bs.botIdx[i]], bs.botAccum[i]);
		}
		var sortDic = from num in dic orderby num.Value descending select num;

		int no = 0;
		/* sortDic - accum순으로 정렬되서 text에 출력 */
		foreach (KeyValuePair<string, ulong> k in sortDic)
		{
			ulong reward = 0;
			// The player's reward is kept in rewardCoins, and RewardClose queues it as coin when
			// the result panel closes.
			if (k.Value >= totalAccum * 0.05)	reward = (ulong)Math.Round(totalAccum * percents[no]);
			else									reward = k.Value;	

			Transform form = GM._stageUi.playersResult[no].transform;
			if (k.Key == User.name)
			{
				form.Find("ProfileImg").GetComponent<Image>().sprite = GM.gm.userProfileImgs;
				form.Find("Name_Txt").GetComponent<Text>().text = User.name;
				form.Find("Pts_Txt").GetComponent<Text>().text = Currency.ConvertToString(k.Value);
				form.Find("Reward_Txt").GetComponent<Text>().text = Currency.ConvertToString(reward);
				GM.stage.rewardCoins = reward;
			}
			else
			{
				for (int i = 0; i < 4; i++)
				{
					if (bs.botIdx[i] == -1)	continue;
					if (k.Key == Bot.name[bs.botIdx[i]])
					{
						form.Find("ProfileImg").GetComponent<Image>().sprite = GM.gm.botProfileImgs[Bot.guestProfile[bs.botIdx[i]]];
						form.Find("Name_Txt").GetComponent<Text>().text = Bot.name[bs.botIdx[i]];
						form.Find("Pts_Txt").GetComponent<Text>().text = Currency.ConvertToString(k.Value);
						form.Find("Reward_Txt").GetComponent<Text>().text = Currency.ConvertToString(reward);
					}
				}
			}
			if (!GM._stageUi.playersResult[no].activeSelf)
			{
				GM._stageUi.playersResult[no].SetActive(true);
			}

			no++;
		}
		if (!GM._stageUi.rewardResult.activeSelf)
		{
			GM._stageUi.rewardResult.SetActive(true);
		}
		GM._stageUi.myRank.text = "-";
		GM._stageUi.myReward.text = "0";
		for (int i = 0; i < 4; i++)
		{
			if (bs.botIdx[i] == -1)		continue;
			// Bots keep their raw round points as coins, not the shown reward.
			Bot.coin[bs.botIdx[i]] += bs.botAccum[i];
			GM._stageUi.playersRank[i].text = "-";
			GM._stageUi.playersReward[i].text = "0";
			bs.botAccum[i] = 0;
		}
		Bot.SaveData();
		totalAccum = 0;
		playerAccum = 0;
		bs.SetTypeCheck();

		Invoke("RewardClose", 5f);
	}
	/// <summary>
	/// Ends a monopoly round by drawing one winner of the whole pot. Entries are sorted by points,
	/// and each entry with at least 5% of the summed points gets a wheel slice whose size is its
	/// share. The winner is the first entry whose running share reaches a random number, and the
	/// wheel spin starts 3 seconds later.
	/// </summary>
	public void MonoPolyGameOver()
	{
		if (GM._stageUi.autoTouch.activeSelf)	GM._stageUi.autoTouch.SetActive(false);
		/* An empty pot has no winner to draw: the next wait starts */
		if (totalAccum == 0)
		{
			monopolyWinnerName = string.Empty;
			MonoPolyClose();
			return;
		}

		Dictionary<string, ulong> dic = new Dictionary<string, ulong>();
		dic.Add(User.name, playerAccum);
		for (int i = 0; i < 4; i++)
		{
			if (bs.botIdx[i] == -1)		continue;
			dic.Add(Bot.name[bs.botIdx[i]], bs.botAccum[i]);
		}
		System.Random rand = new System.Random();
		// sum adds the player and all four bot accumulators; randNum runs from 1 up to, but not
		// including, (sum / totalAccum) × 100, so with sum equal to the pot it lies in 1..99.
		double sum = playerAccum;
		for (int i = 0; i < 4; i++)	sum += bs.botAccum[i];
		int randNum = rand.Next(1, (int)((sum / totalAccum) * 100));
		var sortDic = from num in dic orderby num.Value descending select num;

		int playerNo = 0;
		double percent = 0, percentSum = 0;
		bool isWinnerDrawn = false;
		/* sortDic - accum순으로 정렬되서 5위까지 text에 출력 */
		foreach (KeyValuePair<string, ulong> k in sortDic)
		{
			Text playersText = GM._stageUi.playersWheel[playerNo].transform.Find("Content").Find("Text").GetComponent<Text>();
			Text nameText = GM._stageUi.playersPanel[playerNo].transform.Find("Name").GetComponent<Text>();
			Text percText = GM._stageUi.playersPanel[playerNo].transform.Find("Percent").GetComponent<Text>();
			if (k.Value >= sum * 0.05)
			{
				percent = (k.Value / sum) * 100;
				percentSum += percent;
				// With shares 60, 30 and 10 and randNum 75, the running sums are 60 then 90, so
				// the second entry wins.
				if (percentSum >= randNum && !isWinnerDrawn)
				{
					GM._stageUi.rewardResult.transform.Find("Wheel").GetComponent<PrizeWheel_MonoPoly>().winner = playerNo;
					monopolyWinnerName = k.Key;
					isWinnerDrawn = true;
				}
				GM._stageUi.playersWheel[playerNo].GetComponent<MiniGame_Reward>().Probability = (float)percent;
				playersText.text = k.Key;
				nameText.text = k.Key;
				percText.text = string.Format("{0:0.00}", percent) + "%";
				if (!GM._stageUi.playersWheel[playerNo].activeSelf)	GM._stageUi.playersWheel[playerNo].SetActive(true);
				if (!GM._stageUi.playersPanel[playerNo].activeSelf)	GM._stageUi.playersPanel[playerNo].SetActive(true);
			}
			else
			{
				playersText.text = k.Key;
				nameText.text = k.Key;
				percText.text = "0%";
			}
			playerNo++;
		}
		GM._stageUi.totalMonoPolyResult.text = Currency.ConvertToString(totalAccum);
		if (!GM._stageUi.rewardResult.activeSelf)
		{
			GM._stageUi.rewardResult.SetActive(true);
		}
		Transform wheelRoot = GM._stageUi.rewardResult.transform.Find("Wheel");
		MiniGame_Controller controller = wheelRoot.Find("Controller").GetComponent<MiniGame_Controller>();
		// The wheel controller and the spin sound are both delayed by 3 s so that they start
		// together.
		controller.Invoke("ValidateRound", 3f);
		Invoke("MonoPolyResultSpinWheelSound", 3f);
	}
	void MonoPolyResultSpinWheelSound()
	{
		GM.slot.sound.PlaySound((int)eSounds.MP_SPIN);
	}
	/// <summary>
	/// Called when the wheel result is collected. It clears the rank and reward HUD, resets bot
	/// round points, hides the wheel and panels, and shows the winner's name, picture and the whole
	/// pot.
	/// </summary>
	public void MonoPolyCollectReward()
	{
		GM.slot.sound.PlaySound((int)eSounds.REWARDPOPER);
		GM._stageUi.myRank.text = "-";
		GM._stageUi.myReward.text = "0";
		for (int i = 0; i < 4; i++)
		{
			GM._stageUi.playersRank[i].text = "-";
			GM._stageUi.playersReward[i].text = "0";
			bs.botAccum[i] = 0;
		}
		for (int i = 0; i < 5; i++)
		{
			if (GM._stageUi.playersWheel[i].activeSelf)		GM._stageUi.playersWheel[i].SetActive(false);
			if (GM._stageUi.playersPanel[i].activeSelf)		GM._stageUi.playersPanel[i].SetActive(false);
		}
		if (GM._stageUi.rewardResult.activeSelf)		GM._stageUi.rewardResult.SetActive(false);

		GameObject winnerObj = GM._stageUi.mpResult.transform.Find("Winner").gameObject;
		Image profileImg = winnerObj.transform.Find("ProfilePic").Find("ProfileImg").GetComponent<Image>();
		Text winnerName = winnerObj.transform.Find("Name_Txt").GetComponent<Text>();
		Text reward = winnerObj.transform.Find("Reward_Txt").GetComponent<Text>();

		winnerName.text = monopolyWinnerName;
		reward.text = Currency.ConvertToShort(totalAccum);
		if (User.name == monopolyWinnerName)
		{
			// The player's own picture is taken from the HUD profile image.
			profileImg.sprite = GM._stageUi.profileImg.sprite;
		}
		else
		{
			for (int i = 0; i < 4; i++)
			{
				if (bs.botIdx[i] == -1)			continue;
				if (Bot.name[bs.botIdx[i]] == monopolyWinnerName)
				{
					profileImg.sprite = GM.gm.botProfileImgs[Bot.guestProfile[bs.botIdx[i]]];
					break;
				}
			}
		}
		if (!GM._stageUi.mpResult.activeSelf)	GM._stageUi.mpResult.SetActive(true);
	}
	/// <summary>
	/// Pays the monopoly pot to the drawn winner and restarts the cycle. The player's win is queued
	/// in addCoinList, and a bot's win goes straight into its saved coins. When no seat matches the
	/// name, nothing is paid.
	/// </summary>
	public void MonoPolyClose()
	{
		if (GM._stageUi.mpResult.activeSelf)	GM._stageUi.mpResult.SetActive(false);
		/* 승자는 Accum까지 코인에 저장. 패자는 Accum만큼 뺏김 */
		if (monopolyWinnerName == User.name)
		{
			addCoinList.Add(totalAccum);
		}
		else
		{
			for (int i = 0; i < 4; i++)
			{
				if (bs.botIdx[i] == -1)		continue;
				if (monopolyWinnerName == Bot.name[bs.botIdx[i]])
				{
					Bot.coin[bs.botIdx[i]] += totalAccum;
					Bot.SaveData();
					break;
				}
			}
		}
		playerAccum = 0;
		totalAccum = 0;
		bs.SetTypeCheck();
		// Resumes the reel tweens paused at game over and re-enters the wait countdown.
		for (int i = 0; i < GM.slot.reels.Count; i++)
		{
			GM.slot.reels[i].GetComponent<SlotReel>().transform.DOPlay();
		}
		isWait = true;
		if (isSpinLock)
		{
			// A win held back during the result is calculated now.
			GM.slot.CalculateWins();
			isSpinLock = false;
		}
	}

	/// <summary>
	/// Hides the reward results, queues the player's reward, resumes the reels and starts the next
	/// wait; a held-back win calculation runs last.
	/// </summary>
	public void RewardClose()
	{
		for (int i = 0; i < GM._stageUi.playersResult.Length; i++)
		{
			if (GM._stageUi.playersResult[i].activeSelf)		GM._stageUi.playersResult[i].SetActive(false);
		}
		if (GM._stageUi.rewardResult.activeSelf)		GM._stageUi.rewardResult.SetActive(false);

		if (rewardCoins > 0)	addCoinList.Add(rewardCoins);
		for (int i = 0; i < GM.slot.reels.Count; i++)
		{
			GM.slot.reels[i].GetComponent<SlotReel>().transform.DOPlay();
		}
		isWait = true;
		if (isSpinLock)
		{
			GM.slot.CalculateWins();
			isSpinLock = false;
		}
	}

	/// <summary>
	/// Space or keypad Enter skips each running win effect whose skip button is enabled;
	/// Btn_EffectSkip's isSkip flag lets only the first go through.
	/// </summary>
	void SpaceEffectStop()
	{
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			if ((GM.slot.isBigWin && GM._stageUi.bigWinSkipBtn.enabled))
			{
				Btn_EffectSkip("BigWin");
			}
			if ((GM.slot.isMegaWin && GM._stageUi.megaWinSkipBtn.enabled))
			{
				Btn_EffectSkip("MegaWin");
			}
			if ((GM.slot.isEpicWin && GM._stageUi.epicWinSkipBtn.enabled))
			{
				Btn_EffectSkip("EpicWin");
			}
		}
	}
	/// <summary>
	/// Maps space and keypad Enter to the spin, stop and autospin-stop buttons. On press, the shown
	/// buttons switch to their pressed sprite. A hold that began on the spin button can turn into
	/// autospin after 1.25 s. On release, autospin is stopped if it is running; otherwise a manual
	/// spin starts.
	/// </summary>
	void SpacePlay()
	{
		/* 스페이스바 hold - autospin trigger */
		if (holdSpace)			SpaceBarAutoSpinTrigger();
		/* 스페이스바 키다운 - Spin/Stop 버튼 포즈 체인지 */
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			if (GM._stageUi.spinBtn.activeSelf)
			{
				sprite = GM._stageUi.spinBtn.GetComponent<Button>().spriteState.pressedSprite;
				GM._stageUi.spinBtn.GetComponent<Button>().GetComponent<Image>().sprite = sprite;
				holdSpace = true;
			}
			if (GM._stageUi.stopBtn.activeSelf)
			{
				sprite = GM._stageUi.stopBtn.GetComponent<Button>().spriteState.pressedSprite;
				GM._stageUi.stopBtn.GetComponent<Button>().GetComponent<Image>().sprite = sprite;
			}
			if (GM._stageUi.autoStopBtn.activeSelf)
			{
				sprite = GM._stageUi.autoStopBtn.GetComponent<Button>().spriteState.pressedSprite;
				GM._stageUi.autoStopBtn.GetComponent<Button>().GetComponent<Image>().sprite = sprite;
			}
		}
		/* 스페이스바 키업 - spin/stop 버튼 원상복귀 */
		if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.KeypadEnter))
		{
			/* hold로 autospin trigger되면 spin버튼 포즈 체인지만 바꿔주고 리턴 */
			if (autoSpace)
			{
				// The hold already started autospin, so the release only resets the hold state.
				autoSpace = false;
				holdSpaceTime = 0;
				return;
			}
			/* hold로 autospin trigger되지 않으면
			 * autoTouch활성화 되있다면 setactive(false)
			 * spin/stop버튼 상태 원상복귀
			 * namual spin */
			if (GM._stageUi.autoTouch.activeSelf)			GM._stageUi.autoTouch.SetActive(false);
			// The spin button image returns to its disabled-state sprite after release.
			sprite = GM._stageUi.spinBtn.GetComponent<Button>().spriteState.disabledSprite;
			GM._stageUi.spinBtn.GetComponent<Button>().GetComponent<Image>().sprite = sprite;
			if (holdSpace)
			{
				holdSpace = false;
				holdSpaceTime = 0;
			}
			/* autospin 중이라면 autospin stop */
			if (GM._stageUi.autoStopBtn.activeSelf)
			{
				sprite = GM._stageUi.autoStopBtn.GetComponent<Button>().spriteState.disabledSprite;
				GM._stageUi.autoStopBtn.GetComponent<Button>().GetComponent<Image>().sprite = sprite;
				GM.slot.ClickToAutoSpinStop();
			}
			else
			{
				sprite = GM._stageUi.stopBtn.GetComponent<Button>().spriteState.disabledSprite;
				GM._stageUi.stopBtn.GetComponent<Button>().GetComponent<Image>().sprite = sprite;
				GM.slot.Spin();                                                                       // manual spin
			}
		}
	}

	/// <summary>
	/// Runs every frame while space is held: it shows the auto-touch hint and, after more than 1.25
	/// s, starts autospin once by clearing holdSpace and setting autoSpace.
	/// </summary>
	void SpaceBarAutoSpinTrigger()
	{
		if (!GM._stageUi.autoTouch.activeSelf)		GM._stageUi.autoTouch.SetActive(true);
		holdSpaceTime += Time.deltaTime;
		/* hold 시작후 1.25초 지나면 autospin trigger */
		if (holdSpaceTime > 1.25f)
		{
			holdSpace = false;
			autoSpace = true;
			GM.slot.ClickToAutoSpin();                                                                // start autospin
			if (GM._stageUi.autoTouch.activeSelf)		GM._stageUi.autoTouch.SetActive(false);
		}
	}

	/// <summary>
	/// Number keys 1 to 4, on the top row or keypad, like seats 0 to 3, but only while that seat's
	/// win panel is liked-on.
	/// </summary>
	void LikeNumKey()
	{
		if ((Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1)) && playersLikeOn[0])
		{
			Btn_PlayerLike(0);
		}
		if ((Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2)) && playersLikeOn[1])
		{
			Btn_PlayerLike(1);
		}
		if ((Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3)) && playersLikeOn[2])
		{
			Btn_PlayerLike(2);
		}
		if ((Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4)) && playersLikeOn[3])
		{
			Btn_PlayerLike(3);
		}
	}

	/// <summary>
	/// Shows the level-up notice and credits the bonus gathered by PlaceBet. If both the level-up
	/// and mission notices are busy, it sets isLevelUpNotiNotShowing and FixedUpdate retries each
	/// step.
	/// </summary>
	public void LevelUp()
	{
		if (!isLevelUp)		return;
		if (Mission.mission.isLevelUpNotiBusy && Mission.mission.isMissionNotiBusy)
		{
			isLevelUpNotiNotShowing = true;
			return;
		}
		isLevelUp = false;
		isLevelUpNotiNotShowing = false;

		Mission.mission.notiLevelText.text = User.level.ToString();
		Mission.mission.notiLevelBnsText.text = Currency.ConvertToString(lvUpBonus);
		Mission.mission.notiLevelVipText.text = lvUpVipPoint + " pts";
		GM._stageUi.lvTxt.text = User.level.ToString();

		if (!Mission.mission.notiLevelUpPanel.activeSelf)
		{
			Mission.mission.notiLevelUpPanel.SetActive(true);
		}
		Mission.mission.isLevelUpNotiBusy = true;

		float fillAmount = (float)User.exp / User.expNext;
		// Rolls the gauge from the full bar PlaceBet showed to the fill of the new level.
		GM.ExpRolling(GM._stageUi.lvGauge, fillAmount);
		// The bonus is queued as coin and both totals are cleared so that it pays only once.
		addCoinList.Add((ulong)lvUpBonus);
		lvUpBonus = 0;
		lvUpVipPoint = 0;
	}

	/// <summary>
	/// Books a win: mission counters and lifetime stats, a tenth of the win into the round pot
	/// during a timed round, the full win into the coin queue, and on jackpot stages a thousandth
	/// into the jackpot of the current bet.
	/// </summary>
	public void AwardWin(ulong winVal)
	{
		Mission.WinCount();                                             // win 몇회 했는지 저장
		Mission.WinCoin((int)winVal);                           // win value 값 저장
		Mission.SingleWin((int)winVal);                          // 미션 중 줄별 값 저장
		User.totalWin += winVal;
		User.spinWon++;
		if (User.biggestWin < winVal)	User.biggestWin = winVal;

		if (!GM.jackpotStages.Contains(GM.slot.name) && isPlay)
		{
			// Integer division: a win of 12345 adds 1234 to both the player's points and the pot.
			totalAccum += winVal / 10;
			playerAccum += winVal / 10;
			GM._stageUi.myReward.text = Currency.ConvertToShort(playerAccum);
			GM._stageUi.totalReward.text = Currency.ConvertToShort(totalAccum);
			RewardRank();
			if (!GM._stageUi.playersWinEffect[4].activeSelf)	GM._stageUi.playersWinEffect[4].SetActive(true);
		}
		GM.stage.addCoinList.Add(winVal);

		if (GM.jackpotStages.Contains(GM.slot.name))
		{
			int betValue = GM.slot.refs.credits.betsPerLineValue;
			if (GM.slot.name == "TrebleDia")
			{
				// A win of 12345 adds 12 to the jackpot of the current bet.
				JackPot.tdJackPot[betValue] += (winVal / 1000);
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.tdJackPot[betValue]);
				jackpotValue = JackPot.tdJackPot[betValue];
			}
			else if (GM.slot.name == "QuickBeat")
			{
				JackPot.qbJackPot[betValue] += (winVal / 1000);
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.qbJackPot[betValue]);
				jackpotValue = JackPot.qbJackPot[betValue];
			}
		}
	}
	/// <summary>
	/// Charges one spin. The bet is per-line value × lines played. It returns false, opens the
	/// special offer and stops autospin when coins fall short. Otherwise it adds bet / 1000
	/// experience and carries any overflow through as many level-ups as it covers.
	/// </summary>
	public bool PlaceBet() 
	{
		Mission.Spin();                                                // spin 몇회 했는지 저장

		ulong betVal = (ulong)(GM.slot.refs.credits.betsPerLineValue * GM.slot.refs.credits.linesPlayed);
		if (User.coin >= betVal)
		{
			User.totalSpin++;
			User.exp += (int)(betVal / 1000);
			int no = 1;
			// Each pass pays the next level's bonus times VIP level and adds 5 VIP points. With
			// exp 950 of 1000 and a 100000 bet, exp becomes 1050, then 50 after one level.
			while (User.exp >= User.expNext)
			{
				User.exp -= User.expNext;
				lvUpBonus += User.GetBonus(User.level + no) * User.vipLevel;

				no += 1;
				lvUpVipPoint += 5;
				// no is already advanced here, so at level 5 the first pass pays GetBonus(6) and
				// sets expNext to GetExp(7), which is the new level 6 plus one.
				User.expNext = User.GetExp(User.level + no);
			}
			if (no > 1)
			{
				User.level += no - 1;
				User.GetVipLevelUp(lvUpVipPoint);
				GM.ExpRolling(GM._stageUi.lvGauge, 1.0f);
				// The notice itself is shown later by LevelUp, which reads isLevelUp.
				isLevelUp = true;
			}
			else
			{
				float fillAmount = (float)User.exp / User.expNext;
				GM.ExpRolling(GM._stageUi.lvGauge, fillAmount);
			}
			GM.DecreaseRolling(GM._stageUi.coinTxt, betVal);
			
			return true;
		}
		else
		{
			Btn_OpenSpecialOffer();
			if (GM.slot.isAutoSpin)
				GM.slot.ClickToAutoSpinStop();
			return false;
		}
	}

	/// <summary>
	/// Lowers the main music by 0.05 every 0.05 s until it reaches zero, about one second from full
	/// volume.
	/// </summary>
	IEnumerator FadeOut()
	{
		Sound sound = GameObject.Find("SoundManager").GetComponent<Sound>();
		float volume = sound.sourceMain.volume;
		while (volume > 0)
		{
			sound.sourceMain.volume -= 0.05f;
			volume = sound.sourceMain.volume;
			yield return new WaitForSeconds(0.05f);
		}
	}
	/// <summary>
	/// Stops a running fade and restores full music volume.
	/// </summary>
	public void SoundVolumeReset()
	{
		if (soundVolumeRoutine != null)
			StopCoroutine(soundVolumeRoutine);
		Sound sound = GameObject.Find("SoundManager").GetComponent<Sound>();
		sound.sourceMain.volume = 1;
	}

	public void Btn_BackToLobby()
	{
		if (!GM._stageUi.backToLobby.activeSelf)		GM._stageUi.backToLobby.SetActive(true);
		sound.sourceMain.Pause();
	}
	/// <summary>
	/// Confirms leaving. It shows loading, stops the jackpot roll, mutes both sources, stops
	/// experience rolling, resets GameMath.id and loads the lobby scene.
	/// </summary>
	public void Btn_BackToLobby_Yes()
	{
		if (GM._stageUi.backToLobby.activeSelf)		GM._stageUi.backToLobby.SetActive(false);
		if (!GM.gm.loading.activeSelf)					GM.gm.loading.SetActive(true);
		if (GM.jackpotStages.Contains(GM.slot.name))
			StopCoroutine(jackPotRollingRoutine);
		GM.isNormalWinsHide = false;
		sound.sourceMain.mute = true;
		sound.sourceStop.mute = true;
		GM.StopExpRolling();
		GameMath.id = 0;
		SceneManager.LoadScene((int)SceneID.LOBBY);
	}
	public void Btn_BackToLobby_No()
	{
		sound.sourceMain.UnPause();
		if (GM._stageUi.backToLobby.activeSelf)		GM._stageUi.backToLobby.SetActive(false);
	}
	/* Bot Like버튼 눌렀을 때 */
	public void Btn_PlayerLike(int player)
	{
		Text coinTxt = GM._stageUi.playersWin[player].transform.Find("Coin").Find("CoinTxt").GetComponent<Text>();  
		if (playersLikeCount[player] <= 9)
		{
			playersLikeCount[player]++;
			Mission.Like();
		}
		if (playersWinType[player] == 2)
		{
			coinTxt.text = Currency.ConvertToString(playersLikeCount[player] * 500);
		}
		if (playersWinType[player] == 3)
		{
			coinTxt.text = Currency.ConvertToString(playersLikeCount[player] * 1000);
		}
		if (playersWinType[player] == 4)
		{
			coinTxt.text = Currency.ConvertToString(playersLikeCount[player] * 2000);
		}
		if (playersWinType[player] == 5)
		{
			coinTxt.text = Currency.ConvertToString(playersLikeCount[player] * 10000);
		}
	}
	/* 이펙트 스킵 버튼 */
	public void Btn_EffectSkip(string str)
	{
		if (isSkip)	return;

		if (str == "BigWin")
		{
			isSkip = true;
			soundVolumeRoutine = StartCoroutine(this.FadeOut());
			pd = GM._stageUi.bigWinParticle.GetComponent<Paticle_Destroy>();
			bigAni = pd.effect.GetComponent<Animation>();
			bigAni["Big"].speed = 5f;
			GM.slot.SpecialWinCoinRollingStop();
			Invoke("SkipBigWinEffect", 1.5f);
		}
		else if (str == "MegaWin")
		{
			isSkip = true;
			soundVolumeRoutine = StartCoroutine(this.FadeOut());
			pd = GM._stageUi.megaWinParticle.GetComponent<Paticle_Destroy>();
			megaBigAni = pd.effect.transform.Find("BigWin").GetComponent<Animation>();
			megaBigAni["MegaBig"].speed = 5f;
			megaAni = pd.effect.GetComponent<Animation>();
			megaAni["Mega"].speed = 5f;
			GM.slot.SpecialWinCoinRollingStop();
			Invoke("SkipMegaWinEffect", 2f);
		}
		else if (str == "EpicWin")
		{
			isSkip = true;
			soundVolumeRoutine = StartCoroutine(this.FadeOut());
			pd = GM._stageUi.epicWinParticle.GetComponent<Paticle_Destroy>();
			megaBigAni = pd.effect.transform.Find("MegaWin").Find("BigWin").GetComponent<Animation>();
			megaBigAni["MegaBig"].speed = 5f;
			megaAni = pd.effect.transform.Find("MegaWin").GetComponent<Animation>();
			megaAni["Mega"].speed = 5f;
			epicAni = pd.effect.GetComponent<Animation>();
			epicAni["Epic"].speed = 5f;
			GM.slot.SpecialWinCoinRollingStop();
			Invoke("SkipEpicWinEffect", 2.5f);
		}
	}
	/* Plus버튼 클릭시 배팅금액 증가 */
	public void Btn_PlusBet()
	{
		if (GM.slot.state != SlotState.ready && GM.slot.state != SlotState.playingwins)		return;
		if (GM.slot.isAutoSpin || GM.slot.isFreeSpinEffect)													return;
		if (GM.slot.refs.credits.betsPerLineIdx == GM.slot.betsPerLine.Count - 1)  			return;
		if (GM.slot.totalFreeSpinCount > 0)																return;

		switch (GM.slot.state)
		{
			case SlotState.ready:
				// Moves up past entries whose canBet is false, clamped at maxBetPerLine; if the
				// total bet would exceed the player's coins, it steps back one index.
				GM.slot.refs.credits.betsPerLineIdx += 1;
				if (GM.slot.refs.credits.betsPerLineIdx > GM.slot.refs.credits.maxBetPerLine)
					GM.slot.refs.credits.betsPerLineIdx = GM.slot.refs.credits.maxBetPerLine;
				while (!GM.slot.betsPerLine[GM.slot.refs.credits.betsPerLineIdx].canBet)
				{
					GM.slot.refs.credits.betsPerLineIdx += 1;
					if (GM.slot.refs.credits.betsPerLineIdx > GM.slot.refs.credits.maxBetPerLine)
						GM.slot.refs.credits.betsPerLineIdx = GM.slot.refs.credits.maxBetPerLine;
				}
				ulong val = (ulong)GM.slot.betsPerLine[GM.slot.refs.credits.betsPerLineIdx].value;
				if ((ulong)((long)val * GM.slot.refs.credits.linesPlayed) > User.coin)
					GM.slot.refs.credits.betsPerLineIdx -= 1;
				// The stored per-line value is the table value × GM.stageMultiply, and that value
				// also keys the jackpot tables.
				GM.slot.refs.credits.betsPerLineValue = GM.slot.betsPerLine[GM.slot.refs.credits.betsPerLineIdx].value * GM.stageMultiply;
				GM.slot.IncrementedBet(GM.slot.refs.credits.betsPerLineValue);
				break;
			case SlotState.playingwins:
				// While wins are showing, the slot is first set to ready and the method runs
				// again, so the ready branch does the change.
				GM.slot.SetState(SlotState.ready);
				Btn_PlusBet();
				break;
		}
		GM._stageUi.totalBetText.text = Currency.ConvertToString((ulong)(GM.slot.refs.credits.betsPerLineValue * GM.slot.refs.credits.linesPlayed));
		// The jackpot display switches to the stored amount for the new bet.
		if (GM.jackpotStages.Contains(GM.slot.name))
		{
			int betValue = GM.slot.refs.credits.betsPerLineValue;
			if (GM.slot.name == "TrebleDia")
			{
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.tdJackPot[betValue]);
				jackpotValue = JackPot.tdJackPot[betValue];
			}
			else if (GM.slot.name == "QuickBeat")
			{
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.qbJackPot[betValue]);
				jackpotValue = JackPot.qbJackPot[betValue];
			}
		}
	}
	/* Minus버튼 클릭시 배팅금액 감소 */
	public void Btn_MinusBet()
	{
		if (GM.slot.state != SlotState.ready && GM.slot.state != SlotState.playingwins)		return;
		if (GM.slot.isAutoSpin || GM.slot.isFreeSpinEffect)													return;
		if (GM.slot.refs.credits.betsPerLineIdx == 0)														return;
		if (GM.slot.totalFreeSpinCount > 0)																return;

		switch (GM.slot.state)
		{
			case SlotState.ready:
				GM.slot.refs.credits.betsPerLineIdx -= 1;
				if (GM.slot.refs.credits.betsPerLineIdx < 0)
					GM.slot.refs.credits.betsPerLineIdx = GM.slot.refs.credits.maxBetPerLine;
				while (!GM.slot.betsPerLine[GM.slot.refs.credits.betsPerLineIdx].canBet)
				{
					GM.slot.refs.credits.betsPerLineIdx -= 1;
					if (GM.slot.refs.credits.betsPerLineIdx < 0)
						GM.slot.refs.credits.betsPerLineIdx = GM.slot.refs.credits.maxBetPerLine;
				}
				GM.slot.refs.credits.betsPerLineValue = GM.slot.betsPerLine[GM.slot.refs.credits.betsPerLineIdx].value * GM.stageMultiply;
				GM.slot.DecrementedBet(GM.slot.refs.credits.betsPerLineValue);
				break;
			case SlotState.playingwins:
				GM.slot.SetState(SlotState.ready);
				Btn_MinusBet();
				break;
		}
		GM._stageUi.totalBetText.text = Currency.ConvertToString((ulong)(GM.slot.refs.credits.betsPerLineValue * GM.slot.refs.credits.linesPlayed));
		if (GM.jackpotStages.Contains(GM.slot.name))
		{
			int betValue = GM.slot.refs.credits.betsPerLineValue;
			if (GM.slot.name == "TrebleDia")
			{
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.tdJackPot[betValue]);
				jackpotValue = JackPot.tdJackPot[betValue];
			}
			else if (GM.slot.name == "QuickBeat")
			{
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.qbJackPot[betValue]);
				jackpotValue = JackPot.qbJackPot[betValue];
			}
		}
	}
	/* Max버튼 클릭시 배팅 금액 최대치로 */
	public void Btn_MaxBet()
	{
		if (GM.slot.state != SlotState.ready && GM.slot.state != SlotState.playingwins)		return;
		if ((ulong)(GM.slot.betsPerLine[0].value * GM.slot.refs.credits.linesPlayed) > User.coin)	return;
		if (GM.slot.isAutoSpin || GM.slot.isFreeSpinEffect)													return;
		if (GM.slot.totalFreeSpinCount > 0)																return;

		for (int i = GM.slot.refs.credits.maxBetPerLine - 1; i <= GM.slot.refs.credits.maxBetPerLine; i--)
		{
			// The loop only ends through this break or a match, because i only decreases.
			if (i < 0)	break;
			aSlot.BetsWrapper betsValue = GM.slot.betsPerLine[i];
			if (betsValue.canBet && (ulong)((long)betsValue.value * GM.slot.refs.credits.linesPlayed) < User.coin)
			{
				GM.slot.refs.credits.betsPerLineIdx = i;
				GM.slot.refs.credits.betsPerLineValue = GM.slot.betsPerLine[i].value * GM.stageMultiply;
				break;
			}
		}
		GM._stageUi.totalBetText.text = Currency.ConvertToString((ulong)(GM.slot.refs.credits.betsPerLineValue * GM.slot.refs.credits.linesPlayed));
		if (GM.jackpotStages.Contains(GM.slot.name))
		{
			int betValue = GM.slot.refs.credits.betsPerLineValue;
			if (GM.slot.name == "TrebleDia")
			{
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.tdJackPot[betValue]);
				jackpotValue = JackPot.tdJackPot[betValue];
			}
			else if (GM.slot.name == "QuickBeat")
			{
				GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.qbJackPot[betValue]);
				jackpotValue = JackPot.qbJackPot[betValue];
			}
		}
	}
	/* User 유저정보 버튼 */
	public void Btn_OpenUserInfo()
	{
		UserInfo.PlayerInfo();
	}
	/* Bot 유저정보 버튼 */
	public void Btn_OpenOtherUserInfo(int idx)
	{ 
		// -1 in botIdx marks an empty seat, which has no info to show.
		if (bs.botIdx[idx] == -1)		return;
		UserInfo.BotInfo(idx);
	}
	/* 옵션 버튼 */
	public void Btn_OpenOption()
	{
		Option.option.OpenOption();
	}
	/* 특별 보상 버튼 */
	public void Btn_OpenSpecialOffer()
	{
		if (!Ads.ads.specialOfferPanel.activeSelf)		{ Ads.ads.specialOfferPanel.SetActive(true); }
	}
	/* Info버튼 클릭시 rule 보여주기 */
	public void Btn_OpenGameRule()
	{
		if (!GM._stageUi.rule.activeSelf)		GM._stageUi.rule.SetActive(true);
	}
	public void Btn_CloseGameRule()
	{
		if (GM._stageUi.rule.activeSelf)		GM._stageUi.rule.SetActive(false);
	}
	/* PayTable 버튼 */
	public void Btn_OpenPayTable()
	{
		if (!GM._stageUi.payTablePanel.activeSelf)		{ GM._stageUi.payTablePanel.SetActive(true); }
	}
	public void Btn_ClosePayTable()
	{
		payTableIdx = 0;
		if (GM._stageUi.payTablePanel.activeSelf)		{ GM._stageUi.payTablePanel.SetActive(false); }
	}
	public void Btn_PrevPayTable()
	{
		// Wraps backwards: from page 0 of three pages it goes to page 2.
		payTableIdx--;
		if (payTableIdx <= -1)
		{
			payTableIdx = GM._stageUi.payTableSprite.Length - 1;
		}
		GM._stageUi.payTableImage.GetComponent<Image>().sprite = GM._stageUi.payTableSprite[payTableIdx];
	}
	public void Btn_NextPayTable()
	{
		payTableIdx++;
		if (payTableIdx >= GM._stageUi.payTableSprite.Length)
		{
			payTableIdx = 0;
		}
		GM._stageUi.payTableImage.GetComponent<Image>().sprite = GM._stageUi.payTableSprite[payTableIdx];
	}
	/* Mission 버튼 */
	public void Btn_OpenMission()
	{
		Mission.mission.Btn_OpenMission();
	}

	/* 이펙트 스킵버튼 눌러서 close할 때 */
	void SkipBigWinEffect()
	{
		StopCoroutine(pd.CheckIfAlive());
		SkipEffectCommons();
		pd.Close();
	}
	void SkipMegaWinEffect()
	{
		StopCoroutine(pd.CheckIfAlive());
		SkipEffectCommons();
		pd.Close();
	}
	void SkipEpicWinEffect()
	{
		StopCoroutine(pd.CheckIfAlive());
		SkipEffectCommons();
		pd.Close();
	}
	/// <summary>
	/// Sets every cached animation back to normal speed, ends the effect state and then shows likes
	/// held back during the effect.
	/// </summary>
	void SkipEffectCommons()
	{
		if (bigAni != null)				bigAni["Big"].speed = 1;
		if (megaBigAni != null)			megaBigAni["MegaBig"].speed = 1;
		if (megaAni != null)			megaAni["Mega"].speed = 1;
		if (epicAni != null)			epicAni["Epic"].speed = 1;

		isEffectPlay = false;
		isSkip = false;
		LikeEffectShow();
	}
	/// <summary>
	/// Shows the like badges deferred while an effect played and queues any bot like bonus as coin,
	/// clearing both so they are delivered once.
	/// </summary>
	public void LikeEffectShow()
	{
		for (int i = 0; i < playersLikeEffect.Length; i++)
		{
			if (playersLikeEffect[i])
			{
				if (!GM._stageUi.playersLike[i].activeSelf)
					GM._stageUi.playersLike[i].SetActive(true);
				playersLikeEffect[i] = false;
			}
		}
		if (botLikeBonus > 0)
		{
			GM.stage.addCoinList.Add(botLikeBonus);
			botLikeBonus = 0;
		}
	}
	/// <summary>
	/// Hides every seat's like badge; LikeRoutine schedules this 1.2 s after showing one.
	/// </summary>
	void LikeEffectReset()
	{
		for (int i = 0; i < 4; i++)
		{
			if (GM._stageUi.playersLike[i].activeSelf)
			{
				GM._stageUi.playersLike[i].SetActive(false);
			}
		}
	}
}
