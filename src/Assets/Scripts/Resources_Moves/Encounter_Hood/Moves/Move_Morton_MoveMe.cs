/*
 * Adds sounds to the base move flow and provides private steps for a random A-to-Z tap prompt, an
 * impact that plays a sound and deals damage, and ending the move.
 */
using UnityEngine;

public class Move_Morton_MoveMe : FriendlyEncounterMove
{
    [Header("Move Me Sounds")]
    [SerializeField]
    private AudioClip jumpSnd;
    [SerializeField]
    private AudioClip impactSnd;
    public override void BeginMove()
    {
        PlaySound(jumpSnd);
        base.BeginMove();
    }

    private void PerformMoveMeEvent()
    {
        InitiateButtonTap((KeyCode)Random.Range(97, 123), DefaultTapTime);
    }

    private void PerformMoveMeDamage()
    {
        PlaySound(impactSnd);
        base.PerformDamage(true, null, 0.15f);
    }

    private void EndMoveMe()
    {
        EndMove();
    }

}
