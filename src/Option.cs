/*
 * Runs the options panel and its buttons: showing and hiding the panel, switching all game sound
 * on or off, and opening the store rating page or a support mail. The first instance registers as
 * Option.option and survives scene loads. Sound state lives in GM.isPlaySound, and the sound
 * button mutes the five AudioSources of the Sound that stored itself in Option.sound, so a Sound
 * must have run Awake before that button is used. trigger tracks whether the panel is open and
 * flips with every button that shows or hides it.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Option : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static Option option;
    /// <summary>
    /// Set by Sound.Awake; the Sound that woke last is the one muted.
    /// </summary>
    public static Sound sound;

    public GameObject optionPanel;
    public GameObject soundOff;
    public GameObject soundOn;
    public GameObject signToFacebook;
    public GameObject logOut;

    /// <summary>
    /// True while the panel counts as open; OpenOption and Btn_Close toggle on this flag rather
    /// than on the panel's own active state.
    /// </summary>
    [HideInInspector] public bool trigger = false;

    /// <summary>
    /// Support mail address opened by Btn_Support.
    /// </summary>
    readonly string email = "help@melvalin.example";
    /// <summary>
    /// Store pages for Btn_Rate, one per platform.
    /// </summary>
    readonly string aos_rateUrl = "https://play.google.com/store/apps/details?id=com.MelvaLin.SocialVegasSlots";
    readonly string ios_rateUrl = "https://itunes.com/apps/com.MelvaLin.SocialVegasSlots";

    void Awake()
    {
        if (!option)
        {
            option = this;
            // Keeps the registered instance across scene changes.
            DontDestroyOnLoad(this);
        }
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Toggles the panel and, on every call, sets the sound icons to match GM.isPlaySound, so they
    /// are right even if sound changed elsewhere.
    /// </summary>
    public void OpenOption()
    {
        if (!trigger)
        {
            if (!optionPanel.activeSelf)
            {
                optionPanel.SetActive(true);
            }

            trigger = true;
        }
        else
        {
            if (optionPanel.activeSelf)
            {
                optionPanel.SetActive(false);
            }

            trigger = false;
        }

        if (GM.isPlaySound)
        {
            if (soundOff.activeSelf)
            {
                soundOff.SetActive(false);
            }

            if (!soundOn.activeSelf)
            {
                soundOn.SetActive(true);
            }
        }
        else
        {
            if (soundOn.activeSelf)
            {
                soundOn.SetActive(false);
            }

            if (!soundOff.activeSelf)
            {
                soundOff.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same toggle as OpenOption, without the icon update.
    /// </summary>
    public void Btn_Close()
    {
        if (!trigger)
        {
            if (!optionPanel.activeSelf)
            {
                optionPanel.SetActive(true);
            }

            trigger = true;
        }
        else
        {
            if (optionPanel.activeSelf)
            {
                optionPanel.SetActive(false);
            }

            trigger = false;
        }
    }

    /// <summary>
    /// Flips GM.isPlaySound, mutes or unmutes every non-null source on the registered Sound, and
    /// sets the icons to the new state.
    /// </summary>
    public void Btn_SoundOnOff()
    {
        if (GM.isPlaySound)
        {
            if (soundOn.activeSelf)
            {
                soundOn.SetActive(false);
            }

            if (!soundOff.activeSelf)
            {
                soundOff.SetActive(true);
            }
            
            GM.isPlaySound = false;
            if (sound.sourceMain != null)
            {
                sound.sourceMain.mute = true;
            }

            if (sound.sourceStop != null)
            {
                sound.sourceStop.mute = true;
            }

            if (sound.sourceBtn != null)
            {
                sound.sourceBtn.mute = true;
            }

            if (sound.sourceTitle != null)
            {
                sound.sourceTitle.mute = true;
            }

            if (sound.sourceBG != null)
            {
                sound.sourceBG.mute = true;
            }
        }
        else
        {
            if (soundOff.activeSelf)
            {
                soundOff.SetActive(false);
            }

            if (!soundOn.activeSelf)
            {
                soundOn.SetActive(true);
            }

            GM.isPlaySound = true;
            if (sound.sourceMain != null)
            {
                sound.sourceMain.mute = false;
            }

            if (sound.sourceStop != null)
            {
                sound.sourceStop.mute = false;
            }

            if (sound.sourceBtn != null)
            {
                sound.sourceBtn.mute = false;
            }

            if (sound.sourceTitle != null)
            {
                sound.sourceTitle.mute = false;
            }

            if (sound.sourceBG != null)
            {
                sound.sourceBG.mute = false;
            }
        }
    }

    /// <summary>
    /// Hides the panel if it is shown, keeping trigger in step, then opens the store page;
    /// platforms other than Android and iOS open nothing.
    /// </summary>
    public void Btn_Rate()
    {
        if (optionPanel.activeSelf)
        {
            optionPanel.SetActive(false);
            trigger = !trigger;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(aos_rateUrl);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(ios_rateUrl);
        }
    }

    /// <summary>
    /// Hides the panel as Btn_Rate does, then opens the default mail app through a mailto address.
    /// </summary>
    public void Btn_Support()
    {
        if (optionPanel.activeSelf)
        {
            optionPanel.SetActive(false);
            trigger = !trigger;
        }

        Application.OpenURL("mailto:" + email);
    }
}
