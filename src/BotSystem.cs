/*
 * Simulates up to four computer-controlled players sharing a slot stage, each sitting in a seat
 * 0–3 whose picture, name and reward texts it keeps current. Start decides how many bots are
 * already present. FixedUpdate then counts down, in seconds, each seat's spin timer, a one-second
 * play-time tick and a timer that seats new bots. A spin that falls due runs BotSpin, then
 * Betting, WinOrNot, WinAmount and AmountCalc, which move coins, experience and statistics in
 * Bot's per-bot arrays and save them; in non-jackpot stages it also feeds the shared reward total
 * and ranking. Bots leave through DeleteBot when their spins, seconds or sets run out, or when
 * they run short of coins while the stage waits; SetTypeCheck and BotLikeToUserSpecialWins are
 * public entry points not called within this class.
 */
using UnityEngine;

public class BotSystem : MonoBehaviour
{
    /// <summary>
    /// Bot index seated in each of the four seats, used as the index into Bot's per-bot arrays; -1
    /// marks an empty seat, and CreateNewBot treats any value already present as taken.
    /// </summary>
    [HideInInspector] public int[] botIdx;
    /// <summary>
    /// Per-seat running reward shown in non-jackpot stages: seeded by Start and raised by a tenth
    /// of each win in WinAmount.
    /// </summary>
    [HideInInspector] public ulong[] botAccum;

    /// <summary>
    /// Leave rule for each seat: "count" (spins), "time" (seconds) or "set" (sets counted by
    /// SetTypeCheck); empty until a bot is created there.
    /// </summary>
    private string[] playType;
    /// <summary>
    /// Amount left under the seat's playType, in spins, seconds or sets.
    /// </summary>
    private float[] playCount;
    /// <summary>
    /// Seconds until the seat's next spin; set to 2.0–2.4 when a bot is seated and after each spin.
    /// </summary>
    private double[] spinTime;
    /// <summary>
    /// Total bet of the seat's last spin (lines × betLineValue), the base for the winType
    /// thresholds.
    /// </summary>
    private int[] betAmount;
    /// <summary>
    /// Per-line bet of the seat's last spin, the factor AmountCalc applies to paytable entries.
    /// </summary>
    private int[] betLineValue;
    /// <summary>
    /// Tier of the latest bot win, shared by all seats: 0 after a loss, 1–4 after a win; BotSpin
    /// reads it right after WinAmount sets it.
    /// </summary>
    int winType;

    /// <summary>
    /// Bot indices that random picks reject; on ×10 stages they are the fallback pool when random
    /// picks keep landing below level 30.
    /// </summary>
    public static readonly int[] botLv30 = new int[] { 14, 15, 16, 22, 23, 24 };
    /// <summary>
    /// Same role as botLv30 for ×100 stages and level 100.
    /// </summary>
    public static readonly int[] botLv100 = new int[] { 8, 9, 10, 31, 32, 33 };

    /// <summary>
    /// Seconds until an empty seat is filled; at zero or below the timer is stopped, and only the
    /// places that check nextCreateBot &lt;= 0 restart it.
    /// </summary>
    private float nextCreateBot;
    /// <summary>
    /// Redraws left before CreateNewBot falls back to a level list; the count carries across calls
    /// and resets to 5 only when the fallback is used.
    /// </summary>
    private int botSearchCount = 5;
    /// <summary>
    /// Seconds left until the next play-time tick.
    /// </summary>
    private float botPlayTimeTick = 1f;

    System.Random rand = new System.Random();

    /// <summary>
    /// Builds four empty seats before Start runs, because Start and CreateNewBot index these arrays
    /// directly.
    /// </summary>
    void Awake()
    {
        botIdx = new int[4] { -1, -1, -1, -1 };
        botAccum = new ulong[4];

        playType = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
        playCount = new float[4];
        spinTime = new double[4];
        betAmount = new int[4];
        betLineValue = new int[4];
    }

    void Start()
    {
        // 스테이지에 접속했을 때 Bot의 진입 여부 체크.
        if (rand.Next(1, 100) <= 40)
        {
            // Bots already present when the stage opens, entered when the 1–99 roll above is 40 or
            // less: rand.Next(1, 3) gives 1 or 2 bots, filling seats from 0. GM.stage.playTime is
            // set to 380–399 on each pass, so the last pass decides it.
            int botCount = rand.Next(1, 3);
            for (int i = 0; i < botCount; i++)
            {
                // Bot 생성.
                CreateNewBot(i);

                // 스테이지 ReWard Btn 셋팅.
                GM.stage.playTime = rand.Next(380, 400);
                // Seeds the seat's reward by stage multiplier: ×1 gives 70,000–119,000 in steps of
                // 1000, ×10 gives 120,000–219,000 and ×100 gives 330,000–519,000; any other
                // multiplier leaves it at zero. The seed is also added to the stage total.
                if (GM.stageMultiply == 1)
                {
                    botAccum[i] = (ulong)(rand.Next(70, 120) * 1000);
                    GM.stage.totalAccum += botAccum[i];
                }
                else if (GM.stageMultiply == 10)
                {
                    botAccum[i] = (ulong)(rand.Next(120, 220) * 1000);
                    GM.stage.totalAccum += botAccum[i];
                }
                else if (GM.stageMultiply == 100)
                {
                    botAccum[i] = (ulong)(rand.Next(330, 520) * 1000);
                    GM.stage.totalAccum += botAccum[i];
                }

                // Non-jackpot stages show the accumulated reward per seat; jackpot stages show the
                // bot's current coins instead.
                if (!GM.jackpotStages.Contains(GM.slot.name))
                {
                    GM._stageUi.playersReward[i].text = Currency.ConvertToShort(botAccum[i]);
                }
                else
                {
                    GM._stageUi.playersReward[i].text = Currency.ConvertToShort(Bot.coin[botIdx[i]]);
                }
            }

            // Total reward and ranking are used only in non-jackpot stages.
            if (!GM.jackpotStages.Contains(GM.slot.name))
            {
                GM._stageUi.totalReward.text = Currency.ConvertToShort(GM.stage.totalAccum);
                GM.stage.RewardRank();
            }

            // With bots present the stage starts in play state, and the next bot arrives 30–69
            // seconds later.
            GM.stage.isPlay = true;
            nextCreateBot = rand.Next(30, 70);
        }
        else
        {
            // 유저 혼자만 플레이 중인 게임.
            CreateNewBot(0);
            // One bot still takes seat 0. A non-jackpot stage then waits (isWait), while a jackpot
            // stage plays at once and shows the bot's coins.
            nextCreateBot = rand.Next(30, 70);
            if (!GM.jackpotStages.Contains(GM.slot.name))
            {
                GM.stage.isWait = true;
            }
            else
            {
                GM._stageUi.playersReward[0].text = Currency.ConvertToShort(Bot.coin[botIdx[0]]);
                GM.stage.isPlay = true;
            }
        }
    }

    /// <summary>
    /// Runs every fixed step. Each counter drops by 0.02, which equals Unity's default fixed
    /// timestep, so the counters here are in seconds under that setting.
    /// </summary>
    void FixedUpdate()
    {
        botPlayTimeTick -= 0.02f;
        // Once per second, adds one second of play time to each seated bot and saves Bot data.
        if (botPlayTimeTick <= 0)
        {
            for (int i = 0; i < 4; i++)
            {
                if (botIdx[i] > -1)
                {
                    Bot.playTime[botIdx[i]]++;
                }
            }
            Bot.SaveData();
            botPlayTimeTick = 1f;
        }
        
        // Spin timers run down only while the stage waits or plays. Once a timer is below zero the
        // seat spins, and BotSpin normally resets the timer.
        for (int i = 0; i < 4; i++)
        {
            if (botIdx[i] > -1)
            {
                if (spinTime[i] >= 0)
                {
                    if (GM.stage.isWait || GM.stage.isPlay)
                    {
                        spinTime[i] -= 0.02f;
                    }
                }
                else
                {
                    BotSpin(i);
                }
            }
        }

        // When the timer expires it fills the lowest empty seat. It restarts for 30–69 s unless
        // the seat just filled was seat 3; then it stays stopped until a departing bot restarts
        // it. With every seat taken it simply restarts.
        if (nextCreateBot > 0f)
        {
            nextCreateBot -= 0.02f;
            if (nextCreateBot <= 0f)
            {
                bool createOff = true;
                for (int i = 0; i < 4; i++)
                {
                    if (botIdx[i] == -1)
                    {
                        CreateNewBot(i);
                        if (i == 3)
                        {
                            createOff = false;
                        }
                        break;
                    }
                }
                if (createOff)
                {
                    nextCreateBot = rand.Next(30, 70);
                }
            }
        }

        // Time-limited bots use up their seconds while the stage waits or plays and leave at zero;
        // the creation timer restarts only if it was stopped.
        for (int i = 0; i < 4; i++)
        {
            if (playType[i] == "time")
            {
                if (GM.stage.isWait || GM.stage.isPlay)
                {
                    playCount[i] -= 0.02f;
                }

                if (playCount[i] <= 0)
                {
                    DeleteBot(i);
                    if (nextCreateBot <= 0f)
                    {
                        nextCreateBot = rand.Next(30, 70);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a bot that isn't already seated and seats it at idx, retrying by recursion until a
    /// pick passes every filter below.
    /// </summary>
    public void CreateNewBot(int idx)
    {
        // A roll of 30 or more (about 70%) draws from bots 0–18; lower rolls draw from 20–34.
        int isLow = rand.Next(1, 100);
        int searchIdx = 0;
        if (isLow >= 30)
        {
            searchIdx = rand.Next(0, 19);
        }
        else
        {
            searchIdx = rand.Next(20, 35);
        }

        // 이미 게임에 진입하고 있는 Bot일 경우 재검색.
        if (System.Array.IndexOf(botIdx, searchIdx) != -1)
        {
            CreateNewBot(idx);
            return;
        }
        // 배수별 Bot 필터.
        if (System.Array.IndexOf(botLv30, searchIdx) != -1)
        {
            // Bots in either level list are never drawn at random; they only enter through the
            // fallbacks below.
            CreateNewBot(idx);
            return;
        }
        if (System.Array.IndexOf(botLv100, searchIdx) != -1)
        {
            CreateNewBot(idx);
            return;
        }
        // On ×10 stages a bot below level 30 is redrawn while botSearchCount lasts; the count is
        // shared across calls. Example: counter at 5 and six low-level picks in a row give five
        // redraws, then the sixth takes an unseated bot from botLv30 and resets the counter.
        if (GM.stageMultiply == 10)
        {
            if (Bot.level[searchIdx] < 30)
            {
                if (botSearchCount > 0)
                {
                    botSearchCount--;
                    CreateNewBot(idx);
                    return;
                }
                else
                {
                    botSearchCount = 5;
                    while (true)
                    {
                        searchIdx = botLv30[rand.Next(0, 6)];
                        if (System.Array.IndexOf(botIdx, searchIdx) == -1)
                        {
                            break;
                        }
                    }
                }
            }
        }
        else if (GM.stageMultiply == 100)
        {
            // Same rule on ×100 stages with level 100 and botLv100.
            if (Bot.level[searchIdx] < 100)
            {
                if (botSearchCount > 0)
                {
                    botSearchCount--;
                    CreateNewBot(idx);
                    return;
                }
                else
                {
                    botSearchCount = 5;
                    while (true)
                    {
                        searchIdx = botLv100[rand.Next(0, 6)];
                        if (System.Array.IndexOf(botIdx, searchIdx) == -1)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // 검색된 Bot 정보 생성 및 초기화.
        botIdx[idx] = searchIdx;
        // The picture comes from GM.gm.botProfileImgs at the bot's guestProfile index.
        GM._stageUi.playersPic[idx].sprite = GM.gm.botProfileImgs[Bot.guestProfile[searchIdx]];
        GM._stageUi.playersName[idx].text = Bot.name[searchIdx];
        // Non-jackpot seats start at a reward of zero; jackpot seats show the bot's coins.
        if (!GM.jackpotStages.Contains(GM.slot.name))
        {
            GM._stageUi.playersReward[idx].text = "0";
        }
        else
        {
            GM._stageUi.playersReward[idx].text = Currency.ConvertToShort(Bot.coin[searchIdx]);
        }
        
        // Non-jackpot stages always use "set". Jackpot stages choose "count" or "time" with equal
        // odds, since rand.Next(0, 2) yields 0 or 1.
        int playTypeIdx = 0;
        if (!GM.jackpotStages.Contains(GM.slot.name))
        {
            playTypeIdx = 2;
        }
        else
        {
            playTypeIdx = rand.Next(0, 2);
        }
        if (playTypeIdx == 0)
        {
            playType[idx] = "count";
            // 150–349 spins, counted down in BotSpin.
            playCount[idx] = rand.Next(150, 350);
        }
        else if (playTypeIdx == 1)
        {
            playType[idx] = "time";
            // 450–1199 seconds, counted down in FixedUpdate.
            playCount[idx] = rand.Next(450, 15 * 80);
        }
        else if (playTypeIdx == 2)
        {
            playType[idx] = "set";
            // 2–4 sets, counted down by SetTypeCheck.
            playCount[idx] = rand.Next(2, 5);
        }

        // First spin comes 2.0, 2.1, 2.2, 2.3 or 2.4 seconds after seating.
        spinTime[idx] = 2 + (rand.Next(0, 5) * 0.1);
    }

    /// <summary>
    /// Frees seat idx and resets its name, reward and picture to the empty defaults; the rank text
    /// is reset only outside jackpot stages.
    /// </summary>
    public void DeleteBot(int idx)
    {
        botIdx[idx] = -1;
        GM._stageUi.playersName[idx].text = "-";
        GM._stageUi.playersReward[idx].text = "0";
        GM._stageUi.playersPic[idx].sprite = GM._stageUi.playersDPic;
        if (!GM.jackpotStages.Contains(GM.slot.name))
        {
            GM._stageUi.playersRank[idx].text = "-";
        }
    }

    /// <summary>
    /// Runs one spin for seat idx once its timer expires. A bot whose coins are at or below 100,000
    /// × stageMultiply (1,000,000 on ×10) does not spin. In a waiting stage it is removed;
    /// otherwise the method returns with the timer still below zero, so this check repeats on every
    /// step.
    /// </summary>
    private void BotSpin(int idx)
    {
        // 금액이 다 떨어진 Bot은 강제퇴장.
        if (Bot.coin[botIdx[idx]] <= (ulong)(100000 * GM.stageMultiply))
        {
            // 해당 슬롯을 제외한 stage에서는 강제퇴장.
            if (GM.slot.name == "TrebleDia" && GM.slot.name == "QuickBeat")
            {
                DeleteBot(idx);
            }
            else if (GM.stage.isWait)
            {
                DeleteBot(idx);
            }
            else
            {
                // 해당 슬롯은 강제퇴장 X.
                return;
            }

            // After a removal, the creation timer restarts only if it had stopped, so a countdown
            // already running keeps its time.
            if (nextCreateBot <= 0f)
            {
                nextCreateBot = rand.Next(30, 70);
            }
            return;
        }

        // Bot 스핀 및 베팅.
        Betting(idx);

        // 플레이 횟수를 체크하여 퇴장 시키기.
        for (int i = 0; i < 4; i++)
        {
            // Only the spinning seat is counted. A "count" bot that reaches zero is removed here,
            // and WinAmount then finds the seat empty and returns.
            if (i == idx && playType[i] == "count")
            {
                playCount[i] -= 1;
                if (playCount[i] <= 0)
                {
                    DeleteBot(i);
                    if (nextCreateBot <= 0f)
                    {
                        nextCreateBot = rand.Next(30, 70);
                    }
                }
            }
        }

        // 승리 여부.
        if (WinOrNot(idx))
        {
            if (!GM.jackpotStages.Contains(GM.slot.name))
            {
                // The win effect appears only in non-jackpot stages during play, and is left alone
                // if already active.
                if (!GM._stageUi.playersWinEffect[idx].activeSelf)
                {
                    if (GM.stage.isPlay)
                    {
                        GM._stageUi.playersWinEffect[idx].SetActive(true);
                    }
                }
            }

            // 승리 얼마 먹었는지.
            WinAmount(idx);

            // Bot의 특정 포인트 이상에서만 유저 좋아요 주기.
            if (winType > 2)
            {
                // winType 3 or 4 (a win of at least 8× the bet) marks the seat as liking and
                // starts the like coroutine.
                GM.stage.playersLikeOn[idx] = true;
                StartCoroutine(GM.stage.LikeRoutine(idx, winType));
            }
        }
        else
        {
            // A loss resets the shared tier.
            winType = 0;
        }

        // Schedules the next spin 2.0–2.4 s ahead.
        spinTime[idx] = 2 + (rand.Next(0, 5) * 0.1);
    }

    // 배팅.
    private void Betting(int idx)
    {
        // Takes a random bet from the bot's coins, adds experience and applies level-ups. The line
        // count comes from the current slot's credits, so the bot bets on as many lines as are set
        // there.
        Bot.totalSpin[botIdx[idx]] += 1;
        int lines = GM.slot.refs.credits.linesPlayed;

        // Bot 배팅 금액
        // 최소 배팅 1step
        int rand_num = rand.Next(1, 100);
        // The 1–99 roll picks the per-line bet: 1–70 gives 1000, 71–80 gives 2000, 81–90 gives
        // 3000, 91–95 gives 4000 and 96–99 gives 5000, each times stageMultiply. Example: 20 lines
        // on ×10 with roll 75 gives 20,000 per line and a 400,000 bet.
        if (rand_num >= 1 && rand_num <= 70)
        {
            betLineValue[idx] = 1000 * GM.stageMultiply;
            betAmount[idx] = lines * betLineValue[idx];
            Bot.coin[botIdx[idx]] -= (ulong)betAmount[idx];
        }
        else if (rand_num > 70 && rand_num <= 80)
        {
            betLineValue[idx] = 2000 * GM.stageMultiply;
            betAmount[idx] = lines * betLineValue[idx];
            Bot.coin[botIdx[idx]] -= (ulong)betAmount[idx];
        }
        else if (rand_num > 80 && rand_num <= 90)
        {
            betLineValue[idx] = 3000 * GM.stageMultiply;
            betAmount[idx] = lines * betLineValue[idx];
            Bot.coin[botIdx[idx]] -= (ulong)betAmount[idx];
        }
        else if (rand_num > 90 && rand_num <= 95)
        {
            betLineValue[idx] = 4000 * GM.stageMultiply;
            betAmount[idx] = lines * betLineValue[idx];
            Bot.coin[botIdx[idx]] -= (ulong)betAmount[idx];
        }
        else if (rand_num > 95 && rand_num <= 100)
        {
            betLineValue[idx] = 5000 * GM.stageMultiply;
            betAmount[idx] = lines * betLineValue[idx];
            Bot.coin[botIdx[idx]] -= (ulong)betAmount[idx];
        }

        // 누적 금액 체크 레벨업.
        Bot.exp[botIdx[idx]] += betAmount[idx] / 1000;
        // Experience grows by bet / 1000, so 400 in that example. Each loop pass uses up one
        // level's requirement, and expNext becomes the requirement of the level after the one just
        // entered. Example: level 10, exp 300, expNext 500, gain 400 gives exp 200 and expNext =
        // GetExp(12) = 625; the loop stops and level becomes 11.
        int levelUp = 1;
        int bonus = 0;
        while (Bot.exp[botIdx[idx]] >= Bot.expNext[botIdx[idx]])
        {
            Bot.exp[botIdx[idx]] -= Bot.expNext[botIdx[idx]];
            bonus += User.GetBonus(Bot.level[botIdx[idx]] + levelUp) * Bot.level[botIdx[idx]];
            levelUp++;
            // Five VIP points per level gained.
            Bot.vipPoint[botIdx[idx]] += 5;
            Bot.expNext[botIdx[idx]] = User.GetExp(Bot.level[botIdx[idx]] + levelUp);
        }
        if (levelUp > 1)
        {
            Bot.level[botIdx[idx]] += levelUp - 1;
            // VIP level rises at most one step per bet, at the same 1000, 20,000, 100,000 and
            // 500,000 thresholds as User.GetVipLevelUp.
            if (Bot.vipPoint[botIdx[idx]] >= 1000 && Bot.vipLevel[botIdx[idx]] == 1)
            {
                Bot.vipLevel[botIdx[idx]]++;
                Bot.vipNextPoint[botIdx[idx]] = 20000;
            }
            else if (Bot.vipPoint[botIdx[idx]] >= 20000 && Bot.vipLevel[botIdx[idx]] == 2)
            {
                Bot.vipLevel[botIdx[idx]]++;
                Bot.vipNextPoint[botIdx[idx]] = 100000;
            }
            else if (Bot.vipPoint[botIdx[idx]] >= 100000 && Bot.vipLevel[botIdx[idx]] == 3)
            {
                Bot.vipLevel[botIdx[idx]]++;
                Bot.vipNextPoint[botIdx[idx]] = 500000;
            }
            else if (Bot.vipPoint[botIdx[idx]] >= 500000 && Bot.vipLevel[botIdx[idx]] == 4)
            {
                Bot.vipLevel[botIdx[idx]]++;
                Bot.vipNextPoint[botIdx[idx]] = 1000000;
            }
        }

        // Jackpot seats display coins, so the text is refreshed after the bet.
        if (GM.jackpotStages.Contains(GM.slot.name))
        {
            GM._stageUi.playersReward[idx].text = Currency.ConvertToShort(Bot.coin[botIdx[idx]]);
        }

        Bot.SaveData();
    }

    // 승리 또는 패배.
    private bool WinOrNot(int idx)
    {
        // A 1–99 roll of 55 or lower counts as a win; idx is not used.
        int rand_num = rand.Next(1, 100);
        if (rand_num <= 55) // 55 %
            return true;

        return false;
    }

    // 승리 금액.
    private void WinAmount(int idx)
    {
        // Computes and pays a win for seat idx, then sets winType. Returns at once if the seat was
        // emptied earlier in the same spin.
        if (botIdx[idx] == -1)
        {
            return;
        }

        Bot.spinWon[botIdx[idx]]++;
        ulong winAmount = 0;
        // Rolls up to 80 take one paytable draw, 81–97 add two draws and 98–99 add three.
        int rand_num = rand.Next(1, 100);

        // 승리 금액 계산.
        if (rand_num <= 80)
        {
            winAmount = AmountCalc(idx);
        }
        else if ((rand_num > 80) && (rand_num <= 97))
        {
            winAmount = AmountCalc(idx);
            winAmount += AmountCalc(idx);
        }
        else if ((rand_num > 97) && (rand_num <= 100))
        {
            winAmount = AmountCalc(idx);
            winAmount += AmountCalc(idx);
            winAmount += AmountCalc(idx);
        }

        // 승리금 * 추가로 승리 배수.
        rand_num = rand.Next(1, 100);
        // A second roll of 1–5 doubles the win and 6–8 triples it; any other roll leaves it
        // unchanged.
        if ((rand_num >= 1) && (rand_num <= 5))
        {
            winAmount *= 2;
        }
        else if ((rand_num > 5) && (rand_num <= 8))
        {
            winAmount *= 3;
        }

        // Bot 보상 지급.
        if (GM.stage.isPlay)
        {
            // During play the win is credited to the bot. Non-jackpot stages also add a tenth of
            // it to the seat's reward and the stage total, then re-rank; a 180,000 win adds
            // 18,000.
            Bot.coin[botIdx[idx]] += winAmount;
            if (!GM.jackpotStages.Contains(GM.slot.name))
            {
                botAccum[idx] += winAmount / 10;
                GM.stage.totalAccum += winAmount / 10;
                GM._stageUi.totalReward.text = Currency.ConvertToShort(GM.stage.totalAccum);
                GM._stageUi.playersReward[idx].text = Currency.ConvertToShort(botAccum[idx]);
                GM.stage.RewardRank();
            }
            else
            {
                GM._stageUi.playersReward[idx].text = Currency.ConvertToShort(Bot.coin[botIdx[idx]]);
                // Jackpot stages add a thousandth of the win to the matching slot's pool, keyed by
                // the current betsPerLineValue, and show that pool in the UI and
                // GM.stage.jackpotValue.
                int betValue = GM.slot.refs.credits.betsPerLineValue;
                if (GM.slot.name == "TrebleDia")
                {
                    JackPot.tdJackPot[betValue] += winAmount / 1000;
                    GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.tdJackPot[betValue]);
                    GM.stage.jackpotValue = JackPot.tdJackPot[betValue];
                }
                else if (GM.slot.name == "QuickBeat")
                {
                    JackPot.qbJackPot[betValue] += winAmount / 1000;
                    GM._stageUi.jackPotText.text = Currency.ConvertToString(JackPot.qbJackPot[betValue]);
                    GM.stage.jackpotValue = JackPot.qbJackPot[betValue];
                }
            }
        }
        else
        {
            // Outside play only the bot's coins change.
            Bot.coin[botIdx[idx]] += winAmount;
        }
        if (Bot.biggestWin[botIdx[idx]] < winAmount)
        {
            Bot.biggestWin[botIdx[idx]] = winAmount;
        }
        Bot.totalWin[botIdx[idx]] += winAmount;
        Bot.SaveData();

        // Bot의 승리에 따른 타입별 체크.
        if (winAmount >= (ulong)(betAmount[idx] * 10))
        {
            // Tier by ratio of win to bet: at least 10× gives 4, 8× gives 3, 4× gives 2, and
            // anything less gives 1. Example: bet 20,000 and win 180,000 (9×) gives 3.
            winType = 4;
        }
        else if (winAmount >= (ulong)(betAmount[idx] * 8))
        {
            winType = 3;
        }
        else if (winAmount >= (ulong)(betAmount[idx] * 4))
        {
            winType = 2;
        }
        else
        {
            winType = 1;
        }
    }

    /// <summary>
    /// Returns one paytable draw: a row of GM.slot.setPays and a column of its pays, times the
    /// seat's betLineValue. Two separate 1–99 rolls choose the row and the column.
    /// </summary>
    private ulong AmountCalc(int idx)
    {
        // Jackpot 제외 후 심볼 붙은 갯수에 따른 페이테블 금액 가져오기.
        int setPay = 0;
        int num = 0;
        int rand_num = rand.Next(1, 100);
        int store_num = rand.Next(1, 100);
        // Row weights: 1–7 gives 8, 8–15 gives 7, 16–24 gives 6, 25–34 gives 5, 35–45 gives 4,
        // 46–57 gives 3, 58–70 gives 2, 71–84 gives 1 and 85–99 gives 0.
        if ((rand_num >= 1) && (rand_num <= 7))
        {
            setPay = 8;
        }
        else if ((rand_num > 7) && (rand_num <= 15))
        {
            setPay = 7;
        }
        else if ((rand_num > 15) && (rand_num <= 24))
        {
            setPay = 6;
        }
        else if ((rand_num > 24) && (rand_num <= 34))
        {
            setPay = 5;
        }
        else if ((rand_num > 34) && (rand_num <= 45))
        {
            setPay = 4;
        }
        else if ((rand_num > 45) && (rand_num <= 57))
        {
            setPay = 3;
        }
        else if ((rand_num > 57) && (rand_num <= 70))
        {
            setPay = 2;
        }
        else if ((rand_num > 70) && (rand_num <= 84))
        {
            setPay = 1;
        }
        else if ((rand_num > 84) && (rand_num <= 100))
        {
            setPay = 0;
        }

        // Column: 1–10 gives 4, 11–35 gives 3 and 36–99 gives 2; columns 0 and 1 are never chosen.
        if ((store_num <= 10))
        {
            num = 4;
        }
        else if ((store_num > 10) && (store_num <= 35))
        {
            num = 3;
        }
        else if ((store_num > 35) && (store_num <= 100))
        {
            num = 2;
        }

        // Example: if setPays[3].pays[2] is 5 and betLineValue is 10,000, the draw is 50,000.
        return (ulong)(GM.slot.setPays[setPay].pays[num] * betLineValue[idx]);
    }

    /// <summary>
    /// Lets seated bots like the player's big win and returns the player's like bonus. winType 2, 3
    /// and 4 pay 500, 1000 and 2000 per like; any other value pays 0, though likes are still
    /// counted.
    /// </summary>
    public int BotLikeToUserSpecialWins(int winType)
    {
        int bonus = 0;
        int forBonus = 0;
        int totalLike = 0;

        if (winType == 2)
        {
            forBonus = 500;
        }
        else if (winType == 3)
        {
            forBonus = 1000;
        }
        else if (winType == 4)
        {
            forBonus = 2000;
        }

        for (int i = 0; i < 4; i++)
        {
            if (botIdx[i] > -1)
            {
                // Each seated bot likes on a 1–99 roll of 60 or lower and sends 1–9 likes. The bot
                // earns likes × rate × its own VIP level, in both coins and likeBonus.
                int rand_num = rand.Next(1, 100);
                if (rand_num >= 1 && rand_num <= 60)
                {
                    GM.stage.playersLikeEffect[i] = true;
                    int likeCount = rand.Next(1, 10);
                    totalLike += likeCount;
                    Bot.sendLike[botIdx[i]] += likeCount;
                    Bot.likeBonus[botIdx[i]] += (ulong)(likeCount * forBonus * Bot.vipLevel[botIdx[i]]);
                    Bot.coin[botIdx[i]] += (ulong)(likeCount * forBonus * Bot.vipLevel[botIdx[i]]);
                    Bot.SaveData();
                }
            }
        }

        if (totalLike > 0)
        {
            // Example: winType 3, likes of 4 and 2, and player VIP level 2 give 6 × 1000 × 2 =
            // 12,000, which is added to User.likeBonus and returned; User.coin is not changed
            // here.
            bonus = totalLike * forBonus * User.vipLevel;
            User.receiveLike += totalLike;
            User.likeBonus += (ulong)bonus;
            User.SaveData();
        }

        return bonus;
    }

    /// <summary>
    /// Counts one finished set for every "set" seat and removes a bot whose count hits exactly
    /// zero. Counts start at 2–4 and drop by 1, so a bot leaves after that many calls.
    /// </summary>
    public void SetTypeCheck()
    {
        for (int i = 0; i < 4; i++)
        {
            if (playType[i] == "set")
            {
                playCount[i] -= 1;
                if (playCount[i] == 0)
                {
                    DeleteBot(i);
                    if (nextCreateBot <= 0f)
                    {
                        nextCreateBot = rand.Next(30, 70);
                    }
                }
            }
        }
    }
}
