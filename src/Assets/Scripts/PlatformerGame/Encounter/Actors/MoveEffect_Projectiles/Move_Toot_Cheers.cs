/*
 * Runs a healing move. It walks into position using the left-facing animations and prompts a
 * random letter tap. On success or critical it plays the clink with a small camera shake and
 * triggers the success animation. PerformHeal heals the friendly target and removes all of its
 * debuffs.
 */
using UnityEngine;

public class Move_Toot_Cheers : FriendlyEncounterMove
{
    [SerializeField]
    private int healAmount;

    [Header("Cheers Sounds")]
    [SerializeField] private AudioClip beginSound;
    [SerializeField] private AudioClip pourSound;
    [SerializeField] private AudioClip clinkSound;

    private void PerformCheersEvent() {
        InitiateButtonTap((KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1), DefaultTapTime);
    }

    public override void BeginMove() {
        base.BeginMove();
    }

    /// <summary>
    /// Keeps the caller's walk speed but swaps in the left-facing walk and idle animations.
    /// </summary>
    protected override void RunToPerformPosition(float walkSpeed = 3.75F, string walkAnimation = "_walkr", string idleAnimation = "_idler") {
        base.RunToPerformPosition(walkSpeed, "_walkl", "_idlel");
    }

    /// <summary>
    /// Does not call the base Succeed. It only plays feedback, restores the animator speed and
    /// records that the outcome was not critical.
    /// </summary>
    protected override void Succeed() {
        PlaySound(clinkSound);
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.075f, false);
        GetComponent<Animator>().speed = 1f;
        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);
        critical = false;
    }

    /// <summary>
    /// Same as Succeed except that it sets critical to true.
    /// </summary>
    protected override void Critical() {
        PlaySound(clinkSound);
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.075f, false);
        GetComponent<Animator>().speed = 1f;
        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);
        critical = true;
    }

    private void PerformHeal() {
        // Heals by a fixed 40 and then clears every debuff on the friendly target.
        currentFriendlyTarget.Heal(40f, true);
        currentFriendlyTarget.GetComponent<ModifierController>().RemoveAllDebuffs();
    }

    private void PlayPourSound() {
        PlaySound(pourSound);
    }

    private void EndCheers() {
        EndMove();
    }

    private void PlayStartSound() {
        PlaySound(beginSound);
    }

}
