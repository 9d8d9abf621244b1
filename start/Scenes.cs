/*
 * The game's scenes built in code, as their Unity scenes would hold them: scene 0 (GlobalManager and
 * its panels), the lobby and the six stages. Art and sound are blank placeholders named after what
 * they show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.MiniGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register stores one builder delegate per scene index in Engine.scenes, and each builder creates
/// its scene's GameObjects through the small helpers at the end, then puts the created objects into
/// the public fields of GM, Ads, Option, Mission, LobbyUI, StageUI, Stage and Slot that those
/// components read. StageScene builds a layout that every stage shares and adds the ranking,
/// monopoly-wheel or jackpot parts only when the stage's name is in the matching GM list. Child
/// names matter wherever other code finds objects by name, as UserInfo.Show does.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each name must parse as a SceneID, since Register and Lobby.EnterStage both pass it to
    /// Enum.Parse; a name in two of the lists would be registered twice and shown twice in the
    /// lobby.
    /// </summary>
    public static IEnumerable<string> Stages => GM.rewardStages.Concat(GM.monopolyStages).Concat(GM.jackpotStages);

    public static void Register()
    {
        Engine.scenes[(int)SceneID.START] = StartScene;
        Engine.scenes[(int)SceneID.LOBBY] = LobbyScene;
        foreach (string stage in Stages)
        {
            // The foreach variable is a fresh one on each pass, so each lambda keeps its own stage
            // name: index 3 builds with "Thor", index 7 with "QuickBeat".
            Engine.scenes[(int)Enum.Parse(typeof(SceneID), stage)] = () => StageScene(stage);
        }
    }

    static void StartScene()
    {
        GameObject root = Obj("GlobalManager");
        root.AddComponent<Canvas>();
        root.AddComponent<AudioSource>();
        GM gm = root.AddComponent<GM>();
        Mission mission = root.AddComponent<Mission>();
        Option option = root.AddComponent<Option>();
        Ads ads = root.AddComponent<Ads>();
        root.AddComponent<JackPot>();

        // The loading text starts active; Lobby.Awake hides it again when the lobby comes up.
        gm.loading = Txt("Loading", root, "Loading...").gameObject;
        gm.networkError = Txt("NetworkError", root, "Network error", false).gameObject;
        gm.userProfileImgs = Pic("UserProfile");
        // Ten sprites, Guest1 to Guest10, at indices 0 to 9; UserInfo.BotInfo indexes them by
        // Bot.guestProfile.
        gm.botProfileImgs = Enumerable.Range(1, 10).Select(i => Pic("Guest" + i)).ToArray();
        gm.audioClips = new AudioClip[] { new AudioClip { name = "Click" } };

        // The children below carry exactly the names UserInfo.Show looks for: ProfileImg and each
        // field with "_Txt" added, such as Name_Txt.
        gm.userInfo = Obj("UserInfoPanel", root, false);
        gm.userInfo.AddComponent<Obj_Close>();
        Add<Image>("ProfileImg", gm.userInfo);
        foreach (string field in new[] { "Name", "Level", "Coin", "Vip", "VipPoint", "TotalWin", "BiggestWin", "TotalSpin", "SpinWon", "SendLike", "ReceiveLike", "LikeBonus", "PlayTime" })
        {
            Txt(field + "_Txt", gm.userInfo);
        }

        ads.specialOfferPanel = Obj("SpecialOffer", root, false);
        gm.spCoinText = Tmp("Coin", ads.specialOfferPanel, "Free coins");
        // (int)POINT_TYPE.AD is 100, so the text reads "+100 VIP points".
        gm.spVipText = Txt("Vip", ads.specialOfferPanel, "+" + (int)POINT_TYPE.AD + " VIP points");
        gm.spPriceText = Txt("Price", ads.specialOfferPanel, "Watch a video");
        ads.freeCoinPanel = Obj("FreeCoin", root, false);
        ads.freeCoinText = Tmp("Coin", ads.freeCoinPanel);
        ads.pushBonusPanel = Obj("PushBonus", root, false);
        ads.pushBonusValue = Tmp("Value", ads.pushBonusPanel);
        ads.adsFailPanel = Obj("AdsFail", root, false);
        ads.adsFailText = Txt("Reason", ads.adsFailPanel);

        option.optionPanel = Obj("Option", root, false);
        option.soundOn = Txt("SoundOn", option.optionPanel, "Sound on").gameObject;
        option.soundOff = Txt("SoundOff", option.optionPanel, "Sound off", false).gameObject;
        option.signToFacebook = Obj("SignToFacebook", option.optionPanel);
        option.logOut = Obj("LogOut", option.optionPanel, false);

        mission.notiLevelUpPanel = Obj("LevelUpNoti", root, false);
        mission.notiLevelUpPanel.AddComponent<LevelUpNotiClose>();
        mission.notiLevelText = Txt("Level", mission.notiLevelUpPanel);
        mission.notiLevelBnsText = Txt("Bonus", mission.notiLevelUpPanel);
        mission.notiLevelVipText = Txt("Vip", mission.notiLevelUpPanel);
        mission.notiMissionPanel = Obj("MissionNoti", root, false);
        mission.notiMissionPanel.AddComponent<MissionNotiClose>();
        mission.notiMissionDescText = Txt("Desc", mission.notiMissionPanel);
        mission.notiMissionBnsText = Txt("Bonus", mission.notiMissionPanel);
        mission.rewardPanel = Obj("MissionReward", root, false);
        Txt("Reward", mission.rewardPanel, "All missions: 50,000");
        mission.missionPanel = Obj("Missions", root, false);
        // The four arrays are parallel: index i holds the texts and the completed marker of
        // mission row i + 1, each built in the loop below.
        mission.todoText = new Text[4];
        mission.progressText = new Text[4];
        mission.rewardText = new Text[4];
        mission.completePanel = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject row = Obj("Mission" + (i + 1), mission.missionPanel);
            mission.todoText[i] = Txt("Todo", row);
            mission.progressText[i] = Txt("Progress", row);
            mission.rewardText[i] = Txt("Reward", row);
            mission.completePanel[i] = Txt("Complete", row, "Completed", false).gameObject;
        }
        mission.allCompleteCountText = Txt("AllComplete", mission.missionPanel);
        mission.collectRefreshBtn = Add<Button>("Collect", mission.missionPanel);
        // The collect button starts disabled.
        mission.collectRefreshBtn.interactable = false;

        // The start scene gets a SoundManager of its own but no camera.
        SoundManager();
    }

    static void LobbyScene()
    {
        // Each lobby or stage load builds its own camera and SoundManager.
        MainCamera();
        SoundManager();
        GameObject root = Obj("Lobby");
        root.AddComponent<Lobby>();
        LobbyUI ui = root.AddComponent<LobbyUI>();
        ui.coinTxt = Tmp("Coin", root);
        ui.addCoin = AddCoinPrefab();
        // The room entries are plain texts with no buttons: a stage is entered through Program's
        // click command, so "click Lobby.Btn_Room10 Thor" calls EnterStage("Thor", 10).
        foreach (string stage in Stages)
        {
            Txt(stage, root, stage + ": x1 x10 x100");
        }
    }

    static void StageScene(string stageName)
    {
        MainCamera();
        Sound sound = SoundManager();
        GameObject ui = Obj("StageUI");
        StageUI s = ui.AddComponent<StageUI>();
        GameObject stageObj = Obj("Stage");
        Stage stage = stageObj.AddComponent<Stage>();
        stageObj.AddComponent<BotSystem>();

        // The slot's GameObject is named after the stage because Slot reads its own name: Draw
        // checks it against GM.jackpotStages, and JackPotHit picks the TrebleDia pools by it.
        GameObject slotObj = Obj(stageName);
        Slot slot = slotObj.AddComponent<Slot>();
        slot.sound = sound;
        // Exactly five reels in order: Slot.Spin hands outcome column i to reels[i], and
        // ReadOutcome fills five columns.
        for (int i = 1; i <= 5; i++)
        {
            slot.reels.Add(Obj("Reel" + i, slotObj));
            slot.reels[i - 1].AddComponent<SlotReel>();
        }

        GameObject bar = Obj("UserInfo", ui);
        s.coinTxt = Tmp("Coin", bar);
        s.lvTxt = Txt("Level", bar);
        s.nameTxt = Txt("Name", bar);
        s.profileImg = Add<Image>("ProfileImg", bar);
        s.lvGauge = Add<Image>("LevelGauge", bar);
        s.myReward = Txt("MyReward", bar, "0");
        s.myRank = Txt("MyRank", bar, "-");
        // Index 4 of playersWinEffect belongs to the player; the seat loop below fills 0 to 3.
        s.playersWinEffect[4] = Obj("MyWinEffect", bar, false);
        s.playersDPic = Pic("EmptySeat");
        stage.missionBtnObj = Btn("MissionBtn", ui);

        s.totalBetText = Txt("TotalBet", ui);
        s.winText = Txt("Win", ui);
        s.normalWin = Obj("NormalWin", ui, false);
        s.normalWinText = Tmp("Coin", s.normalWin);
        s.addCoin = AddCoinPrefab();
        s.freeCountText = Txt("FreeCount", ui, "0");
        s.freeSpinResult = Obj("FreeSpinResult", ui, false);
        s.freeSpinResult.AddComponent<Obj_Close>();
        s.freeSpinResultText = Tmp("Total", s.freeSpinResult);

        s.spinBtn = Btn("SpinBtn", ui);
        // A one-second press on the spin button calls Slot.ClickToAutoSpin.
        LongPressEventTrigger longPress = s.spinBtn.AddComponent<LongPressEventTrigger>();
        longPress.slot = slot;
        longPress.durationThreshold = 1f;
        longPress.onLongPress.AddListener(slot.ClickToAutoSpin);
        // These start hidden; Slot.Start's SetState(ready) then shows the button for the state.
        s.freeBtn = Btn("FreeBtn", ui, false);
        s.stopBtn = Btn("StopBtn", ui, false);
        s.autoStopBtn = Btn("AutoStopBtn", ui, false);
        s.spinExtraBtn = Btn("SpinExtraBtn", ui, false);
        s.plusBtn = Btn("PlusBtn", ui).GetComponent<Button>();
        s.minusBtn = Btn("MinusBtn", ui).GetComponent<Button>();
        s.maxBtn = Btn("MaxBtn", ui).GetComponent<Button>();
        s.buyBtn = Btn("BuyBtn", ui);

        s.effectCamera = Add<Camera>("EffectCamera", ui);
        GameObject effectWin = Obj("EffectWin", ui, false);
        s.effectWinText = Tmp("Coin", effectWin);
        // The big effect stands alone, the mega effect holds a big one inside it, and the epic
        // effect holds a mega that in turn holds a big one, each with its own three-second clip.
        GameObject bigWin = Effect("BigWin", ui, "Big", false);
        GameObject megaWin = Effect("MegaWin", ui, "Mega", false);
        Effect("BigWin", megaWin, "MegaBig");
        GameObject epicWin = Effect("EpicWin", ui, "Epic", false);
        Effect("BigWin", Effect("MegaWin", epicWin, "Mega"), "MegaBig");
        s.bigWinSkipBtn = Add<Button>("SkipBtn", bigWin);
        s.megaWinSkipBtn = Add<Button>("SkipBtn", megaWin);
        s.epicWinSkipBtn = Add<Button>("SkipBtn", epicWin);
        s.bigWinRawImg = Add<RawImage>("Video", bigWin);
        s.megaWinRawImg = Add<RawImage>("Video", megaWin);
        s.epicWinRawImg = Add<RawImage>("Video", epicWin);
        // Each particle starts inactive until Slot.PlayEffect turns it on; the durations grow with
        // the win: 4, 6 and 8 seconds, and 8 for the jackpot as well.
        s.bigWinParticle = Particle("BigWinParticle", ui, 4f, bigWin, effectWin);
        s.megaWinParticle = Particle("MegaWinParticle", ui, 6f, megaWin, effectWin);
        s.epicWinParticle = Particle("EpicWinParticle", ui, 8f, epicWin, effectWin);
        s.freeSpinEffect = Txt("FreeSpinEffect", ui, "FREE SPINS", false).gameObject;
        s.freeSpinEffect.AddComponent<FreeSpinEffectClose>();
        s.fiveofakind = Txt("FiveOfAKind", ui, "5 OF A KIND", false).gameObject;
        s.fiveofakind.AddComponent<FiveOfaKindEffectClose>();
        s.coinDrop = Obj("CoinDrop", ui, false);
        s.autoTouch = Obj("AutoTouch", ui, false);
        s.winBg = Obj("WinBg", ui, false);

        s.backToLobby = Txt("BackToLobby", ui, "Back to the lobby?", false).gameObject;
        s.rule = Txt("Rule", ui, "Lines pay equal symbols from the leftmost reel. Three or more scatters anywhere start free spins.", false).gameObject;
        s.payTablePanel = Obj("PayTable", ui, false);
        s.payTableSprite = Enumerable.Range(1, 3).Select(i => Pic("PayTable" + i)).ToArray();
        s.payTableImage = Add<Image>("Page", s.payTablePanel);
        s.payTableImage.sprite = s.payTableSprite[0];
        s.specialTimeText = Tmp("SpecialTime", ui);

        // Four bot seats, each with its own win panel and like text; the seat timers Time1 to
        // Time4 hang directly under the UI root.
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = Obj("Player" + (i + 1), ui);
            s.playersName[i] = Txt("Name", seat, "-");
            s.playersRank[i] = Txt("Rank", seat, "-");
            s.playersReward[i] = Txt("Reward", seat, "0");
            s.playersPic[i] = Add<Image>("Pic", seat);
            s.playersWin[i] = Obj("Win", seat, false);
            Txt("Big", s.playersWin[i], "BIG WIN", false);
            Txt("Mega", s.playersWin[i], "MEGA WIN", false);
            Txt("Epic", s.playersWin[i], "EPIC WIN", false);
            Txt("CoinTxt", Obj("Coin", s.playersWin[i]), "0");
            s.playersWinEffect[i] = Obj("WinEffect", seat, false);
            s.playersLike[i] = Txt("Like", seat, "LIKE", false).gameObject;
            s.gameTime[i] = Txt("Time" + (i + 1), ui, "0");
        }
        for (int i = 0; i < 3; i++) s.chasingEffect[i] = Obj("Chasing" + (i + 1), ui, false);

        s.totalReward = Txt("TotalReward", ui, "0");
        s.rewardResult = Obj("RewardResult", ui, false);
        // Only ranking stages get the five result rows, with children named ProfileImg, Name_Txt,
        // Pts_Txt and Reward_Txt.
        if (GM.rewardStages.Contains(stageName))
        {
            for (int i = 0; i < 5; i++)
            {
                s.playersResult[i] = Obj("Rank" + (i + 1), s.rewardResult, false);
                Add<Image>("ProfileImg", s.playersResult[i]);
                Txt("Name_Txt", s.playersResult[i]);
                Txt("Pts_Txt", s.playersResult[i]);
                Txt("Reward_Txt", s.playersResult[i]);
            }
        }
        // Only monopoly stages get the wheel and mpResult; everywhere else mpResult stays unset,
        // which is why Slot.ReelStopped checks it for null.
        if (GM.monopolyStages.Contains(stageName))
        {
            GameObject wheel = Obj("Wheel", s.rewardResult);
            wheel.AddComponent<PrizeWheel_MonoPoly>();
            Add<MiniGame_Controller>("Controller", wheel);
            for (int i = 0; i < 5; i++)
            {
                s.playersWheel[i] = Obj("Slice" + (i + 1), wheel, false);
                s.playersWheel[i].AddComponent<MiniGame_Reward>();
                Txt("Text", Obj("Content", s.playersWheel[i]));
                s.playersPanel[i] = Obj("Share" + (i + 1), s.rewardResult, false);
                Txt("Name", s.playersPanel[i]);
                Txt("Percent", s.playersPanel[i]);
            }
            s.totalMonoPoly = Txt("TotalMonoPoly", ui);
            s.totalMonoPolyResult = Tmp("Total", s.rewardResult);
            s.mpResult = Obj("MonoPolyResult", ui, false);
            s.mpResult.AddComponent<MonoPolyResultClose>();
            GameObject winner = Obj("Winner", s.mpResult);
            Add<Image>("ProfileImg", Obj("ProfilePic", winner));
            Txt("Name_Txt", winner);
            Txt("Reward_Txt", winner);
        }
        // Only jackpot stages get the jackpot text, its effect and an eight-second particle.
        if (GM.jackpotStages.Contains(stageName))
        {
            s.jackPotText = Txt("JackPot", ui);
            GameObject jackpotWin = Obj("JackpotWin", ui, false);
            s.jackPotEffectText = Tmp("Coin", jackpotWin);
            s.jackPotParticle = Particle("JackpotParticle", ui, 8f, Effect("Jackpot", ui, "Jackpot", false), jackpotWin);
        }
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before activation, so a child made active still stays hidden while its
        // parent is hidden.
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static Text Txt(string name, GameObject parent, string text = "", bool active = true)
    {
        Text t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    static TMP_Text Tmp(string name, GameObject parent, string text = "")
    {
        // Tmp always makes an active text; a text that must start hidden sits under a hidden
        // parent, as the coin texts under EffectWin and NormalWin do.
        TMP_Text t = Add<TMP_Text>(name, parent);
        t.text = text;
        return t;
    }

    static Sprite Pic(string name)
    {
        // A blank 1x1 texture whose name tells what the sprite would show.
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
    }

    static GameObject Btn(string name, GameObject parent, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>().sprite = Pic(name);
        // The disabled state reuses the normal sprite, while hover and press get sprites of their
        // own.
        go.AddComponent<Button>().spriteState = new SpriteState { highlightedSprite = Pic(name + "Over"), pressedSprite = Pic(name + "Pressed"), disabledSprite = Pic(name) };
        return go;
    }

    static AnimationClip Anim(GameObject go, string clipName, float length)
    {
        Animation anim = go.AddComponent<Animation>();
        anim.clip = new AnimationClip { name = clipName, length = length };
        // The clip serves both as the default clip and as a named clip, so it can be played with
        // or without its name.
        anim.AddClip(anim.clip, clipName);
        return anim.clip;
    }

    static GameObject Effect(string name, GameObject parent, string clipName, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        Anim(go, clipName, 3f);
        return go;
    }

    static GameObject Particle(string name, GameObject parent, float duration, GameObject effect, GameObject effectWin)
    {
        GameObject go = Obj(name, parent, false);
        go.AddComponent<ParticleSystem>().duration = duration;
        Paticle_Destroy pd = go.AddComponent<Paticle_Destroy>();
        pd.effect = effect;
        pd.effectWin = effectWin;
        return go;
    }

    // The popup that rolls a reward in; its animation's last event closes it.
    static GameObject AddCoinPrefab()
    {
        // The lobby and each stage build their own copy; Lobby.FixedUpdate instantiates it once
        // per payout.
        GameObject popup = Engine.Prefab(new GameObject("AddCoin"));
        popup.AddComponent<TMP_Text>();
        popup.AddComponent<AddCoin>();
        Anim(popup, "AddCoin", 1f).AddEvent(new AnimationEvent { time = 1f, functionName = "Close" });
        return popup;
    }

    static void MainCamera()
    {
        GameObject camera = Obj("Main Camera");
        // The tag is what Camera.main looks for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    static Sound SoundManager()
    {
        GameObject go = Obj("SoundManager");
        Sound sound = go.AddComponent<Sound>();
        sound.sourceMain = go.AddComponent<AudioSource>();
        sound.sourceStop = go.AddComponent<AudioSource>();
        sound.sourceBtn = go.AddComponent<AudioSource>();
        sound.sourceTitle = go.AddComponent<AudioSource>();
        sound.sourceBG = go.AddComponent<AudioSource>();
        // One clip per eSounds name, in declaration order, so all twelve values have a clip at
        // their own index.
        sound.audioClips = Enum.GetNames(typeof(eSounds)).Select(n => new AudioClip { name = n }).ToArray();
        return sound;
    }
}
