/*
 * Holds the game's shared state in static fields and drives the step-by-step animations that other
 * scripts start through its static methods. At startup it loads or creates the user and bot save
 * files, makes sure a mission set exists, and opens the lobby scene. Coin, win and experience
 * counters are set up by IncreaseRolling, DecreaseRolling and ExpRolling, or by callers writing
 * the sw and nw fields. FixedUpdate then moves each shown value one step per call toward its
 * target. FixedUpdate also writes the user's last play time to disk each time its one-second
 * counter runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System;
using System.IO;

public class GM : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to wake; later instances leave it in place.
    /// </summary>
    public static GM gm;
    public static Slot slot;
    public static Stage stage;
    public static StageUI _stageUi;
    public static LobbyUI _lobbyUi;
    public static Lobby lobby;

    public static bool isPlaySound = true;
    public static bool isIncrease = false;
    public static bool isDecrease = false;
    public static bool isSpecialWins = false;
    public static bool isNormalWins = false;
    public static bool isNormalWinsHide = false;
    public static bool isExpRoll = false;
    public static bool isLastPlayDate = false;
    public static ulong swCoin = 0;
    public static ulong swiCoin = 0;
    public static ulong sweCoin = 0;
    public static ulong nwCoin = 0;
    public static ulong nwiCoin = 0;
    public static ulong nweCoin = 0;
    /// <summary>
    /// Holds the step per FixedUpdate call for both the increase and the decrease coin roll, so
    /// only one coin roll can run at a time.
    /// </summary>
    static ulong incCoinVal = 0;
    /// <summary>
    /// Holds the value shown during a coin roll. It starts at the old balance, while User.coin
    /// already holds the new one.
    /// </summary>
    public static ulong beforeCoinVal = 0;
    public static float normalWinEffectHideTime = 2f;
    /// <summary>
    /// Counts down by 0.02 per FixedUpdate call, so a value of 1 lasts 50 calls between saves.
    /// </summary>
    public static float lastPlayDateTick = 1f;
    public static TMP_Text swCoinText = null;
    public static TMP_Text nwCoinText = null;
    static TMP_Text rollingText;
    static Image rImg;
    public static int stageMultiply = 1;
    /// <summary>
    /// Hold the per-call fill increment and the target fill for the experience gauge roll.
    /// </summary>
    static float _iVal = 0f;
    static float _eVal = 0f;

    [Header("Global GameObjects")]
    public GameObject loading;
    public GameObject userInfo;
    public GameObject networkError;

    [Space(10f)]
    [Header("User Profile Images")]
    public Sprite userProfileImgs;

    [Space(10f)]
    [Header("Guest Profile Images")]
    public Sprite[] botProfileImgs;

    [Space(10f)]
    [Header("Special Offer")]
    public TMP_Text spCoinText;
    public Text spVipText;
    public Text spPriceText;

    [Space(10f)]
    [Header("Button Click Sound")]
    public AudioClip[] audioClips = new AudioClip[1];

    public static List<string> rewardStages = new List<string>()
    {
        "Triple7",
        "Thor"
    };

    public static List<string> monopolyStages = new List<string>()
    {
        "Monkey",
        "Blazing7"
    };

    public static List<string> jackpotStages = new List<string>()
    {
        "TrebleDia",
        "QuickBeat"
    };

    void Awake()
    {
        // A destroyed instance tests as false under Unity's object comparison, so once the held
        // instance is destroyed, a new one takes its place.
        if (!gm)
        {
            gm = this;
            DontDestroyOnLoad(this);
        }

        if (Application.platform == RuntimePlatform.Android) Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        // Saved data is loaded when present, else created.
        if (File.Exists(Application.persistentDataPath + "/user.bin")) User.LoadData();
        else User.SaveData();
        if (File.Exists(Application.persistentDataPath + "/bot.bin")) Bot.LoadData();
        else NewBots();
        // Missions are drawn only when the loaded or newly created user has none.
        if (User.missionQuest.Count == 0) Mission.mission.GetNewMission();

        // Starts the periodic last-play-date save in FixedUpdate.
        isLastPlayDate = true;
        SceneManager.LoadScene((int)SceneID.LOBBY);
    }

    // The bots' first stats: BotSystem's botLv100 and botLv30 bots at 100 and 30 and over, the others under 30.
    void NewBots()
    {
        System.Random rand = new System.Random();
        for (int i = 0; i < Bot.name.Length; i++)
        {
            // Next's upper bound is exclusive, so levels fall in 100 to 199, 30 to 99 and 1 to 29.
            if (Array.IndexOf(BotSystem.botLv100, i) != -1) Bot.level[i] = rand.Next(100, 200);
            else if (Array.IndexOf(BotSystem.botLv30, i) != -1) Bot.level[i] = rand.Next(30, 100);
            else Bot.level[i] = rand.Next(1, 30);
            // Coins scale with level: level 40 with a draw of 60 gives 40 * 60 * 10000 =
            // 24,000,000.
            Bot.coin[i] = (ulong)(Bot.level[i] * rand.Next(50, 100)) * 10000;
            Bot.expNext[i] = User.GetExp(Bot.level[i]);
            Bot.vipLevel[i] = 1;
            Bot.vipNextPoint[i] = 1000;
            // Stores an index into botProfileImgs for the bot's picture.
            Bot.guestProfile[i] = rand.Next(0, botProfileImgs.Length);
        }
        Bot.SaveData();
    }

    void FixedUpdate()
    {
        #region ROLLING
        if (isIncrease)
        {
            // Steps the shown balance up. The final text comes from User.coin, so a step that
            // overshoots never shows more than the real balance.
            beforeCoinVal += incCoinVal;
            if (beforeCoinVal >= User.coin)
            {
                isIncrease = false;
                rollingText.text = Currency.ConvertToString(User.coin);
            }
            else
            {
                rollingText.text = Currency.ConvertToString(beforeCoinVal);
            }
        }
        if (isDecrease)
        {
            // Math.Min keeps the unsigned value from wrapping below zero when the step is larger
            // than what is left.
            beforeCoinVal -= Math.Min(incCoinVal, beforeCoinVal);
            if (beforeCoinVal <= User.coin)
            {
                isDecrease = false;
                rollingText.text = Currency.ConvertToString(User.coin);
            }
            else
            {
                rollingText.text = Currency.ConvertToString(beforeCoinVal);
            }
        }
        if (isSpecialWins) SpecialWinsRolling();
        // Normal wins roll inline here rather than through NormalWinsRolling, and hand over to the
        // hide timer when they finish.
        if (isNormalWins)
        {
            nwCoin += nwiCoin;
            if (nwCoin >= nweCoin)
            {
                isNormalWins = false;
                isNormalWinsHide = true;
                nwCoinText.text = Currency.ConvertToString(nweCoin);
            }
            else
            {
                nwCoinText.text = Currency.ConvertToString(nwCoin);
            }
        }
        if (isNormalWinsHide)
        {
            // At 0.02 per call, the 2-second hide time lasts 100 calls after the counter finished.
            normalWinEffectHideTime -= 0.02f;
            if (normalWinEffectHideTime <= 0)
            {
                isNormalWinsHide = false;
                normalWinEffectHideTime = 2f;
                if (_stageUi.normalWin.activeSelf) _stageUi.normalWin.SetActive(false);
            }
        }
        if (isExpRoll)
        {
            // Example: rolling from 0.2 toward 0.7 with a step of 0.01 reaches the target after 50
            // calls, and the fill is then clamped to the target exactly.
            rImg.fillAmount += _iVal;
            if (rImg.fillAmount >= _eVal)
            {
                rImg.fillAmount = _eVal;
                isExpRoll = false;
            }
        }
        #endregion

        #region UPDATE LASTPLAYDATE
        if (isLastPlayDate)
        {
            if (lastPlayDateTick > 0)
            {
                lastPlayDateTick -= 0.02f;
            }
            else
            {
                // Runs each time the counter reaches zero, about every 50 calls, and writes the
                // whole user save each time.
                User.lastPlayDate = DateTime.Now;
                User.SaveData();
                lastPlayDateTick = 1f;
            }
        }
        #endregion
    }

    public static void IncreaseRolling(TMP_Text coinText, ulong coinVal, float time = 50f)
    {
        if (!isIncrease)
        {
            // The step is the amount divided by the number of calls: 1000 coins over 50 calls
            // gives 20 per call. A remainder rounds the step up, so the roll ends within about
            // time calls.
            incCoinVal = (ulong)Math.Ceiling(coinVal / time);
            beforeCoinVal = User.coin;
            // The balance changes and is saved at once; only the display lags behind.
            User.coin += coinVal;
            rollingText = coinText;
            isIncrease = true;
            User.SaveData();
        }
        else
        {
            // A roll already running is cut short and its text set to the current balance. The
            // call then repeats and takes the first branch, starting from that balance.
            isIncrease = false;
            isDecrease = false;
            coinText.text = Currency.ConvertToString(User.coin);
            IncreaseRolling(coinText, coinVal, time);
        }
    }

    public static void DecreaseRolling(TMP_Text coinText, ulong coinVal, float time = 50f)
    {
        // Without enough coins, nothing is taken and nothing rolls.
        if (User.coin < coinVal) return;
        if (!isDecrease)
        {
            incCoinVal = (ulong)Math.Ceiling(coinVal / time);
            beforeCoinVal = User.coin;
            User.coin -= coinVal;
            rollingText = coinText;
            isDecrease = true;
            User.SaveData();
        }
        else
        {
            isIncrease = false;
            isDecrease = false;
            coinText.text = Currency.ConvertToString(User.coin);
            // Restarts the same way as IncreaseRolling; the balance check runs again on the
            // repeat.
            DecreaseRolling(coinText, coinVal, time);
        }
    }

    public static void StopExpRolling()
    {
        isExpRoll = false;
    }

    /// <summary>
    /// Advances the special-win counter by one step and clamps it to its end value; a missing text
    /// field stops the roll.
    /// </summary>
    public static void SpecialWinsRolling()
    {
        swCoin += swiCoin;
        if (swCoin >= sweCoin)
        {
            swCoin = sweCoin;
            isSpecialWins = false;
        }
        if (swCoinText == null) isSpecialWins = false;
        else swCoinText.text = Currency.ConvertToString(swCoin);
    }

    public static void NormalWinsRolling()
    {
        nwCoin += nwiCoin;
        if (nwCoin >= nweCoin)
        {
            nwCoin = nweCoin;
            isNormalWins = false;
            // Invoke looks up the method on the slot component by name and calls it 1.5 seconds
            // later, so that name must stay a method on the slot.
            slot.Invoke("NormalWinCoinRollingStop", 1.5f);
        }
        if (nwCoinText == null) isNormalWins = false;
        else nwCoinText.text = Currency.ConvertToString(nwCoin);
    }

    public static void ExpRolling(Image img, float gauge, float time = 50f)
    {
        // A roll in progress is finished at once on its own image before the new image takes over.
        if (isExpRoll)
        {
            isExpRoll = false;
            rImg.fillAmount = _eVal;
        }
        // A full gauge restarts from empty, so the roll fills from zero toward the new value.
        if (img.fillAmount >= 1f)
        {
            img.fillAmount = 0f;
        }
        // Example: fill 0.2, gauge 0.7 and time 50 give 0.01 per call. A gauge below the current
        // fill gives a negative step, so the first call meets the target check and snaps to the
        // target.
        _iVal = (gauge - img.fillAmount) / time;
        _eVal = gauge;
        rImg = img;
        isExpRoll = true;
    }

    /// <summary>
    /// Days 1 to 5 pay 50,000 times the day; any other day returns 0.
    /// </summary>
    public static int GetDaily(int day)
    {
        int dayCoin = 0;
        switch (day)
        {
            case 1:
                dayCoin = 50000;
                break;
            case 2:
                dayCoin = 100000;
                break;
            case 3:
                dayCoin = 150000;
                break;
            case 4:
                dayCoin = 200000;
                break;
            case 5:
                dayCoin = 250000;
                break;
        }
        return dayCoin;
    }

    /// <summary>
    /// Raises the VIP level by at most one per call and sets the next threshold. Example: 25,000
    /// points at level 1 reach level 2 on this call and level 3 only on a second call. Level 5
    /// matches no branch and returns false.
    /// </summary>
    public static bool CheckVipLevelUp(int lv)
    {
        bool checkVip = false;
        if (User.vipPoint >= 1000 && User.vipLevel == 1)
        {
            User.vipLevel += 1;
            User.vipNextPoint = 20000;
            checkVip = true;
        }
        else if (User.vipPoint >= 20000 && User.vipLevel == 2)
        {
            User.vipLevel += 1;
            User.vipNextPoint = 100000;
            checkVip = true;
        }
        else if (User.vipPoint >= 100000 && User.vipLevel == 3)
        {
            User.vipLevel += 1;
            User.vipNextPoint = 500000;
            checkVip = true;
        }
        else if (User.vipPoint >= 500000 && User.vipLevel == 4)
        {
            User.vipLevel += 1;
            User.vipNextPoint = 1000000;
            checkVip = true;
        }
        return checkVip;
    }

    public void Btn_PlaySound(int idx)
    {
        // An index past the clip array plays nothing. A playing clip is stopped, so each press
        // restarts the sound.
        if (isPlaySound && idx < audioClips.Length)
        {
            if (GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = audioClips[idx];
            GetComponent<AudioSource>().Play();
        }
    }

    public void Btn_NetworkErrorRetry()
    {
        // Destroys the persistent object found by that name and reloads the start scene, so
        // startup runs again.
        GameObject globalManager = GameObject.Find("GlobalManager");
        Destroy(globalManager);
        SceneManager.LoadScene((int)SceneID.START);
    }

    public void Btn_NetworkErrorExit()
    {
        Application.Quit();
    }
}
