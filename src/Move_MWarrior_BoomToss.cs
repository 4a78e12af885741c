/*
 * Picks two party members at random and focuses the first. It then spawns a boomerang just above
 * the thrower, passes it both targets and the move's base damage, and parents it to the thrower.
 * The sprite setup depends on whether the thrower has a SpriteColorUpdater: without one, the
 * boomerang copies the thrower's interpolation value; with one, the boomerang's interpolater is
 * turned off.
 */
using UnityEngine;

public class Move_MWarrior_BoomToss : EnemyEncounterMove
{
    [SerializeField]
    private GameObject boomerangPrefab;

    private FriendlyEncounterActor targetA;
    private FriendlyEncounterActor targetB;

    [Header("Boom Toss Sounds")]
    [SerializeField]
    private AudioClip grabSound;
    [SerializeField]
    private AudioClip tossSound;
    [SerializeField]
    private AudioClip catchSound;

    // Upon beginning the attack, set a target and focus on them
    public override void BeginMove()
    {
        // The two draws are independent, so targetA and targetB may be the same member;
        // friendlyTeam must be non-empty for either index to be valid.
        targetA = EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];
        targetB = EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];

        Focus(targetA);

        base.BeginMove();
    }

    // Instantiate the Mantarang
    public void TossBoomerang()
    {
        GameObject newHead = Instantiate(boomerangPrefab, transform.position + transform.up * 1.5f, Quaternion.identity);

        if (GetComponent<SpriteColorUpdater>() == null)
        {
            // Starting at 0 and then setting the thrower's current value makes the new boomerang
            // match the thrower's sprite interpolation immediately.
            newHead.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0f);
            newHead.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
            newHead.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }
        else
        {
            newHead.GetComponent<CharacterSpriteInterpolater>().enabled = false;
        }
        

        newHead.GetComponent<MantarangBoomerang>().Initiate(this, targetA, targetB, baseDamage);
        // Parenting after Initiate makes the boomerang move with the thrower's transform from then
        // on.
        newHead.transform.parent = transform;
    }

    // End it when Mantarang Animation finishes
    public void EndBoomerangMove()
    {
        EndMove();
    }
    private void PlayGrabSound()
    {
        PlaySound(grabSound);
    }

    public void PlayCatchSound()
    {
        PlaySound(catchSound);
    }
    private void PlayTossSound()
    {
        PlaySound(tossSound);
    }
}
