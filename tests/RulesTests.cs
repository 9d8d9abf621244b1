/*
 * Checks the game's rules by calling the public static methods directly or by one short play. Some
 * tests enter a stage first because the rolling and spin checks need its UI. The table and
 * currency tests call plain lookups without a launch.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameMath.MathType;

// Job 24: the rules as public calls of GM, User, Currency and GameMath.
public class RulesTests
{
    [Fact]
    public void ABetOfAllTheCoinsIsTakenAndLeavesZero()
    {
        // 20,000 coins meet the 20,000 bet exactly, and the Loss table pays nothing, so one spin
        // leaves 0. A second space press must start no spin, and the spin count stays 1.
        Play.Enter("Triple7", 20000);
        Play.Table(NormalMath, Play.Loss);
        Play.Spin();

        Assert.Equal(0UL, User.coin);
        Assert.Equal("0", GM._stageUi.coinTxt.text);
        Play.Spin();
        Assert.Equal(1, User.totalSpin);
    }

    [Fact]
    public void CoinsRollToTheNewAmountAndNoMoreThanTheCoinsAreTaken()
    {
        Play.Enter("Thor", 100000);
        // The amount reaches User.coin at once, while the text counts up over about a second.
        // Halfway through, the text lies strictly between the two amounts; after 1.1 s it shows
        // the new total.
        GM.IncreaseRolling(GM._stageUi.coinTxt, 50000);
        Assert.Equal(150000UL, User.coin);
        Play.Do("wait 0.5");
        Assert.InRange(ulong.Parse(GM._stageUi.coinTxt.text.Replace(",", "")), 100001UL, 149999UL);
        Play.Do("wait 0.6");
        Assert.Equal("150,000", GM._stageUi.coinTxt.text);

        // Taking 150,001 from 150,000 is expected to leave the coins unchanged.
        GM.DecreaseRolling(GM._stageUi.coinTxt, 150001);
        Assert.Equal(150000UL, User.coin);
        GM.ExpRolling(GM._stageUi.lvGauge, 0.5f);
        Play.Do("wait 1.1");
        Assert.Equal(0.5f, GM._stageUi.lvGauge.fillAmount);

        User.coin = 99;
        GM.DecreaseRolling(GM._stageUi.coinTxt, 99);
        Play.Do("wait 1.1");
        Assert.Equal("0", GM._stageUi.coinTxt.text);
    }

    [Fact]
    public void VipLevelsRiseAtTheirPoints()
    {
        Play.Boot();
        // Points add up: 999 stay short, and one more reaches level 2 with 20,000 as the next
        // mark. Then 500,000 reach level 3.
        Assert.False(User.GetVipLevelUp(999));
        Assert.True(User.GetVipLevelUp(1));
        Assert.Equal(new[] { 2, 20000 }, new[] { User.vipLevel, User.vipNextPoint });
        Assert.True(User.GetVipLevelUp(500000));
        Assert.Equal(3, User.vipLevel);
        // Each CheckVipLevelUp(0) call is expected to rise one level from points already held. It
        // rises twice, to level 5 with a next mark of 1,000,000, then reports false.
        Assert.True(GM.CheckVipLevelUp(0));
        Assert.True(GM.CheckVipLevelUp(0));
        Assert.False(GM.CheckVipLevelUp(0));
        Assert.Equal(new[] { 5, 1000000 }, new[] { User.vipLevel, User.vipNextPoint });
    }

    [Fact]
    public void DailyExpAndBonusTablesChangeAtTheirLevels()
    {
        // GetDaily gives 50,000 per day for days 1 to 5 and 0 for days 0 and 6. GetExp is the same
        // at levels 2000 and 2001, while GetBonus still rises from 1000 to 1001.
        Assert.Equal(new[] { 0, 50000, 100000, 150000, 200000, 250000, 0 }, Enumerable.Range(0, 7).Select(GM.GetDaily));
        Assert.Equal(new[] { 75, 10025, 12500, 18750, 400000, 400000 }, new[] { 1, 200, 201, 301, 2000, 2001 }.Select(User.GetExp));
        Assert.Equal(new[] { 2500, 500000, 550000, 900000, 1000000 }, new[] { 1, 200, 201, 1000, 1001 }.Select(User.GetBonus));
    }

    [Fact]
    public void CurrencyWritesFullAndShortAmounts()
    {
        Assert.Equal("1,234,567", Currency.ConvertToString(1234567));
        Assert.Equal("9,000,000,000", Currency.ConvertToString(9000000000UL));
        // Short forms keep two decimals with K, M, B or T. 1,000,000,000,000,000 gives an empty
        // string.
        Assert.Equal(new[] { "0.50K", "999.99K", "2.50M", "1.23B", "1.00T", "" },
            new double[] { 500, 999990, 2500000, 1234567890, 1000000000000, 1000000000000000 }.Select(Currency.ConvertToShort));
    }

    [Fact]
    public void MathTablesReadEveryOutcomeOfAStageInItsRows()
    {
        int loaded = 0;
        // Download is an iterator, and stepping it to the end with MoveNext runs it here without
        // the engine loop. The callback is expected to report 4.
        System.Collections.IEnumerator routine = GameMath.Download((int)SceneID.QuickBeat, true, n => loaded = n);
        while (routine.MoveNext())
        {
        }

        Assert.Equal(4, loaded);
        Assert.Equal(Enumerable.Range(1, GameMath.normalId.Count), GameMath.normalId);
        Assert.Equal(GameMath.normalId.Count * 3, GameMath.normalData.Count);
        Assert.Equal(GameMath.jackPotId.Count * 3, GameMath.jackPotData.Count);
        Assert.True(GameMath.freeId.Count > 0 && GameMath.luckyId.Count > 0);
        // Each row starts with its outcome id, as Play.Table also builds rows. So row[0] is the id
        // to look up, and row[3] is the value GetMathData must return for the arguments 1 and 3.
        int[] row = GameMath.normalData[4];
        Assert.Equal(row[3], GameMath.GetMathData(row[0], 1, 3, NormalMath));
        Assert.All(Enumerable.Range(0, 50).Select(n => GameMath.GetRandMathId(JackPotMath)), id => Assert.InRange(id, 1, GameMath.jackPotId.Count));
    }
}
