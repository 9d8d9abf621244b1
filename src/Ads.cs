/*
 * Runs rewarded video ads and turns a fully watched ad into a coin reward. The first instance
 * registers itself in the static ads field and survives scene loads, because the static result
 * callback reaches the panels and freeCoin only through it. Btn_ShowAds plays the video.
 * HandleShowResult then either rolls a VIP-scaled amount into freeCoin and opens the reward panel,
 * or opens the failure panel with a reason. Btn_AdsResultClose appends freeCoin to the current
 * lobby or stage addCoinList, where an AddCoin popup later shows it and rolls it into the coin
 * counter.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using TMPro;
using System;

public class Ads : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; HandleShowResult needs it to be set before any ad finishes.
    /// </summary>
    public static Ads ads;

    public GameObject specialOfferPanel;

    public GameObject freeCoinPanel;
    public TMP_Text freeCoinText;

    public GameObject pushBonusPanel;
    public TMP_Text pushBonusValue;

    public GameObject adsFailPanel;
    public Text adsFailText;

    /// <summary>
    /// Holds the last reward rolled by HandleShowResult until Btn_AdsResultClose queues it; nothing
    /// here resets it after queuing.
    /// </summary>
    [HideInInspector] public uint freeCoin;

    static readonly string androidId = "YOUR_ANDROID_GAME_ID";
    static readonly string iosId = "YOUR_IOS_GAME_ID";
    static readonly string videoId = "rewardedVideo";

    private void Awake()
    {
        // A later instance leaves ads unchanged, so the first one stays the active handler.
        if (!ads)
        {
            ads = this;
            DontDestroyOnLoad(this);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // On any other platform Initialize is never called.
        if (Application.platform == RuntimePlatform.Android)
        {
            Advertisement.Initialize(androidId);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Advertisement.Initialize(iosId);
        }
    }

    public void Btn_ShowAds()
    {
        // When no video is ready, the button does nothing and shows no message.
        if (Advertisement.IsReady(videoId))
        {
            if (specialOfferPanel.activeSelf == true)
            {
                specialOfferPanel.SetActive(false);
            }

            ShowOptions options = new ShowOptions();
            // The callback runs once the ad closes and receives Finished, Skipped or Failed.
            options.resultCallback = HandleShowResult;
            Advertisement.Show(videoId, options);
        }
    }

    public void Btn_AdsResultClose()
    {
        if (freeCoinPanel.activeSelf == true)
        {
            freeCoinPanel.SetActive(false);
        }

        // Lobby takes precedence if both exist; if neither exists, the reward is not queued.
        if (GM.lobby != null)
        {
            GM.lobby.addCoinList.Add(freeCoin);
        }
        else if (GM.stage != null)
        {
            GM.stage.addCoinList.Add(freeCoin);
        }
    }

    public void Btn_CloseSpecialOffer()
    {
        if (specialOfferPanel.activeSelf == true)
        {
            specialOfferPanel.SetActive(false);
        }
    }

    public void Btn_AdsFailClose()
    {
        if (adsFailPanel.activeSelf == true)
        {
            adsFailPanel.SetActive(false);
        }
    }

    static void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Mission.FreeVideo();
                User.GetVipLevelUp((int)POINT_TYPE.AD);

                System.Random rand = new System.Random();
                // Next(1, 101) returns 1 to 100 inclusive, so each branch below covers exactly its
                // commented share; for example, percent 30 falls in 28–35 and gives value 10.
                int percent = rand.Next(1, 101);

                int value = 0;

                if (percent >= 1 && percent <= 3) // 3%
                {
                    value = 5;
                }
                else if (percent >= 4 && percent <= 7) // 4%
                {
                    value = 6;
                }
                else if (percent >= 8 && percent <= 13) // 6%
                {
                    value = 7;
                }
                else if (percent >= 14 && percent <= 19) // 6%
                {
                    value = 8;
                }
                else if (percent >= 20 && percent <= 27) // 8%
                {
                    value = 9;
                }
                else if (percent >= 28 && percent <= 35) // 8%
                {
                    value = 10;
                }
                else if (percent >= 36 && percent <= 43) // 8%
                {
                    value = 11;
                }
                else if (percent >= 44 && percent <= 51) // 8%
                {
                    value = 12;
                }
                else if (percent >= 52 && percent <= 59) // 8%
                {
                    value = 13;
                }
                else if (percent >= 60 && percent <= 67) // 8%
                {
                    value = 14;
                }
                else if (percent >= 68 && percent <= 75) // 8%
                {
                    value = 15;
                }
                else if (percent >= 76 && percent <= 81) // 6%
                {
                    value = 16;
                }
                else if (percent >= 82 && percent <= 87) // 6%
                {
                    value = 17;
                }
                else if (percent >= 88 && percent <= 93) // 6%
                {
                    value = 18;
                }
				else if (percent >= 94 && percent <= 97) // 4%
                {
                    value = 19;
                }
				else if (percent >= 98 && percent <= 100) // 3%
                {
                    value = 20;
                }

                // Example: value 10 at vipLevel 2 gives 10 × 100000 × 2 = 2,000,000 coins; the
                // product is computed as int before the cast to uint.
                ads.freeCoin = (uint)(value * 100000 * User.vipLevel);
                ads.freeCoinText.text = Currency.ConvertToString(ads.freeCoin);

                if (ads.freeCoinPanel.activeSelf == false)
                {
                    ads.freeCoinPanel.SetActive(true);
                }
                break;

            // Skipped and Failed give no reward and leave freeCoin unchanged.
            case ShowResult.Skipped:
                ads.adsFailText.text = "The ad was skipped before reaching the end.";
                if (ads.adsFailPanel.activeSelf == false)
                {
                    ads.adsFailPanel.SetActive(true);
                }
                break;

            case ShowResult.Failed:
                ads.adsFailText.text = "The ad failed to be shown or you saw all ads.";
                if (ads.adsFailPanel.activeSelf == false)
                {
                    ads.adsFailPanel.SetActive(true);
                }
                break;
        }
    }
}
