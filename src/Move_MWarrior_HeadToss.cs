using UnityEngine;

public class Move_MWarrior_HeadToss : EnemyEncounterMove
{
    [SerializeField]
    private GameObject headPrefab;

    [Header("Head Toss Sounds")]
    [SerializeField]
    private AudioClip grabHeadSound; // SFX to play when head is grabbed
    [SerializeField]
    private AudioClip throwSound; // SFX to play when head is thrown
    [SerializeField]
    private AudioClip headGrowSound; // SFX to play when head grows

    // Upon beginning the attack, set a target and focus on them
    public override void BeginMove()
    {
        // currentFriendlyTarget must already be set when the move begins. It is also used for the
        // head's target and for the custom position.
        Focus(currentFriendlyTarget);

        base.BeginMove();
    }

    // Instantiate the Mantarang
    public void TossHead()
    {
        GameObject newHead = Instantiate(headPrefab, transform.position + transform.up * 1.5f, Quaternion.identity);

        // If the thrower uses a SpriteColorUpdater, the head gets one copied from it and its
        // interpolater is turned off. Otherwise both objects must have a
        // CharacterSpriteInterpolater.
        if (GetComponent<SpriteColorUpdater>() != null)
        {
            newHead.AddComponent<SpriteColorUpdater>();
            newHead.GetComponent<SpriteColorUpdater>().baseSprite = newHead.GetComponent<SpriteRenderer>().sprite;
            if (newHead.GetComponent<CharacterSpriteInterpolater>() != null)
                newHead.GetComponent<CharacterSpriteInterpolater>().enabled = false;
            newHead.GetComponent<SpriteColorUpdater>().CopyComponent(GetComponent<SpriteColorUpdater>(), true);
        }
        else
        {
            newHead.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0f);
            newHead.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
            newHead.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }

        newHead.GetComponent<MantarangHead>().Initiate(this, currentFriendlyTarget, baseDamage);
        newHead.transform.parent = transform;
        // Set after parenting, so the -90 degree z turn is relative to the thrower.
        newHead.transform.localEulerAngles = new Vector3(0, 0, -90);
    }

    // Custom position calculation for the Bridge Party Member Warrior
    protected override Vector3 GetCustomPosition()
    {
        int index = currentFriendlyTarget.partyMemberOrder;
        // x is one unit left of the target's slot under the encounter's child at index 2, y is the
        // thrower's and z is the target's. partyMemberOrder must be a valid child index there.
        return new Vector3(EncounterController.currentEncounter.transform.GetChild(2).GetChild(index).position.x - 1, transform.position.y, currentFriendlyTarget.transform.position.z);
    }

    // End it when Mantarang Animation finishes
    public void EndHeadTossMove()
    {
        // Focus is released before the move ends.
        UnFocus();
        EndMove();
    }

    private void PlayHeadGrow()
    {
        PlaySound(headGrowSound);
    }

    private void PlayThrowSound()
    {
        PlaySound(throwSound);
    }

    private void PlayHeadGrab()
    {
        PlaySound(grabHeadSound);
    }
}
