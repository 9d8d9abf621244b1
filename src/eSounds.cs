/*
 * The stage sounds, as indices into the SoundManager's audioClips.
 */
public enum eSounds
{
    SPIN,
    REELSTOP,
    BET,
    WIN,
    BIGWIN,
    MEGAWIN,
    EPICWIN,
    JACKPOT,
    FIVEOFAKIND,
    FREESPIN,
    MP_SPIN,
    REWARDPOPER
}
