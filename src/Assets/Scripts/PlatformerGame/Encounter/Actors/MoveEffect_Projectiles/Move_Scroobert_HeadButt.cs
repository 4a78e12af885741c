/*
 * Runs a charging headbutt. It sprints into position, shows a random letter tap as the move
 * begins, and on success or critical plays the impact, hides the prompt and deals damage. Fail is
 * left to the base move.
 */
using UnityEngine;

public class Move_Scroobert_HeadButt : FriendlyEncounterMove
{
    [Header("Head Cwush Sounds")]
    [SerializeField] private AudioClip readySound;
    [SerializeField] private AudioClip impactSound;

    public override void BeginMove() {
        // The tap prompt and ready sound start before the base BeginMove runs.
        PerformHeadButtEvent();
        base.BeginMove();
    }

    private void PerformHeadButtEvent() {
        PlaySound(readySound);
        InitiateButtonTap((KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1), DefaultTapTime);
    }

    /// <summary>
    /// Ignores the values passed in and always sprints at 5.25 with the sprint animation.
    /// </summary>
    protected override void RunToPerformPosition(float walkSpeed = 3.75F, string walkAnimation = "_walkr", string idleAnimation = "_idler") {
        base.RunToPerformPosition(5.25f, "_sprint", "_idler");
    }

    protected override void Succeed() {
        PlaySound(impactSound);
        // Hides the prompt before the base outcome handling, then applies damage last.
        buttonBox.gameObject.SetActive(false);
        base.Succeed();
        PerformDamage(true, null, 0.075f, -1, false);
    }

    protected override void Critical() {
        PlaySound(impactSound);
        buttonBox.gameObject.SetActive(false);
        base.Critical();
        PerformDamage(true, null, 0.075f, -1, false);
    }

    private void EndHeadButt() {
        EndMove();
    }

}
