/*
 * Plays a stage's tournament rounds and the bots around them. EndRound leaves a stage whose round
 * is due to end, with one bot left, so the reward and monopoly tests reach the round's end in a
 * single step. Row reads the result table by rank. Other tests drive the bots and the jackpot by
 * waiting game time, and some set stage fields or a private BotSystem field to force a case.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 12 to 15 in play: tournament rounds, the monopoly wheel, jackpot pools and the bots.
public class RoundTests
{
    // The round ends on the next step, with the player and the bot in seat 1 alone at the table.
    static Stage EndRound(Stage stage, ulong player, ulong bot)
    {
        // Empties seats 1 to 3 so only the seat-0 bot and the player share the points. The total
        // is set to their sum, so the shares come out of the two given values.
        for (int i = 1; i < 4; i++) stage.bs.DeleteBot(i);
        stage.bs.botAccum = new ulong[] { bot, 0, 0, 0 };
        stage.playerAccum = player;
        stage.totalAccum = player + bot;
        stage.isWait = false;
        stage.isPlay = true;
        stage.playTime = 0;
        return stage;
    }

    /// <summary>
    /// Rank 0 is the top row. In the reward test the player's 800,000 points fill it.
    /// </summary>
    static string Row(int rank, string field)
    {
        return GM._stageUi.playersResult[rank].transform.Find(field).GetComponent<Text>().text;
    }

    [Fact]
    public void ARewardRoundHoldsTheReelsShowsTheTablePaysTheRewardAndWaitsAgain()
    {
        Stage stage = Play.Enter("Thor", 1000000);
        // A spin is started first so the reels are turning when the round ends. The test expects
        // them to keep turning under the result table and to stop only after it closes.
        Play.Do("key Space");
        Play.Do("wait 0.3");
        EndRound(stage, 800000, 200000);
        string bot = Bot.name[stage.bs.botIdx[0]];
        ulong botCoin = Bot.coin[stage.bs.botIdx[0]];
        Play.Do("wait 3");

        Assert.True(GM._stageUi.rewardResult.activeSelf);
        Assert.All(GM.slot.reels, r => Assert.True(r.GetComponent<SlotReel>().isTurning));
        // The player holds 800,000 of the 1,000,000 points and takes a 500,000 reward. The bot's
        // reward equals its 200,000 points, and the bot's coins rise by that amount right away.
        Assert.Equal(new[] { "Player", "800,000", "500,000" }, new[] { Row(0, "Name_Txt"), Row(0, "Pts_Txt"), Row(0, "Reward_Txt") });
        Assert.Equal(new[] { bot, "200,000", "200,000" }, new[] { Row(1, "Name_Txt"), Row(1, "Pts_Txt"), Row(1, "Reward_Txt") });
        Assert.Equal(botCoin + 200000, Bot.coin[stage.bs.botIdx[0]]);

        Play.Do("wait 4.5");

        Assert.False(GM._stageUi.rewardResult.activeSelf);
        Assert.All(GM.slot.reels, r => Assert.False(r.GetComponent<SlotReel>().isTurning));
        // The expected balance is 1,000,000, minus the 20,000 bet, plus the 500,000 reward, plus
        // what the stopped grid pays on its lines, plus any like bonus gathered meanwhile. The
        // stopped grid is read back through Outcome.
        Assert.Equal(1000000UL - 20000 + 500000 + GM.slot.LineWins(Outcome(), out bool _) + User.likeBonus, User.coin);
        Assert.True(stage.isWait);
        Assert.Equal("Waiting...", GM._stageUi.totalReward.text);
        Assert.Equal(new[] { "2", "9" }, new[] { GM._stageUi.gameTime[2].text, GM._stageUi.gameTime[3].text });
    }

    /// <summary>
    /// Rebuilds the 3 by 5 grid from the first three symbols of each reel, column by column. The
    /// layout matches the rows-by-columns grid that Play.Cells makes for LineWins.
    /// </summary>
    static int[,] Outcome()
    {
        int[,] cells = new int[3, 5];
        for (int c = 0; c < 5; c++)
        {
            int[] rows = GM.slot.reels[c].GetComponent<SlotReel>().symbols;
            for (int r = 0; r < 3; r++) cells[r, c] = rows[r];
        }
        return cells;
    }

    [Fact]
    public void PointsRankThePlayersAndTheRewardsFollowTheRanks()
    {
        Stage stage = Play.Enter("Triple7");
        User.name = "Ann";
        // Filling seat 1 makes three players. Bot 1 at 50,000 ranks first, the player at 20,000
        // second and bot 0 at 500 third.
        stage.bs.CreateNewBot(1);
        stage.bs.botAccum[0] = 500;
        stage.bs.botAccum[1] = 50000;
        stage.playerAccum = 20000;
        stage.RewardRank();
        Assert.Equal(new[] { "2", "3", "1" }, new[] { GM._stageUi.myRank.text, GM._stageUi.playersRank[0].text, GM._stageUi.playersRank[1].text });

        stage.totalAccum = 100000;
        // With a 100,000 total, each reward here equals its own points, listed in rank order. The
        // player's 20,000 is expected in rewardCoins.
        stage.RewardGameOver();
        Assert.Equal(new[] { "50,000", "20,000", "500" }, new[] { Row(0, "Reward_Txt"), Row(1, "Reward_Txt"), Row(2, "Reward_Txt") });
        Assert.Equal("Ann", Row(1, "Name_Txt"));
        Assert.Equal(20000UL, stage.rewardCoins);
    }

    [Fact]
    public void AMonopolyRoundSpinsTheWheelToTheDrawnWinnerWhoTakesThePot()
    {
        // 700,000 and 300,000 give shares of 70.00% and 30.00%. The pot is 1,000,000, shown as
        // 1.00M.
        Stage stage = EndRound(Play.Enter("Monkey"), 700000, 300000);
        int seat = stage.bs.botIdx[0];
        ulong coin = User.coin, botCoin = Bot.coin[seat];
        Play.Do("wait 0.1");

        Assert.True(GM._stageUi.rewardResult.activeSelf);
        Assert.Equal("70.00%", GM._stageUi.playersPanel[0].transform.Find("Percent").GetComponent<Text>().text);
        Assert.Equal("30.00%", GM._stageUi.playersPanel[1].transform.Find("Percent").GetComponent<Text>().text);
        Play.Do("wait 3.1");
        // The drawn slice decides the expected winner: slice 0 is the player, and otherwise it is
        // the seat-0 bot. The test then follows whichever was drawn.
        int slice = GM._stageUi.rewardResult.GetComponentInChildren<PrizeWheel_MonoPoly>().winner;
        string winner = slice == 0 ? "Player" : Bot.name[seat];
        Assert.Contains("wheel lands on " + winner, Engine.log);
        Assert.Contains("sound: MP_SPIN", Engine.log);

        Play.Do("click Stage.MonoPolyCollectReward");
        Transform shown = GM._stageUi.mpResult.transform.Find("Winner");
        Assert.Equal(winner, shown.Find("Name_Txt").GetComponent<Text>().text);
        Assert.Equal("1.00M", shown.Find("Reward_Txt").GetComponent<Text>().text);
        Play.Do("click MonoPolyResultClose.Close");
        Play.Do("wait 1");

        Assert.False(GM._stageUi.mpResult.activeSelf);
        // Only the winner gains the pot. The bot's coins are checked as a lower bound: at least
        // its old coins plus the pot when it wins.
        Assert.Equal(slice == 0 ? coin + 1000000 : coin, User.coin);
        Assert.True(Bot.coin[seat] >= (slice == 0 ? 0 : botCoin + 1000000));
        Assert.True(stage.isWait);
    }

    [Fact]
    public void AMonopolyRoundWithAnEmptyPotDrawsNoWinnerAndWaitsAgain()
    {
        // A pot of zero points must end the round with no wheel and no result panel, no coin
        // change and no logged exception.
        Stage stage = EndRound(Play.Enter("Monkey"), 0, 0);
        ulong coin = User.coin;
        Play.Do("wait 0.1");

        Assert.False(GM._stageUi.rewardResult.activeSelf || GM._stageUi.mpResult.activeSelf);
        Assert.True(stage.isWait);
        Assert.Equal(coin, User.coin);
        Assert.DoesNotContain(Engine.log, l => l.StartsWith("exception"));
    }

    [Fact]
    public void AShareUnderFivePercentGetsNoSliceOfTheWheel()
    {
        // 20,000 of 1,000,000 is 2%, under five percent. The bot's share shows 0%, its wheel slice
        // is hidden, and the wheel must land on the player, named Ann here.
        EndRound(Play.Enter("Blazing7"), 980000, 20000);
        User.name = "Ann";
        ulong coin = User.coin;
        Play.Do("wait 3.2");
        Assert.Equal("0%", GM._stageUi.playersPanel[1].transform.Find("Percent").GetComponent<Text>().text);
        Assert.False(GM._stageUi.playersWheel[1].activeSelf);
        Assert.Contains("wheel lands on Ann", Engine.log);

        Play.Do("click Stage.MonoPolyCollectReward");
        Play.Do("click MonoPolyResultClose.Close");
        Play.Do("wait 1");
        Assert.Equal(coin + 1000000, User.coin);
    }

    [Fact]
    public void TheJackpotRollsOnScreenAndTheBotsWinsFeedThePoolOfTheBet()
    {
        Play.Enter("TrebleDia");
        string shown = GM._stageUi.jackPotText.text;
        // With the jackpot component off, the 1000-bet pool must change only by the bots' new
        // winnings divided by 1,000 in integer division. For example, 2,500,000 won adds 2,500.
        // The shown text must still move.
        JackPot.jackpot.enabled = false;
        ulong pool = JackPot.tdJackPot[1000], botWins = Bot.totalWin.Aggregate(0UL, (a, b) => a + b);
        Play.Do("wait 30");

        Assert.NotEqual(shown, GM._stageUi.jackPotText.text);
        ulong won = Bot.totalWin.Aggregate(0UL, (a, b) => a + b) - botWins;
        Assert.True(won > 0);
        Assert.Equal(pool + won / 1000, JackPot.tdJackPot[1000]);
    }

    [Fact]
    public void BotsJoinBetAndWin()
    {
        Stage stage = Play.Enter("Triple7");
        // The spin counts are copied so only spins made during the 75 seconds are summed.
        int[] spins = Bot.totalSpin.ToArray();
        Play.Do("wait 75");

        int[] seated = stage.bs.botIdx.Where(i => i >= 0).ToArray();
        Assert.True(seated.Length >= 2);
        Assert.All(seated, i => Assert.Contains(Bot.name[i], GM._stageUi.playersName.Select(t => t.text)));
        Assert.True(seated.Sum(i => Bot.totalSpin[i] - spins[i]) > 10);
        Assert.True(seated.Any(i => Bot.spinWon[i] > 0));
        Assert.DoesNotContain(Engine.log, l => l.StartsWith("exception"));
    }

    [Fact]
    public void ThePlayerLikesABotsBigWinWithTheNumberKeyForALikeBonus()
    {
        Stage stage = Play.Enter("Triple7", 1000000);
        int bot = stage.bs.botIdx[0];
        int received = Bot.receiveLike[bot];
        stage.isWait = stage.isPlay = false;
        stage.playersLikeOn[0] = true;
        // Starts the like window for seat 0 by hand while the round is neither waiting nor
        // playing. This shows the bot's big-win panel without a real big win.
        stage.bs.StartCoroutine(stage.LikeRoutine(0, 2));
        Assert.True(GM._stageUi.playersWin[0].transform.Find("Big").gameObject.activeSelf);

        // Two presses of the 1 key like seat 0 twice. Together they show and pay 1,000, which
        // raises the coins from 1,000,000 to 1,001,000.
        Play.Do("key Alpha1");
        Play.Do("key Alpha1");
        Assert.Equal("1,000", GM._stageUi.playersWin[0].transform.Find("Coin/CoinTxt").GetComponent<Text>().text);
        Play.Do("wait 3.5");

        Assert.False(GM._stageUi.playersWin[0].activeSelf);
        Assert.Equal(2, User.sendLike);
        Assert.Equal(1000UL, User.likeBonus);
        Assert.Equal(1001000UL, User.coin);
        // The bot's received likes are checked as at least two more than before.
        Assert.True(Bot.receiveLike[bot] >= received + 2);
    }

    [Theory]
    [InlineData(1, 0, 29)]
    [InlineData(10, 30, 99)]
    [InlineData(100, 100, 999)]
    public void EachRoomSeatsBotsOfItsLevels(int room, int min, int max)
    {
        Stage stage = Play.Enter("Thor", 100000000, room);
        // Bots are drawn at random, so the seat is refilled 20 times and each level is checked
        // against the room's range.
        for (int n = 0; n < 20; n++)
        {
            stage.bs.DeleteBot(0);
            stage.bs.CreateNewBot(0);
            Assert.InRange(Bot.level[stage.bs.botIdx[0]], min, max);
        }
    }

    [Fact]
    public void ABotShortOfTheRoomsHighestBetStopsBetting()
    {
        Stage stage = Play.Enter("Thor", 100000000, 10);
        int bot = stage.bs.botIdx[0];
        // A bot with 100,001 coins in room 10 is expected to stop betting, so its coins stay
        // exactly the same over three seconds.
        Bot.coin[bot] = 100001;
        Play.Do("wait 3");
        Assert.Equal(100001UL, Bot.coin[bot]);
    }

    [Fact]
    public void BotsLeaveAfterTheirRoundsOrTheirSpins()
    {
        Stage stage = Play.Enter("Triple7");
        // Four round checks must empty every seat, leaving each index at -1 and each name shown as
        // "-".
        for (int round = 0; round < 4; round++) stage.bs.SetTypeCheck();
        Assert.All(stage.bs.botIdx, i => Assert.Equal(-1, i));
        Assert.All(GM._stageUi.playersName, t => Assert.Equal("-", t.text));

        stage = Play.Enter("QuickBeat");
        // The private playCount is set by reflection to 1 for seat 0. That bot is then expected to
        // leave within three seconds, and its index becomes -1.
        typeof(BotSystem).GetField("playCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(stage.bs, new float[] { 1, 0, 0, 0 });
        Play.Do("wait 3");
        Assert.Equal(-1, stage.bs.botIdx[0]);
    }
}
