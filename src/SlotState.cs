/*
 * The slot's states: a spin starts from ready or playingwins (after a win).
 */
public enum SlotState
{
    ready,
    spinning,
    calculatingwins,
    playingwins
}
