/*
 * Serializable wrappers of the slot's settings: BetsWrapper is one step of the bet per line.
 */
using System;

public class aSlot
{
    [Serializable]
    public class BetsWrapper
    {
        public int value;
        public bool canBet = true;
    }
}
