/*
 * Drives missions and the level-up notice through whole spins and clicks with xUnit. The Quests
 * helper replaces the user's missions with chosen kinds. Each test then enters a stage with a
 * starting balance or boots to the lobby, often fixes the reel outcome with Play.Table, and acts
 * with Play.Spin or Play.Do and waits. It then asserts on mission progress, the notice panels and
 * texts in Mission.mission, and User.coin.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameMath.MathType;

// Jobs 17 and 18: missions, their notices and rewards, and the level-up notice.
public class MissionTests
{

    /// <summary>
    /// All three dictionaries are cleared first so only the given kinds remain; each gets the same
    /// target count, no progress and a reward of 10000.
    /// </summary>
    static void Quests(int count, params string[] kinds)
    {
        User.missionQuest.Clear();
        User.missionPlay.Clear();
        User.missionReward.Clear();
        foreach (string kind in kinds)
        {
            User.missionQuest[kind] = count;
            User.missionPlay[kind] = 0;
            User.missionReward[kind] = 10000;
        }
    }

    [Fact]
    public void EveryKindOfPlayCountsTowardItsMission()
    {
        Stage stage = Play.Enter("Triple7", 10000000);
        // A target of a billion keeps every mission from completing, so progress only counts up.
        Quests(1000000000, "spin", "freeSpin", "like", "winCoin", "bigWin", "winCount", "singleWin", "freeVideo");
        stage.bigWinEnabler = true;
        Play.Spin();
        Play.Do("key Space");
        Play.Do("wait 3");
        Play.Table(NormalMath, Play.Scatter);
        Play.Spin();
        Play.Do("click Stage.Btn_PlayerLike 0");
        Play.Do("click Ads.Btn_ShowAds");

        int win = (int)User.totalWin;
        // Progress is read in the key order of missionQuest and matched against the kinds in the
        // order given to Quests: two spins, one free spin, one like and so on, with both winCoin
        // and singleWin equal to the total won.
        Assert.Equal(new[] { 2, 1, 1, win, 1, 1, win, 1 }, User.missionQuest.Keys.Select(k => User.missionPlay[k]));
    }

    [Fact]
    public void ACompletedMissionShowsItsNoticeAndPaysItsReward()
    {
        Play.Enter("Thor", 1000000);
        Play.Table(NormalMath, Play.Loss);
        Quests(1, "spin", "like", "bigWin", "freeVideo");
        Play.Spin();
        Play.Do("wait 2");

        Assert.True(Mission.mission.notiMissionPanel.activeSelf);
        Assert.Equal("Hit Spins mission completed.", Mission.mission.notiMissionDescText.text);
        Assert.Equal("10,000", Mission.mission.notiMissionBnsText.text);
        // The test expects the spin to cost 20000 and the loss table to pay nothing, so the
        // balance is the start less one bet plus the 10000 reward; only the spin mission reaches
        // its count of 1.
        Assert.Equal(1000000UL - 20000 + 10000, User.coin);

        Play.Do("click MissionNotiClose.Close");
        Assert.False(Mission.mission.notiMissionPanel.activeSelf || Mission.mission.isMissionNotiBusy);
    }

    [Fact]
    public void AllFourDoneAreCollectedForTheRewardAndFourNewMissions()
    {
        Stage stage = Play.Enter("Monkey", 1000000);
        Quests(1, "spin", "like", "winCount", "freeVideo");
        // Three missions are already marked complete, so the spin finishes the fourth and the next
        // notice becomes the all-complete message.
        User.missionComplete.AddRange(new[] { "like", "winCount", "freeVideo" });
        Play.Table(NormalMath, Play.Loss);
        Play.Spin();
        Play.Do("wait 1.5");
        Play.Do("click MissionNotiClose.Close");
        Play.Do("wait 1.5");
        Assert.Equal("All mission completed. / Check your mission panel.", Mission.mission.notiMissionDescText.text.Replace("\n", " / "));
        Assert.True(stage.isMissionBtnBlink);

        Play.Do("click Stage.Btn_OpenMission");
        Assert.Equal("4/4", Mission.mission.allCompleteCountText.text);
        Assert.True(Mission.mission.collectRefreshBtn.interactable);
        Play.Do("click Mission.Btn_MissionCollect");
        Assert.True(Mission.mission.rewardPanel.activeSelf);
        ulong coin = User.coin;
        Play.Do("click Mission.Btn_RewardOkay");
        Play.Do("wait 1");

        // Collecting all four pays 50000 and draws four new missions, clearing the completed list
        // and the mission button's blink.
        Assert.Equal(coin + 50000, User.coin);
        Assert.Equal(4, User.missionQuest.Count);
        Assert.Empty(User.missionComplete);
        Assert.False(stage.isMissionBtnBlink);
        Assert.Equal("0/4", Mission.mission.allCompleteCountText.text);
    }

    [Fact]
    public void AllFourDoneInTheLobbyAreCollectedThere()
    {
        Play.Boot();
        Quests(1, "spin", "like", "winCount", "freeVideo");
        User.missionComplete.AddRange(new[] { "spin", "like", "winCount" });
        // In the lobby the ad button finishes freeVideo, the only mission not yet complete.
        Play.Do("click Ads.Btn_ShowAds");
        Play.Do("wait 1.5");
        Play.Do("click MissionNotiClose.Close");
        Play.Do("wait 1.5");
        Assert.Equal("50,000", Mission.mission.notiMissionBnsText.text);

        Play.Do("click Mission.Btn_OpenMission");
        Play.Do("click Mission.Btn_MissionCollect");
        ulong coin = User.coin;
        Play.Do("click Mission.Btn_RewardOkay");
        Play.Do("wait 1");

        Assert.Equal(coin + 50000, User.coin);
        Assert.Equal(4, User.missionQuest.Count);
        Assert.DoesNotContain(Engine.log, l => l.StartsWith("exception"));
    }

    [Fact]
    public void NewMissionsAreFourDifferentKindsOfAllEight()
    {
        Play.Boot();
        HashSet<string> drawn = new HashSet<string>();
        // New missions are drawn 200 times so that every one of the eight kinds is expected to
        // turn up at least once, while each draw must hold four distinct kinds.
        for (int n = 0; n < 200; n++)
        {
            User.missionQuest.Clear();
            User.missionPlay.Clear();
            User.missionReward.Clear();
            Mission.mission.GetNewMission();
            Assert.Equal(4, User.missionQuest.Keys.Distinct().Count());
            drawn.UnionWith(User.missionQuest.Keys);
        }
        Assert.Equal(8, drawn.Count);
    }

    [Fact]
    public void ALevelUpShowsItsNoticeAndPaysItsBonus()
    {
        Play.Enter("Triple7", 1000000);
        Play.Table(NormalMath, Play.Loss);
        // With exp at 90, the test expects one spin to reach level 2, paying 5000 coins and 5 VIP
        // points on top of the 20000 bet.
        User.exp = 90;
        Play.Spin();
        Play.Do("wait 1");

        Assert.True(Mission.mission.notiLevelUpPanel.activeSelf && Mission.mission.isLevelUpNotiBusy);
        Assert.Equal(new[] { "2", "5,000", "5 pts" }, new[] { Mission.mission.notiLevelText.text, Mission.mission.notiLevelBnsText.text, Mission.mission.notiLevelVipText.text });
        Assert.Equal("2", GM._stageUi.lvTxt.text);
        Assert.Equal(5, User.vipPoint);
        Assert.Equal(1000000UL - 20000 + 5000, User.coin);

        Play.Do("click LevelUpNotiClose.Close");
        Assert.False(Mission.mission.notiLevelUpPanel.activeSelf || Mission.mission.isLevelUpNotiBusy);
    }

    [Fact]
    public void TheLevelUpNoticeWaitsWhileBothNoticesAreBusy()
    {
        Stage stage = Play.Enter("Triple7", 1000000);
        Play.Table(NormalMath, Play.Loss);
        // With both notices marked busy and the mission panel shown, the level-up notice must
        // wait; closing the mission notice lets it appear within 0.1 s.
        Mission.mission.isLevelUpNotiBusy = Mission.mission.isMissionNotiBusy = true;
        Mission.mission.notiMissionPanel.SetActive(true);
        User.exp = 95;
        Play.Spin();
        Assert.True(stage.isLevelUpNotiNotShowing);
        Assert.False(Mission.mission.notiLevelUpPanel.activeSelf);

        Play.Do("click MissionNotiClose.Close");
        Play.Do("wait 0.1");
        Assert.True(Mission.mission.notiLevelUpPanel.activeSelf);
        Assert.False(stage.isLevelUpNotiNotShowing);
    }
}
