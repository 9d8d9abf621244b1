/*
 * Plays clips from audioClips on three of its five AudioSources and registers itself in
 * Option.sound so the sound button can mute it. Awake mutes every assigned source when
 * GM.isPlaySound is off, so each scene starts in the current sound setting.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public AudioSource sourceMain;
    public AudioSource sourceStop;
    public AudioSource sourceBtn;
    public AudioSource sourceTitle;
    public AudioSource sourceBG;
    
    public AudioClip[] audioClips = new AudioClip[1];

    void Awake()
    {
        Option.sound = this;

        // 배경음 재생 여부를 체크하여 음소거.
        if (!GM.isPlaySound)
        {
            if (sourceMain != null)
            {
                sourceMain.mute = true;
            }

            if (sourceStop != null)
            {
                sourceStop.mute = true;
            }

            if (sourceBtn != null)
            {
                sourceBtn.mute = true;
            }

            if (sourceTitle != null)
            {
                sourceTitle.mute = true;
            }

            if (sourceBG != null)
            {
                sourceBG.mute = true;
            }
        }
    }

    /// <summary>
    /// Stops whatever sourceMain is playing and starts clip idx; indexes at or past the array end
    /// are ignored.
    /// </summary>
    public void PlaySound(int idx)
    {
        if (idx < audioClips.Length)
        {
            if (sourceMain.isPlaying)
            {
                sourceMain.Stop();
            }

            sourceMain.clip = audioClips[idx];
            sourceMain.Play();
        }
    }

    /// <summary>
    /// Same as PlaySound, on sourceStop.
    /// </summary>
    public void StopSound(int idx)
    {
        if (idx < audioClips.Length)
        {
            if (sourceStop.isPlaying)
            {
                sourceStop.Stop();
            }

            sourceStop.clip = audioClips[idx];
            sourceStop.Play();
        }
    }

    /// <summary>
    /// Plays clip idx on sourceBtn; assigning a new clip and calling Play restarts the source.
    /// </summary>
    public void PlaySoundBtn(int idx)
    {
        if (idx < audioClips.Length)
        {
            sourceBtn.clip = audioClips[idx];
            sourceBtn.Play();
        }
    }
}
