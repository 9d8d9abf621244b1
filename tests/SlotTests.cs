/*
 * Spins the slot through key and button commands and checks the reels, bets, wins, effects and
 * coins that result. Play.Table replaces the drawn outcomes so a spin lands on a known grid, and
 * Missions sets only the counters a test reads. Stage flags such as bigWinEnabler force the
 * special results. The last tests call LineWins, Scatters and WinType directly on fixed grids.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameMath.MathType;

// Jobs 5 to 12: spinning the slot, its bets, its wins and its effects; then the win rules.
public class SlotTests
{

    /// <summary>
    /// Returns a reel's symbols from top to bottom, so Column(0) on the Small grid is 1, 0, 2.
    /// </summary>
    static int[] Column(int reel)
    {
        return GM.slot.reels[reel].GetComponent<SlotReel>().symbols;
    }

    /// <summary>
    /// Clears all missions and sets each given kind to 0 of 100. One spin can count toward a quest
    /// but cannot complete it.
    /// </summary>
    static void Missions(params string[] kinds)
    {
        User.missionQuest.Clear();
        User.missionPlay.Clear();
        foreach (string kind in kinds)
        {
            User.missionQuest[kind] = 100;
            User.missionPlay[kind] = 0;
        }
    }

    [Fact]
    public void SpinTakesTheBetShowsTheDrawnOutcomeAndPaysItsLines()
    {
        Stage stage = Play.Enter("Triple7", 1000000);
        Play.Table(NormalMath, Play.Small);
        Missions("spin", "winCount");
        // A round in play lets the spin add to the player's round points; the test expects 200.
        stage.isWait = false;
        stage.isPlay = true;
        stage.playTime = 400;

        // Small pays three 0 symbols from reel 0 on the middle row: 2,000 at the 1,000 line bet.
        // The 20,000 total bet is taken first, so after 3 s the coins are 1,000,000 - 20,000 +
        // 2,000 = 982,000.
        Play.Spin();

        Assert.Equal(new[] { 1, 0, 2 }, Column(0));
        Assert.Equal(new[] { 4, 6, 5 }, Column(3));
        Assert.Equal(1, User.totalSpin);
        Assert.Equal(20, User.exp);
        Assert.Equal("2,000", GM._stageUi.winText.text);
        Assert.True(GM._stageUi.normalWin.activeSelf);
        Assert.Equal(SlotState.playingwins, GM.slot.state);
        Assert.Equal(200UL, stage.playerAccum);
        Assert.Equal(1, User.missionPlay["spin"]);
        Assert.Equal(1, User.missionPlay["winCount"]);
        Play.Do("wait 3");
        Assert.Equal(1000000UL - 20000 + 2000, User.coin);
        Assert.Equal("982,000", GM._stageUi.coinTxt.text);
        Assert.Equal("2,000", GM._stageUi.normalWinText.text);
        Assert.False(GM._stageUi.normalWin.activeSelf);
    }

    [Fact]
    public void SpaceWhileTheReelsTurnStopsThemAllOnTheOutcome()
    {
        Play.Enter("Thor");
        Play.Table(NormalMath, Play.Small);
        Play.Do("key Space");
        Play.Do("wait 0.3");
        Assert.True(GM._stageUi.stopBtn.activeSelf);
        Assert.All(GM.slot.reels, r => Assert.True(r.GetComponent<SlotReel>().isTurning));

        // The second Space stops every reel at once on the drawn grid and shows its win without a
        // wait.
        Play.Do("key Space");

        Assert.All(GM.slot.reels, r => Assert.False(r.GetComponent<SlotReel>().isTurning));
        Assert.Equal(new[] { 3, 0, 4 }, Column(2));
        Assert.Equal("2,000", GM._stageUi.winText.text);
        Assert.True(GM._stageUi.spinBtn.activeSelf);
    }

    [Fact]
    public void HoldingSpaceAutospinsUntilSpaceOrTheCoinsRunShort()
    {
        Play.Enter("Monkey", 1000000);
        Play.Table(NormalMath, Play.Loss);
        // Holding Space for 1.5 s starts autospin. The Loss table pays nothing, so the coins only
        // fall.
        Play.Do("hold Space 1.5");
        Assert.True(GM.slot.isAutoSpin);
        Assert.True(GM._stageUi.autoStopBtn.activeSelf);
        Play.Do("wait 9");
        Assert.True(User.totalSpin >= 3);

        // Space ends autospin. The wait lets the current spin finish before the count is taken,
        // and that count must not grow over the next six seconds.
        Play.Do("key Space");
        Play.Do("wait 3");
        int spins = User.totalSpin;
        Play.Do("wait 6");
        Assert.False(GM.slot.isAutoSpin);
        Assert.Equal(spins, User.totalSpin);

        // 40,000 coins cover exactly two 20,000 bets. Autospin must make two spins, then stop and
        // open the special offer.
        User.coin = 40000;
        Play.Do("hold Space 1.5");
        Play.Do("wait 9");
        Assert.Equal(spins + 2, User.totalSpin);
        Assert.True(Ads.ads.specialOfferPanel.activeSelf);
        Assert.False(GM.slot.isAutoSpin);
    }

    [Fact]
    public void LongPressOnTheSpinButtonStartsAutospin()
    {
        Play.Enter("Blazing7");
        Play.Table(NormalMath, Play.Loss);
        // Pointer down shows the touch hint. After 1.2 s held, autospin is on, the hint is gone
        // and one spin has been made.
        Play.Do("click LongPressEventTrigger.OnPointerDown");
        Assert.True(GM._stageUi.autoTouch.activeSelf);
        Play.Do("wait 1.2");
        Assert.True(GM.slot.isAutoSpin);
        Assert.False(GM._stageUi.autoTouch.activeSelf);
        Assert.Equal(1, User.totalSpin);
    }

    [Fact]
    public void BetButtonsStepThroughTheBetsAndTheJackpotFollows()
    {
        Play.Enter("TrebleDia");
        // Plus steps the line bet from 1,000 to 2,000, and 40,000 shows that the total bet is 20
        // times the line bet. The shown jackpot switches to that bet's pool.
        Play.Do("click Stage.Btn_PlusBet");
        Assert.Equal(2000, GM.slot.refs.credits.betsPerLineValue);
        Assert.Equal("40,000", GM._stageUi.totalBetText.text);
        Assert.Equal(JackPot.tdJackPot[2000], GM.stage.jackpotValue);
        Assert.True(Play.Logged("sound: BET"));

        Play.Do("click Stage.Btn_MinusBet");
        Assert.Equal(1000, GM.slot.refs.credits.betsPerLineValue);
        Play.Do("click Stage.Btn_MaxBet");
        Assert.Equal(5000, GM.slot.refs.credits.betsPerLineValue);
        Assert.Equal("100,000", GM._stageUi.totalBetText.text);
        Assert.Equal(JackPot.tdJackPot[5000], GM.stage.jackpotValue);

        // Room 100 starts higher: one Plus gives 200,000 per line and 4,000,000 in total.
        Play.Enter("Thor", 100000000, 100);
        Play.Do("click Stage.Btn_PlusBet");
        Assert.Equal(200000, GM.slot.refs.credits.betsPerLineValue);
        Assert.Equal("4,000,000", GM._stageUi.totalBetText.text);
    }

    [Fact]
    public void ABigWinPlaysItsEffectWhichSpaceSkipsThenTheBotsLikesPay()
    {
        Stage stage = Play.Enter("Triple7", 1000000);
        Missions("bigWin");
        // Forces a big win on the next spin. It must be WinType 2, and Space is expected to skip
        // the effect while the effect text keeps the win.
        stage.bigWinEnabler = true;
        Play.Spin();

        Assert.True(GM.slot.isBigWin);
        Assert.True(stage.isEffectPlay);
        Assert.True(GM._stageUi.bigWinParticle.activeSelf);
        Assert.True(Play.Logged("sound: BIGWIN"));
        Assert.Equal(1, User.missionPlay["bigWin"]);
        ulong win = User.totalWin;
        Assert.Equal(2, GM.slot.WinType(win));

        Play.Do("key Space");
        Play.Do("wait 3");

        Assert.False(GM._stageUi.bigWinParticle.activeSelf);
        Assert.False(GM.slot.isBigWin || stage.isEffectPlay);
        Assert.Equal(Currency.ConvertToString(win), GM._stageUi.effectWinText.text);
        // The win is paid along with any bonus from bots' likes earned during the effect.
        Assert.Equal(1000000UL - 20000 + win + User.likeBonus, User.coin);
    }

    [Fact]
    public void FiveOfAKindShowsItsPopupUntilClosed()
    {
        Stage stage = Play.Enter("Monkey");
        stage._5OfAKindEnabler = true;
        Play.Spin();
        Assert.True(GM.slot.isFiveofakind);
        Assert.True(GM._stageUi.fiveofakind.activeSelf);

        Play.Do("click FiveOfaKindEffectClose.Close");

        Assert.False(GM.slot.isFiveofakind);
        Assert.False(GM._stageUi.fiveofakind.activeSelf);
    }

    [Fact]
    public void ThreeScattersGiveFreeSpinsWithoutBetsAndTheirTotal()
    {
        Stage stage = Play.Enter("Blazing7", 1000000);
        // The normal table holds only the three-scatter grid and the free table only Small. Each
        // of the ten free spins pays 2,000, for a 20,000 total.
        Play.Table(NormalMath, Play.Scatter);
        Play.Table(FreeSpinMath, Play.Small);
        Missions("freeSpin");
        Play.Spin();
        Assert.True(GM._stageUi.freeSpinEffect.activeSelf);
        Assert.Equal(stage.freeSpinsCount[0], GM.slot.totalFreeSpinCount);
        Assert.Equal("10", GM._stageUi.freeCountText.text);
        Assert.Equal(1, User.missionPlay["freeSpin"]);

        Play.Do("click FreeSpinEffectClose.Close");
        Assert.True(GM._stageUi.freeBtn.activeSelf);
        Play.Do("wait 40");

        // Free spins add no spin count and take no bet. 1,000,000 is the start, less the one
        // 20,000 bet, plus the 20,000 free total.
        Assert.Equal(1, User.totalSpin);
        Assert.Equal(0, GM.slot.totalFreeSpinCount);
        Assert.True(GM._stageUi.freeSpinResult.activeSelf);
        Assert.Equal("20,000", GM._stageUi.freeSpinResultText.text);
        Assert.Equal(1000000UL, User.coin);
        Assert.True(GM._stageUi.spinBtn.activeSelf);
    }

    [Fact]
    public void AJackpotHitPaysThePoolForTheBetAndStartsItAgain()
    {
        Stage stage = Play.Enter("QuickBeat", 1000000);
        // The 1000-bet pool is raised to 9,000,000 so the hit must pay more than that. The pool
        // then restarts at 5,000,000 plus a thousandth of the win, with up to 1,000 more allowed.
        ulong pot = JackPot.qbJackPot[1000] = 9000000;
        stage.jackPotEnabler = true;
        Play.Spin();

        Assert.True(GM.slot.isJackPot);
        Assert.True(GM._stageUi.jackPotParticle.activeSelf);
        ulong win = User.totalWin;
        Assert.True(win > pot);
        Assert.InRange(JackPot.qbJackPot[1000], 5000000UL + win / 1000, 5001000UL + win / 1000);
        Play.Do("wait 9");
        Assert.False(GM.slot.isJackPot || GM._stageUi.jackPotParticle.activeSelf);
        Assert.Equal(Currency.ConvertToString(win), GM._stageUi.jackPotEffectText.text);

        // After another 1.1 s, the pool read back by LoadData must exceed the value held before.
        ulong before = JackPot.qbJackPot[1000];
        Play.Do("wait 1.1");
        JackPot.LoadData();
        Assert.True(JackPot.qbJackPot[1000] > before);
    }

    [Fact]
    public void LinesPayFromTheLeftmostReelAndScattersPayNoLine()
    {
        Play.Enter("Triple7");
        Slot slot = GM.slot;
        bool five;
        Assert.Equal(2000UL, slot.LineWins(Play.Cells(Play.Small), out five));
        Assert.False(five);
        // The 6 on reel 0 breaks the middle line, so 0s on reels 1 to 4 pay nothing. Five 0s pay
        // 20,000, ten times the three-symbol win, and set the five-of-a-kind flag. Five 9s pay no
        // line.
        Assert.Equal(0UL, slot.LineWins(Play.Cells(Play.Grid(new[] { 1, 2, 3, 4, 5 }, new[] { 6, 0, 0, 0, 0 }, new[] { 2, 3, 4, 5, 6 })), out five));
        Assert.Equal(20000UL, slot.LineWins(Play.Cells(Play.Grid(new[] { 1, 2, 3, 4, 5 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 3, 4, 5, 6 })), out five));
        Assert.True(five);
        Assert.Equal(0UL, slot.LineWins(Play.Cells(Play.Grid(new[] { 1, 2, 3, 4, 5 }, new[] { 9, 9, 9, 9, 9 }, new[] { 2, 3, 4, 5, 6 })), out five));
        // The Scatter grid has 9 at top left, top right and bottom centre, three in all.
        Assert.Equal(3, slot.Scatters(Play.Cells(Play.Scatter)));
    }

    [Fact]
    public void SpecialWinsStartAtFourEightAndTenTimesTheTotalBet()
    {
        Play.Enter("Triple7");
        // With the 20,000 total bet, 80,000, 160,000 and 200,000 are 4, 8 and 10 times it, where
        // types 2, 3 and 4 begin. Any smaller nonzero win is type 1, and 0 is type 0.
        Assert.Equal(new[] { 0, 1, 1, 2, 3, 3, 4 }, new ulong[] { 0, 1, 79999, 80000, 160000, 199999, 200000 }.Select(GM.slot.WinType));
    }

    [Fact]
    public void EveryStageForcesEachSpecialResultFromItsOwnTable()
    {
        // Each stage is entered fresh. The nine second wait lets the epic effect end before the
        // mega win is forced.
        foreach (string name in Scenes.Stages)
        {
            Stage stage = Play.Enter(name);
            stage.epicWinEnabler = true;
            Play.Spin();
            Assert.True(GM.slot.isEpicWin, name);
            Play.Do("wait 9");
            stage.megaWinEnabler = true;
            Play.Spin();
            Assert.True(GM.slot.isMegaWin, name);
            Assert.DoesNotContain(Engine.log, l => l.StartsWith("exception"));
        }
    }

    [Fact]
    public void ReelsThatStandWhileTheRoundResultShowsWaitForItsClose()
    {
        Stage stage = Play.Enter("Triple7", 1000000);
        Play.Table(NormalMath, Play.Small);
        Play.Do("key Space");
        // With the result panel shown while the reels turn, the spin lock is expected to hold. The
        // bet is taken, leaving 980,000, but the 2,000 win is held back until RewardClose pays it.
        GM._stageUi.rewardResult.SetActive(true);
        Play.Do("wait 2.5");

        Assert.True(stage.isSpinLock);
        Assert.Equal("0", GM._stageUi.winText.text);
        Assert.Equal(980000UL, User.coin);

        stage.RewardClose();
        Play.Do("wait 1");

        Assert.False(stage.isSpinLock);
        Assert.Equal("2,000", GM._stageUi.winText.text);
        Assert.Equal(982000UL, User.coin);
    }
}
