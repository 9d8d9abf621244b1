/*
 * Runs a set of four missions drawn from eight kinds. The set is kept in the User collections:
 * missionQuest for targets, missionPlay for progress, missionReward for coin rewards and
 * missionComplete for finished names. Static hooks such as Spin or WinCoin add progress; when a
 * target is reached, they mark the mission finished and queue its name in showRewardNoti.
 * FixedUpdate shows one queued notice per second, waiting while another notice or a big slot win
 * is on screen, and each shown mission adds its reward to the lobby's or stage's coin list. After
 * four completions an "all" notice follows, and collecting it through the panel buttons pays a
 * 50,000 bonus and draws a new set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mission : MonoBehaviour
{
    public static Mission mission;

    public GameObject notiLevelUpPanel;
    public GameObject notiMissionPanel;
    public GameObject rewardPanel;
    public Text notiMissionDescText;
    public Text notiMissionBnsText;
    public Text notiLevelText;
    public Text notiLevelBnsText;
    public Text notiLevelVipText;
    public GameObject missionPanel;
    public GameObject[] completePanel;
    public Text[] todoText;
    public Text[] progressText;
    public Text[] rewardText;
    public Text allCompleteCountText;
    public Button collectRefreshBtn;
    /// <summary>
    /// Counts down 0.02 per call, so queued notices are at least 50 calls apart.
    /// </summary>
    float showRewardTick = 1f;
    /// <summary>
    /// The order matches the case numbers in GetMissionCount, so index 3 is winCoin in both.
    /// </summary>
    private string[] missionName;
    /// <summary>
    /// Each target array shares its index with reward, so one tier picks both: tier 2 of spin asks
    /// for 100 spins and pays 30,000.
    /// </summary>
    private int[] reward;
    private int[] spin;
    private int[] freeSpin;
    private int[] like;
    private int[] winCoin;
    private int[] bigWin;
    private int[] winCount;
    private int[] singleWin;
    private int[] freeVideo;
    /// <summary>
    /// Hold the texts for the mission panel rows and for the completion notice, keyed by the names
    /// in missionName.
    /// </summary>
    static Dictionary<string, string> defaultDesc = null;
    static Dictionary<string, string> completeDesc = null;

    static string allCompleteDescryption = "All mission completed.\nCheck your mission panel.";

    [HideInInspector]
    public bool isLevelUpNotiBusy = false;
    [HideInInspector]
    public bool isMissionNotiBusy = false;

    /// <summary>
    /// Holds the mission names, plus "all", waiting to be shown, handled first in, first out.
    /// </summary>
    [HideInInspector]
    public static List<string> showRewardNoti = new List<string>();

    void Awake()
    {
        if (!mission)
        {
            mission = this;
            DontDestroyOnLoad(this);
        }

        missionName = new string[] { "spin", "freeSpin", "like", "winCoin", "bigWin", "winCount", "singleWin", "freeVideo" };

        reward = new int[] { 10000, 20000, 30000, 40000, 50000 };
        spin = new int[] { 25, 50, 100, 150, 250 };
        freeSpin = new int[] { 1, 2, 3, 4, 5 };
        like = new int[] { 5, 10, 15, 20, 25 };
        winCoin = new int[] { 1000000, 2000000, 4000000, 6000000, 10000000 };
        bigWin = new int[] { 1, 2, 3, 4, 5 };
        winCount = new int[] { 10, 20, 30, 40, 50 };
        singleWin = new int[] { 100000, 200000, 300000, 400000, 500000 };
        freeVideo = new int[] { 1, 2, 3, 4, 5 };

        defaultDesc = new Dictionary<string, string>()
        {
            { "spin", "Hit Spins." },
            { "freeSpin", "Hit Free Spin." },
            { "like", "Click Like other player." },
            { "winCoin", "Spin to Win Coins." },
            { "bigWin", "Hit Big Win." },
            { "winCount", "Spin to Win Counts." },
            { "singleWin", "Single Win Coins Amount." },
            { "freeVideo", "Get Free coins via Video." },
        };

        completeDesc = new Dictionary<string, string>()
        {
            { "spin", "Hit Spins mission completed." },
            { "freeSpin", "Hit Free Spin mission completed." },
            { "like", "Click Like other player mission completed." },
            { "winCoin", "Spin to Win Coins mission completed." },
            { "bigWin", "Hit Big Win mission completed." },
            { "winCount", "Spin to Win Counts mission completed." },
            { "singleWin", "Single Win Coins Amount mission completed" },
            { "freeVideo", "Get Free coins via Video mission completed" },
        };
    }

    void Start()
    {

    }

    void FixedUpdate()
    {
        if (showRewardNoti.Count > 0)
        {
            showRewardTick -= 0.02f;
            if (showRewardTick <= 0f)
            {
                // Whenever a notice or a big, mega, epic or five-of-a-kind win is active, the head
                // stays queued and the one-second wait restarts.
                if (mission.isLevelUpNotiBusy || mission.isMissionNotiBusy || (GM.slot != null && (GM.slot.isBigWin || GM.slot.isMegaWin || GM.slot.isEpicWin || GM.slot.isFiveofakind)))
                {
                    showRewardTick = 1f;
                    return;
                }
                if (showRewardNoti[0] == "all")
                    RewardAllComplete();
                else
                    Reward(showRewardNoti[0]);
                // An entry is removed only after it is shown, so a notice added during Reward goes
                // behind the remaining ones.
                showRewardNoti.RemoveAt(0);
                showRewardTick = 1f;
            }
        }
    }

    public static void Spin()
    {
        // Missions outside the current set or already finished are ignored, so each completion is
        // recorded and queued once.
        if (!User.missionPlay.ContainsKey("spin") || User.missionComplete.Contains("spin")) return;
        User.missionPlay["spin"]++;
        if (User.missionPlay["spin"] >= User.missionQuest["spin"])
        {
            User.missionComplete.Add("spin");
            showRewardNoti.Add("spin");
        }
    }

    public static void FreeSpin()
    {
        if (!User.missionPlay.ContainsKey("freeSpin") || User.missionComplete.Contains("freeSpin")) return;
        User.missionPlay["freeSpin"]++;
        if (User.missionPlay["freeSpin"] >= User.missionQuest["freeSpin"])
        {
            User.missionComplete.Add("freeSpin");
            showRewardNoti.Add("freeSpin");
        }
    }

    public static void Like()
    {
        if (!User.missionPlay.ContainsKey("like") || User.missionComplete.Contains("like")) return;
        User.missionPlay["like"]++;
        if (User.missionPlay["like"] >= User.missionQuest["like"])
        {
            User.missionComplete.Add("like");
            showRewardNoti.Add("like");
        }
    }

    public static void WinCoin(int coin)
    {
        if (!User.missionPlay.ContainsKey("winCoin") || User.missionComplete.Contains("winCoin")) return;
        // Progress here is a coin amount, not a count: wins of 400,000 and 700,000 finish a
        // 1,000,000 target on the second call.
        User.missionPlay["winCoin"] += coin;
        if (User.missionPlay["winCoin"] >= User.missionQuest["winCoin"])
        {
            User.missionComplete.Add("winCoin");
            showRewardNoti.Add("winCoin");
        }
    }

    public static void BigWin()
    {
        if (!User.missionPlay.ContainsKey("bigWin") || User.missionComplete.Contains("bigWin")) return;
        User.missionPlay["bigWin"]++;
        if (User.missionPlay["bigWin"] >= User.missionQuest["bigWin"])
        {
            User.missionComplete.Add("bigWin");
            showRewardNoti.Add("bigWin");
        }
    }

    public static void WinCount()
    {
        if (!User.missionPlay.ContainsKey("winCount") || User.missionComplete.Contains("winCount")) return;
        User.missionPlay["winCount"]++;
        if (User.missionPlay["winCount"] >= User.missionQuest["winCount"])
        {
            User.missionComplete.Add("winCount");
            showRewardNoti.Add("winCount");
        }
    }

    public static void SingleWin(int coin)
    {
        if (!User.missionPlay.ContainsKey("singleWin") || User.missionComplete.Contains("singleWin")) return;
        // Sums coin amounts across calls, the same way as WinCoin.
        User.missionPlay["singleWin"] += coin;
        if (User.missionPlay["singleWin"] >= User.missionQuest["singleWin"])
        {
            User.missionComplete.Add("singleWin");
            showRewardNoti.Add("singleWin");
        }
    }

    public static void FreeVideo()
    {
        if (!User.missionPlay.ContainsKey("freeVideo") || User.missionComplete.Contains("freeVideo")) return;
        User.missionPlay["freeVideo"]++;
        if (User.missionPlay["freeVideo"] >= User.missionQuest["freeVideo"])
        {
            User.missionComplete.Add("freeVideo");
            showRewardNoti.Add("freeVideo");
        }
    }

    static void Reward(string missionName)
    {
        mission.isMissionNotiBusy = true;
        // The reward goes to the lobby's coin list when a lobby is set, and otherwise to the
        // stage's.
        if(GM.lobby != null)
        {
            GM.lobby.addCoinList.Add((ulong)User.missionReward[missionName]);
        }else if(GM.stage != null)
        {
            GM.stage.addCoinList.Add((ulong)User.missionReward[missionName]);
        }
        mission.notiMissionDescText.text = completeDesc[missionName];
        mission.notiMissionBnsText.text = Currency.ConvertToString(User.missionReward[missionName]);
        if (!mission.notiMissionPanel.activeSelf)
            mission.notiMissionPanel.SetActive(true);
        // Every mission name is added to the completed list before its notice is queued, so a
        // count of four means the set is done, and the bonus notice is queued next.
        if (User.missionComplete.Count == 4) showRewardNoti.Add("all");
    }

    static void RewardAllComplete()
    {
        mission.notiMissionDescText.text = allCompleteDescryption;
        // Only shows the bonus; the 50,000 coins are added in Btn_RewardOkay.
        mission.notiMissionBnsText.text = Currency.ConvertToString(50000);
        mission.isMissionNotiBusy = true;
        if (!mission.notiMissionPanel.activeSelf)
            mission.notiMissionPanel.SetActive(true);
        if (GM.stage != null) GM.stage.isMissionBtnBlink = true;
    }

    public void GetNewMission()
    {
        System.Random rand = new System.Random();
        // Draws until four distinct kinds are stored. A repeated kind undoes the loop step with
        // i-- and draws again, each time with a fresh tier.
        for (int i = 0; i < 4; i++)
        {
            bool checkOverlap = false;
            int questRand = rand.Next(0, 8);
            int rewardRand = rand.Next(0, 5);
            // The first draw into an empty set needs no repeat check.
            if (User.missionQuest.Count == 0)
            {
                User.missionQuest.Add(missionName[questRand], GetMissionCount(questRand, rewardRand));
                User.missionPlay.Add(missionName[questRand], 0);
                User.missionReward.Add(missionName[questRand], reward[rewardRand]);
            }
            else
            {
                // The check inside does not depend on j, so any pass through this loop tests the
                // drawn name once against the whole set.
                for (int j = 0; j < i; j++)
                {
                    if (User.missionQuest.ContainsKey(missionName[questRand]))
                    {
                        i--;
                        checkOverlap = true;
                        break;
                    }
                }
                if (!checkOverlap)
                {
                    User.missionQuest.Add(missionName[questRand], GetMissionCount(questRand, rewardRand));
                    User.missionPlay.Add(missionName[questRand], 0);
                    User.missionReward.Add(missionName[questRand], reward[rewardRand]);
                }
            }

        }
        // Saves the new set right away.
        User.SaveData();
    }

    int GetMissionCount(int questRand, int rewardRand)
    {
        // A questRand outside 0 to 7 returns a target of 0.
        int missionCount = 0;
        switch (questRand)
        {
            case 0:
                missionCount = spin[rewardRand];
                break;
            case 1:
                missionCount = freeSpin[rewardRand];
                break;
            case 2:
                missionCount = like[rewardRand];
                break;
            case 3:
                missionCount = winCoin[rewardRand];
                break;
            case 4:
                missionCount = bigWin[rewardRand];
                break;
            case 5:
                missionCount = winCount[rewardRand];
                break;
            case 6:
                missionCount = singleWin[rewardRand];
                break;
            case 7:
                missionCount = freeVideo[rewardRand];
                break;
        }
        return missionCount;
    }

    public void Btn_OpenMission()
    {
        int i = 0;
        if (!mission.missionPanel.activeSelf)
            mission.missionPanel.SetActive(true);
        // Opening the missions closes the option panel and flips its trigger flag with it.
        if (Option.option.optionPanel.activeSelf)
        {
            Option.option.optionPanel.SetActive(false);
            Option.option.trigger = !Option.option.trigger;
        }
        // Rows follow the dictionary's enumeration order, so the row arrays need at least four
        // entries for the four missions.
        foreach (string key in User.missionQuest.Keys)
        {
            mission.todoText[i].text = defaultDesc[key];
            // Targets from 100,000 and progress from 10,000 use the short format; smaller values
            // show in full.
            string totalCount = (User.missionQuest[key] >= 100000) ? Currency.ConvertToShort(User.missionQuest[key]) : User.missionQuest[key].ToString();
            string progressCount = (User.missionPlay[key] >= 10000) ? Currency.ConvertToShort(User.missionPlay[key]) : User.missionPlay[key].ToString();
            mission.progressText[i].text = progressCount + "/" + totalCount;
            if (User.missionPlay[key] >= User.missionQuest[key] && !mission.completePanel[i].activeSelf)
            {
                mission.completePanel[i].SetActive(true);
            }
            mission.rewardText[i].text = Currency.ConvertToString(User.missionReward[key]);
            i++;
        }

        int clearCount = User.missionComplete.Count;
        mission.allCompleteCountText.text = clearCount + "/4";

        // The collect button turns on only once all four missions are finished.
        if (clearCount == 4)
        {
            mission.collectRefreshBtn.interactable = true;
        }
    }

    public void Btn_CloseMission()
    {
        if (mission.missionPanel.activeSelf)
            mission.missionPanel.SetActive(false);
    }

    /// <summary>
    /// Hides the finished marks and turns collect off; the bonus itself is paid from the reward
    /// panel's okay handler.
    /// </summary>
    public void Btn_MissionCollect()
    {
        Btn_CloseMission();
        if (!rewardPanel.activeSelf) rewardPanel.SetActive(true);
        for (int i = 0; i < completePanel.Length; i++)
        {
            if (mission.completePanel[i].activeSelf) mission.completePanel[i].SetActive(false);
        }
        mission.collectRefreshBtn.interactable = false;
    }

    public void Btn_RewardOkay()
    {
        if (GM.stage != null)
        {
            GM.stage.isMissionBtnBlink = false;
            GM.stage.missionBtnObj.GetComponent<Image>().sprite = GM.stage.missionBtnNormal;
        }
        if (rewardPanel.activeSelf) rewardPanel.SetActive(false);
        if (GM.lobby != null)
        {
            GM.lobby.addCoinList.Add(50000);
        }
        else if (GM.stage != null)
        {
            GM.stage.addCoinList.Add(50000);
        }
        // All four collections are emptied together, so GetNewMission starts from an empty set and
        // its Add calls find no existing keys.
        User.missionPlay.Clear();
        User.missionQuest.Clear();
        User.missionReward.Clear();
        User.missionComplete.Clear();
        mission.collectRefreshBtn.interactable = false;
        GetNewMission();
        // Reopens the panel so it shows the new set at 0/4.
        Btn_OpenMission();
    }
}
