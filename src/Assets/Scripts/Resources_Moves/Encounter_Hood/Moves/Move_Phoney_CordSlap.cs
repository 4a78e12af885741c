/*
 * Aims a cord at the target's center before the base move starts and prompts a random letter tap.
 * On success or critical, it plays the impact sound and deals damage before the base handling.
 */
using UnityEngine;

public class Move_Phoney_CordSlap : FriendlyEncounterMove
{
    [SerializeField]
    private Transform cord;

    [Header("Cord Slap Sounds")]
    [SerializeField]
    private AudioClip beginSnd;
    [SerializeField]
    private AudioClip impactSnd;

    public override void BeginMove()
    {
        // Unit vector from the cord to the enemy's center point, centerHeight along its up axis.
        Vector3 finalCordPos = ((currentEnemyTarget.transform.position + (currentEnemyTarget.transform.up * currentEnemyTarget.centerHeight)) - cord.transform.position).normalized;

        cord.transform.up = finalCordPos;
        // Keeps only the local z rotation, so the cord turns in its parent's plane.
        cord.transform.localEulerAngles = new Vector3(0, 0, cord.transform.localEulerAngles.z);

        PlaySound(beginSnd);

        base.BeginMove();
    }

    private void InitiateCordSlapEvent()
    {
        InitiateButtonTap((KeyCode)Random.Range(97, 123), DefaultTapTime);
    }

    protected override void Succeed()
    {
        PlaySound(impactSnd);
        base.PerformDamage(true, null, 0.075f);
        base.Succeed();
    }

    protected override void Critical()
    {
        PlaySound(impactSnd);
        base.PerformDamage(true, null, 0.075f);
        base.Critical();
    }

    private void EndCableSlap()
    {
        EndMove();
    }
}
