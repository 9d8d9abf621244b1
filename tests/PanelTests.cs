/*
 * Drives the stage and global panels through Play's command strings and checks the active flags,
 * texts and sprites the game objects show afterwards. Each test starts a fresh launch with
 * Play.Enter or Play.Boot, so statics in User, Bot and GM begin from their launch values.
 * Engine.log records sounds, scene loads, opened links and quits, and several tests search it. The
 * profile, the pay table, the lobby prompt, the options, the rewarded ads and GM's shared buttons
 * each get their own test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static GameMath.MathType;

// Jobs 16 and 19 to 23: user info, pay table and rules, back to the lobby, options, rewarded ads, GM's buttons.
public class PanelTests
{
    /// <summary>
    /// Reads one named Text child of the shared user info panel. The player's profile and a bot's
    /// profile both fill this same panel, so the test reads it again after each click.
    /// </summary>
    static string Info(string field)
    {
        return GM.gm.userInfo.transform.Find(field).GetComponent<Text>().text;
    }

    [Fact]
    public void ProfileButtonsShowThePlayersAndABotsStatistics()
    {
        // 1234567 coins are chosen so the expected text shows both thousands separators,
        // "1,234,567".
        Stage stage = Play.Enter("Triple7", 1234567);
        User.totalSpin = 12;
        Play.Do("click Stage.Btn_OpenUserInfo");
        Assert.True(GM.gm.userInfo.activeSelf);
        Assert.Equal(new[] { "Player", "1", "1,234,567", "12" }, new[] { Info("Name_Txt"), Info("Level_Txt"), Info("Coin_Txt"), Info("TotalSpin_Txt") });
        Assert.Equal(GM.gm.userProfileImgs, GM.gm.userInfo.transform.Find("ProfileImg").GetComponent<Image>().sprite);

        // This is the bot in seat 0, as an index into Bot's parallel arrays. The second click must
        // show its name, level, coins and guest picture.
        int bot = stage.bs.botIdx[0];
        Play.Do("click Stage.Btn_OpenOtherUserInfo 0");
        Assert.Equal(new[] { Bot.name[bot], Bot.level[bot].ToString(), Currency.ConvertToString(Bot.coin[bot]) }, new[] { Info("Name_Txt"), Info("Level_Txt"), Info("Coin_Txt") });
        Assert.Equal(GM.gm.botProfileImgs[Bot.guestProfile[bot]], GM.gm.userInfo.transform.Find("ProfileImg").GetComponent<Image>().sprite);

        Play.Do("click Obj_Close.Close UserInfoPanel");
        Assert.False(GM.gm.userInfo.activeSelf);
        // With seat 3 emptied, a click on that seat is expected to leave the panel closed.
        stage.bs.DeleteBot(3);
        Play.Do("click Stage.Btn_OpenOtherUserInfo 3");
        Assert.False(GM.gm.userInfo.activeSelf);
    }

    [Fact]
    public void PayTablePagesTurnBothWaysAndTheRulePanelOpensAndCloses()
    {
        Play.Enter("Thor");
        Image page = GM._stageUi.payTableImage;
        // Pages wrap both ways. One Next from the first page gives PayTable2, and two Prevs then
        // go to page 1 and round to PayTable3.
        Play.Do("click Stage.Btn_OpenPayTable");
        Play.Do("click Stage.Btn_NextPayTable");
        Assert.Equal("PayTable2", page.sprite.name);
        Play.Do("click Stage.Btn_PrevPayTable");
        Play.Do("click Stage.Btn_PrevPayTable");
        Assert.Equal("PayTable3", page.sprite.name);
        Play.Do("click Stage.Btn_ClosePayTable");
        Assert.False(GM._stageUi.payTablePanel.activeSelf);
        // Reopening starts again at the first page, so one Next gives PayTable2, not the page that
        // was left open.
        Play.Do("click Stage.Btn_OpenPayTable");
        Play.Do("click Stage.Btn_NextPayTable");
        Assert.Equal("PayTable2", page.sprite.name);

        Play.Do("click Stage.Btn_OpenGameRule");
        Assert.True(GM._stageUi.rule.activeSelf);
        Play.Do("click Stage.Btn_CloseGameRule");
        Assert.False(GM._stageUi.rule.activeSelf);
    }

    [Fact]
    public void EscapeAsksToLeaveNoStaysAndPageDownYesGoesToTheLobby()
    {
        Play.Enter("Monkey", 500000);
        // Escape opens the back-to-lobby prompt, and No must close it while the stage stays
        // loaded.
        Play.Do("key Escape");
        Assert.True(GM._stageUi.backToLobby.activeSelf);
        Play.Do("click Stage.Btn_BackToLobby_No");
        Assert.False(GM._stageUi.backToLobby.activeSelf);
        Assert.NotNull(GM.stage);

        // PageDown opens the same prompt. Yes is expected to load scene 1 within 0.1 s, set
        // GM.lobby, hide the loading panel and show the coins kept from the stage.
        Play.Do("key PageDown");
        Play.Do("click Stage.Btn_BackToLobby_Yes");
        Play.Do("wait 0.1");

        Assert.Contains("scene 1 loaded", Engine.log);
        Assert.NotNull(GM.lobby);
        Assert.False(GM.gm.loading.activeSelf);
        Assert.Equal("500,000", GM._lobbyUi.coinTxt.text);
    }

    [Fact]
    public void OptionsToggleTheSoundOfEverySourceAndOpenTheRateAndSupportPages()
    {
        Play.Enter("Blazing7");
        Play.Do("click Stage.Btn_OpenOption");
        Assert.True(Option.option.optionPanel.activeSelf);
        // Sound off mutes all five sources and keeps every "sound:" line out of the log for a
        // whole spin. Pressing the button again unmutes them.
        Play.Do("click Option.Btn_SoundOnOff");
        Assert.False(GM.isPlaySound);
        Assert.True(new[] { Option.sound.sourceMain, Option.sound.sourceStop, Option.sound.sourceBtn, Option.sound.sourceTitle, Option.sound.sourceBG }.All(s => s.mute));
        Assert.True(Option.option.soundOff.activeSelf);
        Play.Spin();
        Assert.DoesNotContain(Engine.log, l => l.StartsWith("sound:"));
        Play.Do("click Option.Btn_SoundOnOff");
        Assert.True(GM.isPlaySound && !Option.sound.sourceMain.mute);

        // Rate opens the store page and also closes the options panel. That is why options are
        // reopened before Support and again before the close check.
        Play.Do("click Option.Btn_Rate");
        Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.MelvaLin.SocialVegasSlots", Engine.log);
        Assert.False(Option.option.optionPanel.activeSelf);
        Play.Do("click Stage.Btn_OpenOption");
        Play.Do("click Option.Btn_Support");
        Assert.Contains("open url: mailto:help@melvalin.example", Engine.log);
        Play.Do("click Stage.Btn_OpenOption");
        Play.Do("click Option.Btn_Close");
        Assert.False(Option.option.optionPanel.activeSelf);
    }

    [Fact]
    public void AWatchedAdFromTheSpecialOfferPaysVipScaledCoinsAndPoints()
    {
        Play.Enter("TrebleDia", 10000);
        // The video mission starts at 0 of 5, so the watched ad can be seen to add exactly one.
        User.missionPlay["freeVideo"] = 0;
        User.missionQuest["freeVideo"] = 5;
        // The 10,000 coins are below the 20,000 total bet, and the space press is expected to
        // bring up the special offer.
        Play.Spin();
        Assert.True(Ads.ads.specialOfferPanel.activeSelf);

        Play.Do("click Ads.Btn_ShowAds");
        Assert.False(Ads.ads.specialOfferPanel.activeSelf);
        Assert.True(Ads.ads.freeCoinPanel.activeSelf);
        // The reward must be one of 500,000, 600,000 and so on up to 2,000,000: Range(5, 16)
        // yields 5 to 20, and each is multiplied by 100,000.
        Assert.Contains(Ads.ads.freeCoin, Enumerable.Range(5, 16).Select(v => (uint)(v * 100000)));
        Assert.Equal((int)POINT_TYPE.AD, User.vipPoint);
        Assert.Equal(1, User.missionPlay["freeVideo"]);
        // The balance is checked only after the close and a one second wait. It must be the
        // starting 10,000 plus the drawn reward.
        Play.Do("click Ads.Btn_AdsResultClose");
        Play.Do("wait 1");
        Assert.Equal(10000UL + Ads.ads.freeCoin, User.coin);
        Assert.False(Ads.ads.freeCoinPanel.activeSelf);
    }

    [Theory]
    [InlineData("skipped", "The ad was skipped before reaching the end.")]
    [InlineData("failed", "The ad failed to be shown or you saw all ads.")]
    public void ASkippedOrFailedAdShowsTheFailurePanel(string viewer, string reason)
    {
        Play.Enter("QuickBeat");
        Play.Do("click Stage.Btn_OpenSpecialOffer");
        // The ad command sets how the next ad ends before Show is clicked. Each case must show its
        // own message and no coin panel.
        Play.Do("ad " + viewer);
        Play.Do("click Ads.Btn_ShowAds");

        Assert.True(Ads.ads.adsFailPanel.activeSelf);
        Assert.Equal(reason, Ads.ads.adsFailText.text);
        Assert.False(Ads.ads.freeCoinPanel.activeSelf);
        Play.Do("click Ads.Btn_AdsFailClose");
        Assert.False(Ads.ads.adsFailPanel.activeSelf);
        Play.Do("click Stage.Btn_OpenSpecialOffer");
        Play.Do("click Ads.Btn_CloseSpecialOffer");
        Assert.False(Ads.ads.specialOfferPanel.activeSelf);
    }

    [Fact]
    public void GlobalButtonsClickSoundRetryTheStartAndExit()
    {
        Play.Boot();
        Play.Do("click GM.Btn_PlaySound 0");
        Assert.Contains("sound: Click", Engine.log);
        // With sound off, the same button must log nothing. The log is cleared first so earlier
        // lines do not count.
        GM.isPlaySound = false;
        Engine.log.Clear();
        Play.Do("click GM.Btn_PlaySound 0");
        Assert.Empty(Engine.log);

        // The first GM is kept so the test can check that the retry builds a new one. The retry
        // must log scene 0 and then scene 1, in that order.
        GM first = GM.gm;
        Play.Do("click GM.Btn_NetworkErrorRetry");
        Play.Do("wait 0.1");
        Assert.Equal(new[] { "scene 0 loaded", "scene 1 loaded" }, Engine.log.Where(l => l.StartsWith("scene")));
        Assert.NotSame(first, GM.gm);
        Assert.NotNull(GM.lobby);

        // Exit is expected to set Engine.quit.
        Play.Do("click GM.Btn_NetworkErrorExit");
        Assert.True(Engine.quit);
    }
}
