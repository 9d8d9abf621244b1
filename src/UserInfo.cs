/*
 * Fills the user-info panel (GM.gm.userInfo) with the statistics of the player, or of the bot in a
 * stage seat, and shows it. Each value goes to the panel's child of that name; the panel's close
 * button uses Obj_Close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PlayerInfo reads the statistics from User's static fields, and BotInfo reads them from one index
/// of Bot's parallel arrays; both then call Show with the same fourteen values in the same order.
/// Show needs the panel built with a child for each value, since Transform.Find returns null for a
/// missing name and the GetComponent call on it would then throw. A new statistic therefore needs a
/// parameter, an argument in both callers and a child of the matching name.
/// </summary>
public class UserInfo
{
    public static void PlayerInfo()
    {
        Show(GM.gm.userProfileImgs, User.name, User.level, User.coin, User.vipLevel, User.vipPoint, User.totalWin, User.biggestWin,
            User.totalSpin, User.spinWon, User.sendLike, User.receiveLike, User.likeBonus, User.playTime);
    }

    public static void BotInfo(int idx)
    {
        // idx is a stage seat; botIdx turns it into the bot's index in Bot's arrays, and
        // guestProfile at that index picks one of GM.gm.botProfileImgs, so its values must stay
        // inside that array.
        int i = GM.stage.bs.botIdx[idx];
        Show(GM.gm.botProfileImgs[Bot.guestProfile[i]], Bot.name[i], Bot.level[i], Bot.coin[i], Bot.vipLevel[i], Bot.vipPoint[i], Bot.totalWin[i],
            Bot.biggestWin[i], Bot.totalSpin[i], Bot.spinWon[i], Bot.sendLike[i], Bot.receiveLike[i], Bot.likeBonus[i], Bot.playTime[i]);
    }

    static void Show(Sprite profile, string name, int level, ulong coin, int vipLevel, int vipPoint, ulong totalWin, ulong biggestWin,
        int totalSpin, int spinWon, int sendLike, int receiveLike, ulong likeBonus, int playTime)
    {
        Transform panel = GM.gm.userInfo.transform;
        panel.Find("ProfileImg").GetComponent<Image>().sprite = profile;
        panel.Find("Name_Txt").GetComponent<Text>().text = name;
        panel.Find("Level_Txt").GetComponent<Text>().text = level.ToString();
        panel.Find("Coin_Txt").GetComponent<Text>().text = Currency.ConvertToString(coin);
        panel.Find("Vip_Txt").GetComponent<Text>().text = vipLevel.ToString();
        panel.Find("VipPoint_Txt").GetComponent<Text>().text = Currency.ConvertToString(vipPoint);
        panel.Find("TotalWin_Txt").GetComponent<Text>().text = Currency.ConvertToString(totalWin);
        panel.Find("BiggestWin_Txt").GetComponent<Text>().text = Currency.ConvertToString(biggestWin);
        panel.Find("TotalSpin_Txt").GetComponent<Text>().text = Currency.ConvertToString(totalSpin);
        panel.Find("SpinWon_Txt").GetComponent<Text>().text = Currency.ConvertToString(spinWon);
        panel.Find("SendLike_Txt").GetComponent<Text>().text = Currency.ConvertToString(sendLike);
        panel.Find("ReceiveLike_Txt").GetComponent<Text>().text = Currency.ConvertToString(receiveLike);
        panel.Find("LikeBonus_Txt").GetComponent<Text>().text = Currency.ConvertToString(likeBonus);
        // playTime counts seconds: 3725 shows as 01:02:05, and a day or more adds a day part, so
        // 90000 shows as 1.01:00:00.
        panel.Find("PlayTime_Txt").GetComponent<Text>().text = TimeSpan.FromSeconds(playTime).ToString();
        if (!GM.gm.userInfo.activeSelf)    GM.gm.userInfo.SetActive(true);
    }
}
