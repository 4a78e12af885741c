/*
 * A lever that steps through Neutral, Left and Right on each Flip and shows the matching sprite
 * and flip. It can save its direction under LeverID and reports each flip to a
 * LeverPuzzleController on its parent. When an NPC is attached, the lever also speaks: its
 * dialogue and default animation triggers follow the current direction, and a right lever talks on
 * early and late flips. Start sets the sprite, and FixLeverDirection runs one second later to
 * replay any saved direction with silent flips. Reset uses the same silent flips to return to the
 * starting direction.
 */
using UnityEngine;

public class LeverFlipper : MonoBehaviour
{
    [System.Serializable]
    public enum LeverDirection { Neutral, Left, Right }
    [SerializeField] private Sprite neutralSprite;
    [SerializeField] private Sprite flippedSprite;
    [SerializeField] private LeverDirection currentDirection;
    [SerializeField] private LeverDirection correctDirection;
    /// <summary>
    /// The direction at Start, which Reset flips back to.
    /// </summary>
    private LeverDirection originalDirection;
    private bool puzzleCompleted;
    [SerializeField] private bool isRightLever;
    /// <summary>
    /// Counts every flip, including the silent ones from FixLeverDirection and Reset, and decides
    /// when the right lever talks.
    /// </summary>
    private int flipCount;
    [SerializeField] private AudioClip flipSound;
    [SerializeField] private bool saveLever;
    [SerializeField] protected string LeverID;
    /// <summary>
    /// Decides where a flip from Neutral goes: 0 means Right and 1 means Left. Leaving Right sets 1
    /// and leaving Left sets 0, so with neutral on the sequence is Right, Neutral, Left, Neutral,
    /// Right.
    /// </summary>
    private int flipDir;
    [SerializeField] private bool startNPC;
    [SerializeField] private bool ignoreFreeze;
    [SerializeField] private bool includeNeutral = true; // Determines whether the lever can be in a neutral position

    // Start is called before the first frame update
    void Start()
    {
        originalDirection = currentDirection;
        // LateUpdate and Flip use the AudioSource without a null check, so one is added here if it
        // is missing.
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
        puzzleCompleted = false;
        switch (currentDirection)
        {
            case LeverDirection.Neutral:
                GetComponent<SpriteRenderer>().sprite = neutralSprite;
                // A lever that starts in Neutral picks its first side at random.
                flipDir = Random.Range(0, 2);
                break;
            case LeverDirection.Right:
                GetComponent<SpriteRenderer>().sprite = flippedSprite;
                GetComponent<SpriteRenderer>().flipX = false;
                break;
            case LeverDirection.Left:
                GetComponent<SpriteRenderer>().sprite = flippedSprite;
                GetComponent<SpriteRenderer>().flipX = true;
                break;
        }
        Invoke("FixLeverDirection", 1);
    }

    private void LateUpdate()
    {
        GetComponent<AudioSource>().volume = SoundVolumeManager.GENERAL_VOLUME;
        // The sprite is only corrected when there is no NPC or the NPC's initiated flag is false.
        if (GetComponent<NPC>() == null || (GetComponent<NPC>() != null && !GetComponent<NPC>().initiated))
        {
            if (currentDirection == LeverDirection.Left)
            {
                if (GetComponent<SpriteRenderer>().sprite != flippedSprite || !GetComponent<SpriteRenderer>().flipX)
                {
                    GetComponent<SpriteRenderer>().sprite = flippedSprite;
                    GetComponent<SpriteRenderer>().flipX = true;
                    UpdateTalkAnimations();
                }
                else
                {
                    // When the sprite already matches, all four lever triggers are cleared on each
                    // of these frames so none stays pending in the Animator.
                    ResetIdle();
                }
            }
            else if (currentDirection == LeverDirection.Right)
            {
                if (GetComponent<SpriteRenderer>().sprite != flippedSprite || GetComponent<SpriteRenderer>().flipX)
                {
                    GetComponent<SpriteRenderer>().sprite = flippedSprite;
                    GetComponent<SpriteRenderer>().flipX = false;
                    UpdateTalkAnimations();
                }
                else
                {
                    ResetIdle();
                }
            }
            else if (currentDirection == LeverDirection.Neutral)
            {
                if (GetComponent<SpriteRenderer>().sprite != neutralSprite)
                {
                    GetComponent<SpriteRenderer>().sprite = neutralSprite;
                    UpdateTalkAnimations();
                }
                else
                {
                    ResetIdle();
                }
            }
        }
    }

    private void ResetIdle()
    {
        GetComponent<Animator>().ResetTrigger("lever_talk_neutral");
        GetComponent<Animator>().ResetTrigger("lever_idle_neutral");
        GetComponent<Animator>().ResetTrigger("lever_talk_flipped");
        GetComponent<Animator>().ResetTrigger("lever_idle_flipped");
    }

    private void FixLeverDirection()
    {
        // Repeats the sprite setup from Start so the sprite matches currentDirection before any
        // saved flips are replayed.
        switch (currentDirection)
        {
            case LeverDirection.Neutral:
                GetComponent<SpriteRenderer>().sprite = neutralSprite;
                flipDir = Random.Range(0, 2);
                break;
            case LeverDirection.Right:
                GetComponent<SpriteRenderer>().sprite = flippedSprite;
                GetComponent<SpriteRenderer>().flipX = false;
                break;
            case LeverDirection.Left:
                GetComponent<SpriteRenderer>().sprite = flippedSprite;
                GetComponent<SpriteRenderer>().flipX = true;
                break;
        }
        if (saveLever && ZPlayerPrefs.HasKey(LeverID))
        {
            LeverDirection prev = (LeverDirection)ZPlayerPrefs.GetInt(LeverID);
            // Silent flips step toward the saved direction, and each step rewrites LeverID, ending
            // on the same saved value. For example, with neutral on, saved Left and current Right
            // takes two flips: Right to Neutral, then Neutral to Left.
            while (prev != currentDirection)
            {
                // So they actually flip
                Flip(false);
            }
        }
        UpdateTalkAnimations();
    }

    private void UpdateTalkAnimations()
    {
        if (GetComponent<NPC>() != null)
        {
            foreach (NPCMessage dialouge in GetComponent<NPC>().GetDialogue())
            {
                if (currentDirection == LeverDirection.Neutral)
                {
                    dialouge.animationTrigger = "lever_talk_neutral";
                    dialouge.idleTrigger = "lever_idle_neutral";
                    // Empty messages and messages with an event use the idle trigger for both
                    // triggers, so the lever does not play its talk animation on them.
                    if (dialouge.isEmpty || dialouge.eventToPerform != null)
                    {
                        dialouge.animationTrigger = dialouge.idleTrigger;
                    }
                }
                else
                {
                    dialouge.animationTrigger = "lever_talk_flipped";
                    dialouge.idleTrigger = "lever_idle_flipped";
                    if (dialouge.isEmpty || dialouge.eventToPerform != null)
                    {
                        dialouge.animationTrigger = dialouge.idleTrigger;
                    }
                }
            }
        }
        // Left and Right share the flipped triggers; the sprite's flipX is what tells the two
        // sides apart.
        if (currentDirection == LeverDirection.Neutral)
        {
            if (GetComponent<NPC>() != null)
            {
                GetComponent<NPC>().defaultTrigger = "lever_idle_neutral";
            }
            GetComponent<Animator>().SetTrigger("lever_idle_neutral");
        }
        else
        {
            if (GetComponent<NPC>() != null)
            {
                GetComponent<NPC>().defaultTrigger = "lever_idle_flipped";
            }
            GetComponent<Animator>().SetTrigger("lever_idle_flipped");
        }
    }

    public void Reset()
    {
        // Flips silently until the starting direction returns. Without neutral, Flip never reaches
        // Neutral, so a Neutral start is skipped rather than looped on. For example, a lever that
        // started Left and is now Right, with neutral on, goes Right to Neutral to Left.
        while (currentDirection != originalDirection && (includeNeutral || originalDirection != LeverDirection.Neutral))
        {
            Flip(false);
        }
    }

    public void Flip(bool playSound = true)
    {
        if (playSound)
        {
            GetComponent<AudioSource>().PlayOneShot(flipSound);
        }
        flipCount++;
        // Every flip first sets the side sprite. A move into Neutral keeps flippedSprite here, and
        // LateUpdate swaps in neutralSprite once no conversation is running.
        GetComponent<SpriteRenderer>().sprite = flippedSprite;
        if (currentDirection == LeverDirection.Neutral)
        {
            if (flipDir == 0)
            {
                GetComponent<SpriteRenderer>().flipX = false;
                currentDirection = LeverDirection.Right;
            }
            else
            {
                GetComponent<SpriteRenderer>().flipX = true;
                currentDirection = LeverDirection.Left;
            }
        }
        else if (currentDirection == LeverDirection.Right)
        {
            flipDir = 1;
            if (includeNeutral)
            {
                currentDirection = LeverDirection.Neutral;
            }
            else
            {
                currentDirection = LeverDirection.Left;
                GetComponent<SpriteRenderer>().flipX = true;
            }
        }
        else if (currentDirection == LeverDirection.Left)
        {
            flipDir = 0;
            if (includeNeutral)
            {
                currentDirection = LeverDirection.Neutral;
            }
            else
            {
                currentDirection = LeverDirection.Right;
                GetComponent<SpriteRenderer>().flipX = false;
            }
            
        }

        if (GetComponent<NPC>() != null)
        {
            if (currentDirection == LeverDirection.Neutral)
            {
                GetComponent<NPC>().defaultTrigger = "lever_idle_neutral";
            }
            else
            {
                GetComponent<NPC>().defaultTrigger = "lever_idle_flipped";
            }
        }
        if (saveLever)
        {
            // Stored as the enum's integer value, which FixLeverDirection casts back to a
            // direction.
            ZPlayerPrefs.SetInt(LeverID, (int)currentDirection);
        }
        UpdateTalkAnimations();
        PerformLeverEvent(playSound);
        // Dialogue starts only on audible flips, so the silent replays from FixLeverDirection and
        // Reset never open a conversation.
        if (startNPC && playSound && GetComponent<NPC>() != null)
        {
            GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }

    public virtual void PerformLeverEvent(bool playSounds = true)
    {
        // Needs a parent transform. A lever whose parent has no LeverPuzzleController does nothing
        // further here.
        if (transform.parent.GetComponent<LeverPuzzleController>() != null)
        {
            // PuzzleComplete returns true only once per controller, and this lever's
            // puzzleCompleted flag also stops it from completing the puzzle a second time.
            if (transform.parent.GetComponent<LeverPuzzleController>().PuzzleComplete() && !puzzleCompleted)
            {
                puzzleCompleted = true;
                transform.parent.GetComponent<LeverPuzzleController>().CompletePuzzle();
            }
            else
            {
                // The right lever talks on audible flips 1 to 4 and from 16 on; flips 5 to 15 pass
                // quietly. This path uses its NPC without a null check, so a right lever needs an
                // NPC component.
                if (playSounds && (isRightLever && flipCount < 5 || (isRightLever && flipCount > 15)))
                {
                    // Clearing every lever trigger first leaves only the talk trigger set below
                    // pending.
                    GetComponent<Animator>().ResetTrigger("lever_talk_neutral");
                    GetComponent<Animator>().ResetTrigger("lever_idle_neutral");
                    GetComponent<Animator>().ResetTrigger("lever_talk_flipped");
                    GetComponent<Animator>().ResetTrigger("lever_idle_flipped");
                    if(!ignoreFreeze) Player2_5D.player.FreezePlayer();
                    GetComponent<NPC>().InitiateDialouge(false, true);
                    if (currentDirection == LeverDirection.Neutral)
                    {
                        GetComponent<Animator>().SetTrigger("lever_talk_neutral");
                    }
                    else
                    {
                        GetComponent<Animator>().SetTrigger("lever_talk_flipped");
                    }
                    UpdateTalkAnimations();
                }
            }
        }
    }

    public bool isCorrectDirection()
    {
        // LeverPuzzleController checks each lever through this, against the correctDirection set
        // in the inspector.
        return currentDirection == correctDirection;
    }

    public LeverDirection GetDirection()
    {
        return currentDirection;
    }

    /// <summary>
    /// Unfreezes the player, who was frozen by the talking path or by CompletePuzzle, before
    /// removing the lever.
    /// </summary>
    public void DestroyLevi()
    {
        Player2_5D.player.UnfreezePlayer();
        Destroy(this.gameObject);
    }
}
