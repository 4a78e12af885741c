/*
 * States implement Process, which acts each frame, and GetNextState, which picks the state for the
 * next frame.
 */
using UnityEngine;

public abstract class CompanionFollowerState
{
    public abstract void Process(CompanionFollower companion);
    public abstract CompanionFollowerState GetNextState(GameObject companion);
}
