/*
 * The monopoly round's prize wheel: Stage.MonoPolyGameOver sets winner to the slice of the drawn
 * winner, and the wheel's round lands there.
 */
using I2.MiniGames;
using UnityEngine;

public class PrizeWheel_MonoPoly : PrizeWheel
{
    [HideInInspector] public int winner = 0;

    public override int PickSlice()
    {
        return winner;
    }
}
