/*
 * These xunit tests start the game with Play.Boot, which returns the folder holding the save
 * files, then drive it with Play.Do commands and check the static state on User, Bot, JackPot, GM
 * and GameMath. Passing that folder back to Play.Boot restarts on the same saves, which is how
 * persistence and the daily bonus across restarts are checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Jobs 1 to 4: the start, saved data, the lobby and entering a stage.
public class StartTests
{
    [Fact]
    public void StartOnANewSaveCreatesTheDataDrawsMissionsAndOpensTheLobby()
    {
        string dir = Play.Boot();

        Assert.True(File.Exists(dir + "/user.bin") && File.Exists(dir + "/bot.bin") && File.Exists(dir + "/jackpot.bin"));
        Assert.Contains("scene 1 loaded", Engine.log);
        Assert.NotNull(GM.lobby);
        Assert.Equal(4, User.missionQuest.Count);
        for (int i = 0; i < 35; i++)
        {
            // The level band depends on which list holds the bot index, and botLv100 is checked
            // first. For example, an index in neither list must be level 1 to 29.
            int min = BotSystem.botLv100.Contains(i) ? 100 : BotSystem.botLv30.Contains(i) ? 30 : 1;
            int max = BotSystem.botLv100.Contains(i) ? int.MaxValue : BotSystem.botLv30.Contains(i) ? 99 : 29;
            Assert.InRange(Bot.level[i], min, max);
            Assert.True(Bot.coin[i] > 100000 && Bot.vipLevel[i] >= 1 && Bot.guestProfile[i] < GM.gm.botProfileImgs.Length);
            Assert.Equal(User.GetExp(Bot.level[i]), Bot.expNext[i]);
        }

        DateTime played = User.lastPlayDate;
        // Only a wait of 1.5 seconds separates the two reads, so lastPlayDate must be refreshed
        // while the lobby runs.
        Play.Do("wait 1.5");
        Assert.True(User.lastPlayDate > played);
    }

    [Fact]
    public void StartOnAnExistingSaveLoadsItAndKeepsTheMissions()
    {
        string dir = Play.Boot();
        User.coin = 777;
        User.SaveData();
        Bot.coin[3] = 123456;
        Bot.SaveData();
        string[] missions = User.missionQuest.Keys.ToArray();

        Play.Boot(dir);

        Assert.Equal(777UL, User.coin);
        Assert.Equal(123456UL, Bot.coin[3]);
        Assert.Equal(missions, User.missionQuest.Keys.ToArray());
    }

    [Fact]
    public void SavesRefuseAnotherTypeAndAJackpotFileWithoutEveryStake()
    {
        string dir = Play.Boot();
        BinaryFormatter f = new BinaryFormatter();
        // Each save is overwritten with the other class's serialized data, so each load must throw
        // rather than accept the wrong type.
        using (FileStream s = File.Create(dir + "/user.bin")) f.Serialize(s, new Bot.BotData());
        using (FileStream s = File.Create(dir + "/bot.bin")) f.Serialize(s, new User.UserData());
        Assert.Throws<SerializationException>(() => User.LoadData());
        Assert.Throws<SerializationException>(() => Bot.LoadData());

        ulong stake = JackPot.tdJackPot[1000];
        // The file holds entries for stake 1000 only, so LoadData must leave the earlier jackpot
        // for that stake unchanged.
        using (BinaryWriter w = new BinaryWriter(File.Create(dir + "/jackpot.bin")))
        {
            w.Write(1);
            w.Write(1000);
            w.Write(1UL);
            w.Write(1);
            w.Write(1000);
            w.Write(1UL);
        }
        JackPot.LoadData();
        Assert.Equal(stake, JackPot.tdJackPot[1000]);
    }

    [Fact]
    public void LobbyPaysTheDailyBonusToANewUserAndOnALaterDayOnly()
    {
        string dir = Play.Boot();
        // A new user is paid the day 1 bonus, shown as "50,000", and dayCount moves on to 2.
        Assert.Equal((ulong)GM.GetDaily(1), User.coin);
        Assert.Equal("50,000", GM._lobbyUi.coinTxt.text);
        Assert.Equal(2, User.dayCount);
        Assert.False(User.isUserNewbie);

        // A second boot on the same day pays nothing more.
        Play.Boot(dir);
        Assert.Equal((ulong)GM.GetDaily(1), User.coin);

        // With dayCount 5 and the bonus last paid yesterday, a boot pays GetDaily(5) and resets
        // dayCount to 1.
        User.dayCount = 5;
        User.dailyBonusDate = DateTime.Now.AddDays(-1);
        User.SaveData();
        Play.Boot(dir);
        Assert.Equal((ulong)(GM.GetDaily(1) + GM.GetDaily(5)), User.coin);
        Assert.Equal(1, User.dayCount);

        // Amounts queued in addCoinList reach User.coin within one second.
        GM.lobby.addCoinList.Add(1234);
        Play.Do("wait 1");
        Assert.Equal((ulong)(GM.GetDaily(1) + GM.GetDaily(5) + 1234), User.coin);
    }

    [Fact]
    public void ARoomButtonLoadsTheMathTablesThenTheStage()
    {
        Play.Boot();
        Play.Do("click Lobby.Btn_Room10 TrebleDia");
        // The loading screen stays up until the stage scene has loaded.
        Assert.True(GM.gm.loading.activeSelf);

        Play.Do("wait 0.2");

        Assert.Contains("scene " + (int)SceneID.TrebleDia + " loaded", Engine.log);
        Assert.False(GM.gm.loading.activeSelf);
        Assert.Equal(10, GM.stageMultiply);
        Assert.True(GameMath.normalId.Count > 0 && GameMath.jackPotId.Count > 0);
        Assert.Equal("TrebleDia", GM.slot.name);
        Assert.Equal("50,000", GM._stageUi.coinTxt.text);
        Assert.Equal("Player", GM._stageUi.nameTxt.text);
        Assert.StartsWith("50,000,", GM._stageUi.jackPotText.text);
    }
}
