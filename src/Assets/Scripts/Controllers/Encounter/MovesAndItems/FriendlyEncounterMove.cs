/*
 * Drives one friendly party member's move in a turn-based encounter, from choosing a target
 * through the walk-up, a timed key-press window and the damage, to the walk back. Update calls
 * UpdateMove each frame, which acts on four phase flags set in sequence. preparingSelection moves
 * a cursor over targets until Space or Escape. preparingMove walks to movePositionVector, and
 * performingMove reads the input window armed by InitiateButtonTap or InitiateButtonMash.
 * goingBack returns to the start and ends the turn. PrepareTargetSelection starts the chain,
 * confirming calls PrepareMove, EndMove switches to the return walk, and cooldowns are saved per
 * party slot in ZPlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a FriendlyEncounterActor, Animator, AudioSource, SpriteRenderer and ModifierController
/// on the same GameObject, since nearly every method fetches them with GetComponent.
/// </summary>
public class FriendlyEncounterMove : MonoBehaviour
{
    [SerializeField]
    private string moveName;
    [SerializeField]
    private MOVE_TYPE moveType;
    [SerializeField]
    private EVENT_TYPE eventType;
    /// <summary>
    /// Chooses which formula PrepareMove uses for movePositionVector, and is also passed to the
    /// battle camera when the move starts.
    /// </summary>
    [SerializeField]
    protected MOVE_POSITION movePosition;
    /// <summary>
    /// Animator trigger names built in Start from moveName.
    /// </summary>
    protected string introAnimationTrigger;
    protected string succeedAnimationTrigger;
    protected string failAnimationTrigger;
    /// <summary>
    /// Phase flags read by UpdateMove; each is checked separately, so more than one step can run in
    /// the same frame.
    /// </summary>
    protected bool preparingSelection = false;
    protected bool preparingMove = false;
    protected bool goingBack = false;
    protected bool performingMove = false;
    /// <summary>
    /// Prompt showing the key to press; UpdatePlayerEvent reads input only while it is active, so
    /// hiding it closes the input window.
    /// </summary>
    [SerializeField]
    protected GameObject buttonBox;
    Vector3 friendlyPos;
    Vector3 centerPos;
    Vector3 enemyPos;
    /// <summary>
    /// Where the actor stood when Start ran; RunToStartPosition walks back here.
    /// </summary>
    protected Vector3 startPositionVector;
    /// <summary>
    /// Walk-up destination, recomputed by PrepareMove every time a move starts.
    /// </summary>
    protected Vector3 movePositionVector;
    /// <summary>
    /// Damage for a normal success; PerformDamage may temporarily replace both damage fields and
    /// writes the originals back before it returns.
    /// </summary>
    [SerializeField]
    protected int baseDamage;
    [SerializeField]
    protected int criticalDamage;
    /// <summary>
    /// Total shown by GetTotalCooldown; the running count is kept in currentCooldown.
    /// </summary>
    [SerializeField]
    private int cooldown;
    /// <summary>
    /// Enemy picked during selection; PrepareMove positions against it and PerformDamage uses it
    /// when no target is passed.
    /// </summary>
    protected EnemyEncounterActor currentEnemyTarget;
    /// <summary>
    /// Slot index within the current enemy row: 0 to 2 in the front row, 0 to 1 in the back row as
    /// the selection methods use it.
    /// </summary>
    private int enemySelectionIndex = 0;
    protected FriendlyEncounterActor currentFriendlyTarget;
    private int friendlySelectionIndex = 0;
    /// <summary>
    /// Besides timing, this value sets the critical threshold in UpdatePlayerEvent and the x offset
    /// for the Center position in PrepareMove.
    /// </summary>
    public const float DefaultTapTime = 1.75f;
    public const float DefaultCritTime = 0.65f;
    protected float walkUpSpeed = 3.5f;
    /// <summary>
    /// Idle pause at the perform position before BeginMove fires; restored to 0.1 each time it runs
    /// out.
    /// </summary>
    private float moveDelay = 0.1f;
    private int currentCooldown = 0;
    protected bool critical = false;
    /// <summary>
    /// 0 selects the front enemy row, 1 the back row.
    /// </summary>
    private int currentRow;
    /// <summary>
    /// Seconds left in the current input window; UpdatePlayerEvent counts it down.
    /// </summary>
    private float tapTime;
    /// <summary>
    /// Key the player must press, set by InitiateButtonTap or InitiateButtonMash.
    /// </summary>
    private KeyCode tapKey;

    public int GetTotalCooldown()
    {
        return cooldown;
    }

    /// <summary>
    /// Caches the start position and builds the trigger names. Only three position kinds are worked
    /// out here; Enemy, Center_Enemy and Custom need a chosen target or an override, and
    /// PrepareMove recomputes every kind anyway.
    /// </summary>
    void Start()
    {
        if (GetComponent<ObjectShaker>() != null)
        {
            gameObject.AddComponent<ObjectShaker>();
        }
        startPositionVector = transform.position;
        switch (movePosition)
        {
            case MOVE_POSITION.Center:
                movePositionVector = new Vector3(EncounterController.currentEncounter.transform.position.x - 2.75f, transform.position.y, EncounterController.currentEncounter.transform.GetChild(0).GetChild(0).transform.position.z);
                break;
            case MOVE_POSITION.Friendly:
                movePositionVector = new Vector3(startPositionVector.x + 0.6f, transform.position.y, transform.position.z);
                break;
            case MOVE_POSITION.Center_Player:
                movePositionVector = new Vector3(0, transform.position.y, -1.12f);
                break;
        }
        // For a moveName of "Slam" the triggers are move_slam_intro, move_slam_succeed and
        // move_slam_fail, so the Animator's trigger names must match that form.
        introAnimationTrigger = "move_" + moveName.ToLower() + "_intro";
        succeedAnimationTrigger = "move_" + moveName.ToLower() + "_succeed";
        failAnimationTrigger = "move_" + moveName.ToLower() + "_fail";
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so the roll is 1 to 100: a chanceAmount of 40
    /// succeeds 40 times in 100, 0 never succeeds and 100 or more always does.
    /// </summary>
    public bool RollChance(int chanceAmount)
    {
        return Random.Range(1, 101) <= chanceAmount;
    }

    void Update()
    {
        UpdateMove();
    }

    /// <summary>
    /// Fades every teammate except target. UnFocus runs first so a teammate faded by an earlier
    /// Focus does not stay faded when the target changes.
    /// </summary>
    public void Focus(FriendlyEncounterActor target)
    {
        UnFocus();
        foreach (FriendlyEncounterActor teamMember in EncounterController.currentEncounter.friendlyTeam)
        {
            if (teamMember != target)
            {
                teamMember.fading = true;
            }
        }
    }

    /// <summary>
    /// Fixed key per party slot for one-key mode: slot 0 gives A, 1 gives D, 2 gives S, and any
    /// other slot falls back to D.
    /// </summary>
    public KeyCode GetCharacterKey()
    {
        if (GetComponent<FriendlyEncounterActor>().partyMemberOrder == 1)
        {
            return KeyCode.D;
        }
        else if (GetComponent<FriendlyEncounterActor>().partyMemberOrder == 0)
        {
            return KeyCode.A;
        }
        else if (GetComponent<FriendlyEncounterActor>().partyMemberOrder == 2)
        {
            return KeyCode.S;
        }
        return KeyCode.D;
    }

    public void UnFocus()
    {
        foreach (FriendlyEncounterActor teamMember in EncounterController.currentEncounter.friendlyTeam)
        {
            teamMember.fading = false;
        }
    }

    /// <summary>
    /// If preparingMove and goingBack are both set, the walk-up runs first and clears goingBack, so
    /// the walk back is skipped that frame.
    /// </summary>
    protected void UpdateMove()
    {
        if (preparingMove)
        {
            RunToPerformPosition();
        }
        if (goingBack)
        {
            RunToStartPosition();
        }
        if (performingMove)
        {
            UpdatePlayerEvent();
        }
        if(preparingSelection)
        {
            ProcessSelectionMode();
        }
    }

    /// <summary>
    /// Starts the cooldown when a special attack is confirmed and saves it under the slot key; slot
    /// 1, for example, writes "1_cooldown". The special attack sets 4 and the figurine then removes
    /// one, giving 3. The figurine decrement applies whether or not the 4 was set.
    /// </summary>
    public void ResetCooldown()
    {
        if (this == GetComponent<FriendlyEncounterActor>().specialAttack)
        {
            currentCooldown = 4;
        }
        if (GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.TimmyQuickFigurine)
        {
            currentCooldown--;
        }

        ZPlayerPrefs.SetInt(GetComponent<FriendlyEncounterActor>().partyMemberOrder + "_cooldown", currentCooldown);
    }

    /// <summary>
    /// Overwrites the running count and saves it under the same slot key as ResetCooldown.
    /// </summary>
    public void SetCooldown(int amount)
    {
        currentCooldown = amount;
        ZPlayerPrefs.SetInt(GetComponent<FriendlyEncounterActor>().partyMemberOrder + "_cooldown", currentCooldown);
    }

    public int GetCooldown()
    {
        return currentCooldown;
    }

    /// <summary>
    /// Counts down one turn and never goes below zero; the value is saved even when it was already
    /// zero.
    /// </summary>
    public void DecreaseCooldown()
    {
        if (currentCooldown > 0)
        {
            currentCooldown--;
        }
        ZPlayerPrefs.SetInt(GetComponent<FriendlyEncounterActor>().partyMemberOrder + "_cooldown", currentCooldown);
    }

    /// <summary>
    /// Reads input for the window armed by InitiateButtonTap or InitiateButtonMash. The Custom
    /// event type has no case here, so no input is read for it.
    /// </summary>
    private void UpdatePlayerEvent()
    {
        switch (eventType)
        {
            case EVENT_TYPE.Tap_Single:
                if (buttonBox.activeInHierarchy)
                {
                    // The correct key is checked before anyKeyDown, so pressing any other key
                    // counts as a failure rather than being ignored.
                    if (Input.GetKeyDown(tapKey))
                    {
                        buttonBox.SetActive(false);
                        // tapTime counts down from hitTime, so more time left means an earlier
                        // press. The threshold is 1.75 minus a random 0.25 to 0.75, so a critical
                        // needs between 1.0 and 1.5 seconds left. Example: hitTime 1.75 and a
                        // press after 0.3 s leaves 1.45; a random 0.5 makes the threshold 1.25, so
                        // the press is critical. A hitTime of 1.0 or less can never give a
                        // critical.
                        if (tapTime > (DefaultTapTime - UnityEngine.Random.Range(0.25f, 0.75f)))
                        {
                            Critical();
                        }
                        else
                        {
                            Succeed();
                        }
                        // The same success sound plays for Critical and for Succeed.
                        GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetMoveSucceedSound());
                    }
                    else if (Input.anyKeyDown)
                    {
                        GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetMoveFailSound());
                        buttonBox.SetActive(false);
                        Fail();
                    }
                    else
                    {
                        // No key was pressed this frame, so the window shrinks; running out is
                        // handled the same way as a wrong key.
                        tapTime -= Time.deltaTime;
                        if (tapTime <= 0f)
                        {
                            GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetMoveFailSound());
                            buttonBox.SetActive(false);
                            Fail();
                        }
                    }
                }
                break;

            // Each correct press calls Succeed again, replaying the succeed trigger and the camera
            // shake, and wrong keys are ignored. The window closes only on timeout, which calls
            // EndMove directly.
            case EVENT_TYPE.Mash:
                if (buttonBox.activeInHierarchy)
                {
                    if (Input.GetKeyDown(tapKey))
                    {
                        Succeed();
                    }
                    tapTime -= Time.deltaTime;
                    if (tapTime <= 0f)
                    {
                        buttonBox.SetActive(false);
                        EndMove();
                    }
                }
                break;
        }
    }

    public string GetMoveName()
    {
        return moveName;
    }

    /// <summary>
    /// Runs after the target is confirmed. The destination is computed here because Enemy and
    /// Center_Enemy depend on currentEnemyTarget. The method then fades non-target enemies, may
    /// abort through Existential_Crisis, points the camera, clears stale triggers and sets
    /// preparingMove so UpdateMove starts the walk.
    /// </summary>
    public virtual void PrepareMove()
    {
        switch (movePosition)
        {
            case MOVE_POSITION.Center:
                // x is 1.75 (DefaultTapTime) left of the encounter's centre, and z is taken from
                // the encounter's first child's first child.
                movePositionVector = new Vector3(EncounterController.currentEncounter.transform.position.x - DefaultTapTime, transform.position.y, EncounterController.currentEncounter.transform.GetChild(0).GetChild(0).transform.position.z);
                break;
            case MOVE_POSITION.Friendly:
                movePositionVector = new Vector3(startPositionVector.x + 0.6f, transform.position.y, transform.position.z);
                break;
            case MOVE_POSITION.Center_Player:
                movePositionVector = new Vector3(EncounterController.currentEncounter.transform.GetChild(0).GetChild(0).position.x + 1.4f, transform.position.y, EncounterController.currentEncounter.transform.GetChild(0).GetChild(0).transform.position.z);
                break;
            case MOVE_POSITION.Enemy:
                // Stands 0.75 left of the point on the target's BoxCollider nearest the actor; a
                // nearest x of 4.0 puts the actor at 3.25. The target needs a BoxCollider.
                movePositionVector = new Vector3(currentEnemyTarget.GetComponent<BoxCollider>().ClosestPoint(transform.position).x - 0.75f, transform.position.y, currentEnemyTarget.transform.position.z);
                break;
            case MOVE_POSITION.Center_Enemy:
                movePositionVector = new Vector3(EncounterController.currentEncounter.transform.position.x, transform.position.y, currentEnemyTarget.transform.position.z);
                break;
            case MOVE_POSITION.Custom:
                // Derived moves choose this spot by overriding GetCustomPosition.
                movePositionVector = GetCustomPosition();
                break;
        }

        // Only single-target move types fade the other enemies; Area and friendly moves leave them
        // all visible. EndMove clears the fading on every enemy.
        if (this.moveType == MOVE_TYPE.Melee || this.moveType == MOVE_TYPE.Projectile)
        {
            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.GetAllEnemyActors())
            {
                if (actor != currentEnemyTarget)
                {
                    actor.fading = true;
                }
            }
        }
        // 40% chance: the actor takes 5 damage and EndMove runs before preparingMove is set. The
        // goingBack walk then starts from the start position itself, so the turn ends with no
        // attack.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Existential_Crisis) && UnityEngine.Random.Range(1, 101) <= 40)
        {
            GetComponent<FriendlyEncounterActor>().TakeDamage(5f, 0.15f);
            EndMove();
            return;
        }
        EncounterController.currentEncounter.battleCam.TargetActor(movePosition, currentEnemyTarget);
        // Triggers left over from an earlier use of this move would make the Animator jump ahead,
        // so all three are cleared before the walk.
        GetComponent<Animator>().ResetTrigger(introAnimationTrigger);
        GetComponent<Animator>().ResetTrigger(succeedAnimationTrigger);
        GetComponent<Animator>().ResetTrigger(failAnimationTrigger);
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
        {
            GetComponent<ModifierController>().EnableKudos();
        }
        // Set last so that no walk starts when the modifier check above has already ended the
        // move.
        preparingMove = true;
    }

    /// <summary>
    /// Moves toward movePositionVector by walkSpeed units per second each frame. Arrival is judged
    /// on positions rounded to 0.01, and moveDelay must then run out before the move begins.
    /// Overrides can pass a different speed or animation suffixes.
    /// </summary>
    protected virtual void RunToPerformPosition(float walkSpeed = 3.75f, string walkAnimation = "_walkr", string idleAnimation = "_idler")
    {
        goingBack = false;
        // DisableAllHighlights does not reset the acting member's layer or spotlight, so that
        // happens here once the selection darkness has fully faded.
        if (EncounterController.currentEncounter.battleDarkness.GetComponent<SpriteRenderer>().color.a <= 0f)
        {
            GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            GetComponent<FriendlyEncounterActor>().mySpotlightMask.gameObject.SetActive(false);
        }
        // Trigger names are the lower-cased GameObject name plus the suffix; an object named
        // Friendo, for example, uses friendo_walkr.
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + walkAnimation);
        transform.position = Vector3.MoveTowards(transform.position, movePositionVector, Time.deltaTime * walkSpeed);
        if (roundedVec(transform.position) == roundedVec(movePositionVector))
        {
            GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + walkAnimation);
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + idleAnimation);
            if (gameObject.name.Equals("Friendo"))
            {
                GetComponent<Animator>().SetTrigger("stop");
            }
            // About 0.1 s of idle at the spot before BeginMove; the delay is restored afterwards
            // for the next move.
            moveDelay -= Time.deltaTime;
            if (moveDelay <= 0f)
            {
                preparingMove = false;
                performingMove = true;
                moveDelay = 0.1f;
                // Pause stays blocked for the rest of the move and is allowed again in
                // RunToStartPosition when the turn ends.
                PauseController_2D.canPause = false;
                BeginMove();
            }
        }
    }

    /// <summary>
    /// Walks back to startPositionVector and, on arrival, closes the turn. Health is rechecked on
    /// every present actor in both enemy rows and the party, then ProcessDeaths runs, and only
    /// after that EndTurn. The walk is held in place while the narrator is reading.
    /// </summary>
    private void RunToStartPosition()
    {
        // Cancels any pending walk-up so the two walks do not both move the actor.
        preparingMove = false;
        if (EncounterController.narratorReading)
        {
            return;
        }
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");
        transform.position = Vector3.MoveTowards(transform.position, startPositionVector, Time.deltaTime * walkUpSpeed);
        if (roundedVec(transform.position) == roundedVec(startPositionVector))
        {
            GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkl");
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idler");
            if (gameObject.name.Equals("Friendo"))
            {
                GetComponent<Animator>().SetTrigger("stop");
            }
            goingBack = false;
            GetComponent<SpriteRenderer>().flipX = false;
            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamFront)
            {
                if (actor != null)
                {
                    actor.CheckHealth();
                }
            }
            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamBack)
            {
                if (actor != null)
                {
                    actor.CheckHealth();
                }
            }
            foreach (FriendlyEncounterActor actor in EncounterController.currentEncounter.friendlyTeam)
            {
                if (actor != null)
                {
                    actor.CheckHealth();
                }
            }
            EncounterController.currentEncounter.ProcessDeaths();
            transform.GetComponent<FriendlyEncounterActor>().EndTurn();
            // Releases the modifier-view lock set when the selection was confirmed and the pause
            // block set on arrival at the perform position.
            ModifierController.modifierViewLocked = false;
            PauseController_2D.canPause = true;
        }
    }

    /// <summary>
    /// Runs once when the walk-up delay ends. It clears the idle trigger, and for Friendo the stop
    /// trigger, both set on arrival, so that only the intro trigger is left pending.
    /// </summary>
    public virtual void BeginMove()
    {
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idler");
        if (gameObject.name.Equals("Friendo"))
        {
            GetComponent<Animator>().ResetTrigger("stop");
        }
        GetComponent<Animator>().SetTrigger(introAnimationTrigger);
    }

    /// <summary>
    /// Leaves the performing phase and starts the walk back by setting goingBack; the turn itself
    /// ends later in RunToStartPosition. It also undoes Focus, the enemy fading and the Kudos
    /// state, clears leftover triggers and sends the camera home.
    /// </summary>
    public virtual void EndMove()
    {
        UnFocus();
        performingMove = false;
        GetComponent<Animator>().ResetTrigger(introAnimationTrigger);
        GetComponent<Animator>().ResetTrigger(succeedAnimationTrigger);
        GetComponent<Animator>().ResetTrigger(failAnimationTrigger);
        EncounterController.currentEncounter.battleCam.GoHome();
        goingBack = true;

        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
        {
            GetComponent<ModifierController>().DisableKudos();
        }

        foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.GetAllEnemyActors())
        {
            actor.fading = false;
        }
    }

    /// <summary>
    /// Does nothing in this class; derived moves may override it.
    /// </summary>
    public virtual void PerformPlayerEvent()
    {

    }

    /// <summary>
    /// Default for MOVE_POSITION.Custom is the current position, so the actor arrives at once and
    /// only moveDelay passes before BeginMove.
    /// </summary>
    protected virtual Vector3 GetCustomPosition()
    {
        return this.transform.position;
    }

    /// <summary>
    /// Restarts the Animator that InitiateButtonTap froze and plays the succeed animation; critical
    /// is cleared so a later PerformDamage uses baseDamage.
    /// </summary>
    protected virtual void Succeed()
    {
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.15f, false);
        GetComponent<Animator>().speed = 1f;
        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);
        critical = false;
    }

    /// <summary>
    /// Same animation as Succeed with a stronger camera shake. It sets critical so PerformDamage
    /// uses criticalDamage, and the flag stays set until the next Succeed.
    /// </summary>
    protected virtual void Critical()
    {
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.25f, false);
        GetComponent<Animator>().speed = 1f;
        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);
        critical = true;
    }

    /// <summary>
    /// Applies this move's hit to targetActor, which defaults to currentEnemyTarget. A
    /// uniqueBaseDamage other than -1 replaces both base and critical damage for this call only.
    /// ignoreCritical makes the damage branches use the base value even after a critical.
    /// </summary>
    public virtual void PerformDamage(bool canEndMove = true, EnemyEncounterActor targetActor = null, float enemyShakeAmount = 0.075f, int uniqueBaseDamage = -1, bool ignoreCritical = false)
    {
        if (targetActor == null)
        {
            targetActor = currentEnemyTarget;
        }
        // Dumb_And_Dizzy gives a 50% chance of a plain miss. This return comes before the damage
        // fields are overwritten, so nothing needs restoring.
        if (UnityEngine.Random.Range(1, 101) <= 50 && GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Dumb_And_Dizzy))
        {
            targetActor.ReceiveMiss();
            return;
        }
        // uniqueBaseDamage writes into the serialized fields, so the originals are saved here and
        // written back on both exits below.
        int baseDamageTemp = baseDamage;
        int critDamageTemp = criticalDamage;
        if (uniqueBaseDamage != -1)
        {
            baseDamage = uniqueBaseDamage;
            criticalDamage = uniqueBaseDamage;
        }
        // Damage is value × Kudos factor (2 or 1) × pearCakeBonus + equipBonus. Example: base 10
        // with Kudos and PearCake and no bonus gives 10 × 2 × 2 + 0 = 40.
        int equipBonus = 0;
        float pearCakeBonus = 1;
        if (GetComponent<FriendlyEncounterActor>().basicAttack == this && GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.Sa)
        {
            equipBonus = 5;
        }
        // Coin is checked across the whole party, and when it applies it replaces the Sa bonus of
        // 5 with 2 instead of adding to it.
        if (GetComponent<FriendlyEncounterActor>().basicAttack == this & PartyManager.MemberEquipped(EquipmentManager.EquipmentList.Coin))
        {
            equipBonus = 2;
        }
        // Adds 12 for each applied modifier, so three modifiers give 36. Sa and this item sit in
        // the same currentEquipment slot and never combine, but a Coin bonus of 2 can be added on
        // top.
        if (GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.TheDodecahedron)
        {
            foreach (Modifier modifier in GetComponent<ModifierController>().appliedModifiers)
            {
                equipBonus += 12;
            }
        }
        if (GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.PearCake)
        {
            pearCakeBonus = 2f;
        }

        // Unconditional_Love: when the target is this actor's lover, the formula heals the target
        // instead. The hit sounds, Positive_Attitude recoil and Sa splash are then skipped.
        if (GetComponent<ModifierController>().GetLover() != null && GetComponent<ModifierController>().GetLover() == targetActor && GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Unconditional_Love))
        {
            if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
            {
                if (critical && !ignoreCritical )
                {
                    targetActor.Heal((criticalDamage * 2 * pearCakeBonus + equipBonus), false);
                }
                else
                {
                    targetActor.Heal((baseDamage * 2 * pearCakeBonus + equipBonus), false);
                }
            }
            else
            {
                if (critical)
                {
                    targetActor.Heal((criticalDamage * pearCakeBonus + equipBonus), false);
                }
                else
                {
                    targetActor.Heal((baseDamage * pearCakeBonus + equipBonus), false);
                }
            }
            baseDamage = baseDamageTemp;
            criticalDamage = critDamageTemp;
            return;
        }
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
        {
            if (critical && !ignoreCritical)
            {
                GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetStrongHitSound());
                targetActor.TakeDamage((criticalDamage * 2 * pearCakeBonus + equipBonus), 0.4f);
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetWeakHitSound());
                targetActor.TakeDamage((baseDamage * 2 * pearCakeBonus + equipBonus), 0.3f);
            }
        }
        else
        {
            if (critical && !ignoreCritical)
            {
                GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetStrongHitSound());
                targetActor.TakeDamage((criticalDamage * pearCakeBonus + equipBonus), enemyShakeAmount);
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetWeakHitSound());
                targetActor.TakeDamage((baseDamage * pearCakeBonus + equipBonus), enemyShakeAmount);
            }
        }

        // Positive_Attitude on the target sends half of the non-critical, non-Kudos formula back
        // to the attacker. A base of 10 with no bonuses gives 5, and the amount is the same after
        // a critical.
        if (targetActor.GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Positive_Attitude))
        {
            GetComponent<FriendlyEncounterActor>().TakeDamage(((baseDamage * pearCakeBonus) + equipBonus) / 2, 0.15f);
        }

        // Sa on a basic attack also deals 1 damage to one random other non-null teammate; if there
        // is none, nothing happens.
        if (GetComponent<FriendlyEncounterActor>().basicAttack == this && GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.Sa)
        {
            List<FriendlyEncounterActor> availableMembers = new List<FriendlyEncounterActor>();
            foreach (FriendlyEncounterActor teamMember in EncounterController.currentEncounter.friendlyTeam)
            {
                if (teamMember != null && teamMember != GetComponent<FriendlyEncounterActor>())
                {
                    availableMembers.Add(teamMember);
                }
            }
            if (availableMembers.Count > 0)
            {
                availableMembers[UnityEngine.Random.Range(0, availableMembers.Count)].TakeDamage(1f, 0.15f);
            }
        }
        baseDamage = baseDamageTemp;
        criticalDamage = critDamageTemp;
    }

    /// <summary>
    /// Restarts the Animator that InitiateButtonTap froze and plays the fail animation; critical is
    /// left as it was.
    /// </summary>
    protected virtual void Fail()
    {
        GetComponent<Animator>().speed = 1f;
        GetComponent<Animator>().SetTrigger(failAnimationTrigger);
    }

    /// <summary>
    /// Enters selection mode: it locks pause, resets to the front row, places the first highlight
    /// by moveType and sets preparingSelection so ProcessSelectionMode reads the cursor keys. Melee
    /// and Projectile pick the first non-empty front slot of 0 to 2; if all three are empty,
    /// nothing is highlighted and the previous target stays. FriendlyTeam lights every teammate,
    /// and Friendly starts on slot 0.
    /// </summary>
    public void PrepareTargetSelection()
    {
        PauseController_2D.LockPause();
        currentRow = 0;
        if (moveType == MOVE_TYPE.Melee || moveType == MOVE_TYPE.Projectile)
        {
            if (EncounterController.currentEncounter.enemyTeamFront[0] != null)
            {
                HighlightEnemy(0, 0);
                enemySelectionIndex = 0;
            }
            else if (EncounterController.currentEncounter.enemyTeamFront[1] != null)
            {
                HighlightEnemy(0, 1);
                enemySelectionIndex = 1;
            }
            else if (EncounterController.currentEncounter.enemyTeamFront[2] != null)
            {
                HighlightEnemy(0, 2);
                enemySelectionIndex = 2;
            }
        }
        else if (moveType == MOVE_TYPE.Area)
        {
            HighlightAllEnemies();
        }
        else if (moveType == MOVE_TYPE.FriendlyTeam)
        {
            foreach (FriendlyEncounterActor teamMember in EncounterController.currentEncounter.friendlyTeam)
            {
                teamMember.mySpotlightMask.transform.GetChild(0).gameObject.SetActive(true);
                teamMember.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
                teamMember.mySpotlightMask.gameObject.SetActive(true);
            }
        }
        else if (moveType == MOVE_TYPE.Friendly)
        {
            HighlightFriendly(0);
        }
        preparingSelection = true;
    }

    /// <summary>
    /// For Area moves, every present enemy in both rows, with its extra sprites, moves to the
    /// Overlay layer and its spotlight turns on.
    /// </summary>
    private void HighlightAllEnemies()
    {
        foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.enemyTeamFront)
        {
            if (enemy != null)
            {
                enemy.mySpotlightMask.SetActive(true);
                foreach (SpriteRenderer renderer in enemy.extraSpotlightSprites)
                {
                    renderer.sortingLayerName = "Overlay";
                }
                enemy.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
            }
        }
        foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.enemyTeamBack)
        {
            if (enemy != null)
            {
                enemy.mySpotlightMask.SetActive(true);
                foreach (SpriteRenderer renderer in enemy.extraSpotlightSprites)
                {
                    renderer.sortingLayerName = "Overlay";
                }
                enemy.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
            }
        }
    }

    /// <summary>
    /// Undoes all selection highlighting. The acting member keeps its Overlay layer and spotlight
    /// mask, losing only the spotlight's first child, so it stays lit until RunToPerformPosition
    /// sees the darkness gone.
    /// </summary>
    private void DisableAllHighlights()
    {
        foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.enemyTeamFront)
        {
            if (enemy != null)
            {
                enemy.mySpotlightMask.SetActive(false);
                foreach (SpriteRenderer renderer in enemy.extraSpotlightSprites)
                {
                    renderer.sortingLayerName = "Default";
                }
                enemy.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            }
        }
        foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.enemyTeamBack)
        {
            if (enemy != null)
            {
                enemy.mySpotlightMask.SetActive(false);
                foreach (SpriteRenderer renderer in enemy.extraSpotlightSprites)
                {
                    renderer.sortingLayerName = "Default";
                }
                enemy.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            }
        }

        foreach (FriendlyEncounterActor teamMember in EncounterController.currentEncounter.friendlyTeam)
        {
            teamMember.mySpotlightMask.transform.GetChild(0).gameObject.SetActive(false);
            if (teamMember != GetComponent<FriendlyEncounterActor>())
            {
                teamMember.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                teamMember.mySpotlightMask.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the enemy highlight to one slot: col 0 reads the front row and any other value the
    /// back row. The old target is dimmed first, then the new one becomes both currentEnemyTarget
    /// and the actor's currentTargetActor. The slot must hold an enemy.
    /// </summary>
    private void HighlightEnemy(int col, int enemyIndex)
    {
        EnemyEncounterActor newTarget;
        if (col == 0)
        {
            newTarget = EncounterController.currentEncounter.enemyTeamFront[enemyIndex];
        }
        else
        {
            newTarget = EncounterController.currentEncounter.enemyTeamBack[enemyIndex];
        }
        if (currentEnemyTarget != null)
        {
            foreach (SpriteRenderer renderer in currentEnemyTarget.extraSpotlightSprites)
            {
                renderer.sortingLayerName = "Default";
            }
            currentEnemyTarget.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            currentEnemyTarget.mySpotlightMask.SetActive(false);
        }

        newTarget.mySpotlightMask.SetActive(true);
        foreach (SpriteRenderer renderer in newTarget.extraSpotlightSprites)
        {
            renderer.sortingLayerName = "Overlay";
        }
        newTarget.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
        currentEnemyTarget = newTarget;
        this.GetComponent<EncounterActor>().currentTargetActor = newTarget;
    }

    /// <summary>
    /// Moves the teammate highlight to friendlyTeam[index]. The acting member is dimmed unless it
    /// is the current target, and the previous target is dimmed unless it is null or the acting
    /// member. ProcessSelectionMode dims the acting member before calling, which covers the case
    /// where it was the target.
    /// </summary>
    private void HighlightFriendly(int index)
    {
        if(currentFriendlyTarget != GetComponent<FriendlyEncounterActor>())
        {
            GetComponent<FriendlyEncounterActor>().mySpotlightMask.transform.GetChild(0).gameObject.SetActive(false);
            GetComponent<FriendlyEncounterActor>().GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            GetComponent<FriendlyEncounterActor>().mySpotlightMask.gameObject.SetActive(false);
        }
        if (currentFriendlyTarget != null && currentFriendlyTarget != GetComponent<FriendlyEncounterActor>())
        {
            currentFriendlyTarget.mySpotlightMask.transform.GetChild(0).gameObject.SetActive(false);
            currentFriendlyTarget.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            currentFriendlyTarget.mySpotlightMask.gameObject.SetActive(false);
        }
        friendlySelectionIndex = index;
        currentFriendlyTarget = EncounterController.currentEncounter.friendlyTeam[index];
        currentFriendlyTarget.mySpotlightMask.transform.GetChild(0).gameObject.SetActive(true);
        currentFriendlyTarget.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
        currentFriendlyTarget.mySpotlightMask.gameObject.SetActive(true);
    }

    /// <summary>
    /// Handles one frame of selection input. Melee moves only up and down within the front row, and
    /// Projectile can also switch rows with left and right. Friendly cycles through teammates,
    /// while Area and FriendlyTeam accept only confirm or cancel.
    /// </summary>
    private void ProcessSelectionMode()
    {
        if (moveType == MOVE_TYPE.Melee)
        {
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                // Melee always forces the front row, because MoveSelectUp and MoveSelectDown use
                // currentRow to pick the row.
                currentRow = 0;
                MoveSelectDown();
            }
            else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                currentRow = 0;
                MoveSelectUp();
            }
        }
        else if (moveType == MOVE_TYPE.Projectile)
        {
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                MoveSelectDown();
            }
            else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                MoveSelectUp();
            }
            else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                MoveSelectRight();
            }
            else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                MoveSelectLeft();
            }
        }
        else if (moveType == MOVE_TYPE.Friendly)
        {
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
                GetComponent<FriendlyEncounterActor>().mySpotlightMask.transform.GetChild(0).gameObject.SetActive(false);
                GetComponent<FriendlyEncounterActor>().GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                GetComponent<FriendlyEncounterActor>().mySpotlightMask.gameObject.SetActive(false);
                // Down goes to the previous teammate, wrapping from slot 0 to the last; up goes to
                // the next, wrapping from the last back to 0.
                if (friendlySelectionIndex == 0)
                {
                    HighlightFriendly(EncounterController.currentEncounter.friendlyTeam.Count - 1);
                }
                else
                {
                    HighlightFriendly(friendlySelectionIndex - 1);
                }
            }
            else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
                GetComponent<FriendlyEncounterActor>().mySpotlightMask.transform.GetChild(0).gameObject.SetActive(false);
                GetComponent<FriendlyEncounterActor>().GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                GetComponent<FriendlyEncounterActor>().mySpotlightMask.gameObject.SetActive(false);
                if (friendlySelectionIndex == EncounterController.currentEncounter.friendlyTeam.Count - 1)
                {
                    HighlightFriendly(0);
                }
                else
                {
                    HighlightFriendly(friendlySelectionIndex + 1);
                }
            }
        }
        // Escape is checked before Space, so pressing both in one frame cancels.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIBackSound());
            CancelSelection();
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            // Confirm: clears the selection state and visuals, hides the move window and starts
            // the special attack's cooldown, then PrepareMove begins the walk-up. The modifier
            // view stays locked until RunToStartPosition.
            preparingSelection = false;
            DisableAllHighlights();
            EncounterController.currentEncounter.HideDarkness();
            EncounterController.currentEncounter.battleCam.HideEscapeReminder();
            EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIConfirmSound());
            GetComponent<FriendlyEncounterActor>().moveSelectionWindow.gameObject.SetActive(false);
            if (this == GetComponent<FriendlyEncounterActor>().specialAttack)
            {
                ResetCooldown();
            }
            PrepareMove();
            ModifierController.modifierViewLocked = true;
        }
    }

    /// <summary>
    /// Switches the cursor to the back row, which is treated as two slots. Front slots 0 and 1 map
    /// to back slot 0 and front slot 2 to back slot 1, and an empty mapped slot falls to the other
    /// one. Example: from front 2, back 1 is tried, and if it is empty, back 0. Does nothing if the
    /// back row is empty or already selected.
    /// </summary>
    private void MoveSelectRight()
    {
        int counter = 0;
        foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamBack)
        {
            if (actor != null)
            {
                counter++;
            }
        }
        if (counter == 0)
        {
            return;
        }
        if (currentRow == 1)
        {
            return;
        }
        currentRow = 1;
        if (enemySelectionIndex <= 1)
        {
            enemySelectionIndex = 0;
        }
        else
        {
            enemySelectionIndex = 1;
        }
        if (enemySelectionIndex == 0 && EncounterController.currentEncounter.enemyTeamBack[enemySelectionIndex] == null)
        {
            enemySelectionIndex = 1;
        }
        else if (enemySelectionIndex == 1 && EncounterController.currentEncounter.enemyTeamBack[enemySelectionIndex] == null)
        {
            enemySelectionIndex = 0;
        }
        EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
        HighlightEnemy(currentRow, enemySelectionIndex);
    }

    /// <summary>
    /// Switches the cursor to the front row, keeping the back slot index where it can. An empty
    /// slot 0 tries 1, an empty 1 tries 0, and a slot that is still empty falls to 2. Example: back
    /// 0 with front 0 and 1 empty lands on front 2. Does nothing if the front row is empty or
    /// already selected.
    /// </summary>
    private void MoveSelectLeft()
    {
        int counter = 0;
        foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamFront)
        {
            if (actor != null)
            {
                counter++;
            }
        }
        if (counter == 0)
        {
            return;
        }
        if (currentRow == 0)
        {
            return;
        }
        currentRow = 0;
        if (enemySelectionIndex == 0 && EncounterController.currentEncounter.enemyTeamFront[enemySelectionIndex] == null)
        {
            enemySelectionIndex = 1;
        }
        else if (enemySelectionIndex == 1 && EncounterController.currentEncounter.enemyTeamFront[enemySelectionIndex] == null)
        {
            enemySelectionIndex = 0;
        }
        if (EncounterController.currentEncounter.enemyTeamFront[enemySelectionIndex] == null)
        {
            enemySelectionIndex = 2;
        }
        EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
        HighlightEnemy(currentRow, enemySelectionIndex);
    }

    /// <summary>
    /// Steps to the next slot. In the front row the index wraps after 2 and skips empty slots. In
    /// the back row it wraps after 1 with no skipping, and an empty back slot passes control to
    /// MoveSelectDown. When the row holds only one enemy, the highlight and sound do not change.
    /// </summary>
    private void MoveSelectUp()
    {
        enemySelectionIndex++;
        if (currentRow == 0)
        {

            if (enemySelectionIndex >= 3)
            {
                enemySelectionIndex = 0;
            }
            while (EncounterController.currentEncounter.enemyTeamFront[enemySelectionIndex] == null)
            {
                enemySelectionIndex++;
                if (enemySelectionIndex >= 3)
                {
                    enemySelectionIndex = 0;
                }
            }
        }
        else
        {
            if (enemySelectionIndex >= 2)
            {
                enemySelectionIndex = 0;
            }
        }
        if (currentRow == 0)
        {
            int counter = 0;
            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamFront)
            {
                if (actor != null)
                {
                    counter++;
                }
            }
            if (counter == 1)
            {
                return;
            }
            if (EncounterController.currentEncounter.enemyTeamFront[enemySelectionIndex] == null)
            {
                MoveSelectDown();
            }
            else
            {
                EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
                HighlightEnemy(currentRow, enemySelectionIndex);
            }
        }
        else
        {
            int counter = 0;
            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamBack)
            {
                if (actor != null)
                {
                    counter++;
                }
            }
            if (counter == 1)
            {
                return;
            }
            if (EncounterController.currentEncounter.enemyTeamBack[enemySelectionIndex] == null)
            {
                MoveSelectDown();
            }
            else
            {
                EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
                HighlightEnemy(currentRow, enemySelectionIndex);
            }
        }
    }

    /// <summary>
    /// Steps to the previous slot, wrapping from 0 to the last index of the row's list. The front
    /// row skips empty slots in the loop; in the back row an empty slot makes the method call
    /// itself to step once more. As in MoveSelectUp, a row with a single enemy leaves the highlight
    /// unchanged.
    /// </summary>
    private void MoveSelectDown()
    {
        enemySelectionIndex--;
        if (enemySelectionIndex < 0)
        {
            if (currentRow == 0)
            {
                enemySelectionIndex = EncounterController.currentEncounter.enemyTeamFront.Count - 1;
            }
            else
            {
                enemySelectionIndex = EncounterController.currentEncounter.enemyTeamBack.Count - 1;
            }
        }
        if (currentRow == 0)
        {
            while (EncounterController.currentEncounter.enemyTeamFront[enemySelectionIndex] == null)
            {
                enemySelectionIndex--;
                if (enemySelectionIndex < 0)
                {
                    enemySelectionIndex = EncounterController.currentEncounter.enemyTeamFront.Count - 1;
                }
            }
        }
        if (currentRow == 0)
        {
            int counter = 0;
            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamFront)
            {
                if (actor != null)
                {
                    counter++;
                }
            }
            if (counter == 1)
            {
                return;
            }
            if (EncounterController.currentEncounter.enemyTeamFront[enemySelectionIndex] == null)
            {
                MoveSelectDown();
            }
            else
            {
                EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
                HighlightEnemy(currentRow, enemySelectionIndex);
            }
        }
        else
        {
            int counter = 0;
            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamBack)
            {
                if (actor != null)
                {
                    counter++;
                }
            }
            if (counter == 1)
            {
                return;
            }
            if (EncounterController.currentEncounter.enemyTeamBack[enemySelectionIndex] == null)
            {
                MoveSelectDown();
            }
            else
            {
                EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
                HighlightEnemy(currentRow, enemySelectionIndex);
            }
        }
    }

    /// <summary>
    /// Backs out of selection without using the move: pause is allowed again, highlights are
    /// cleared and the move window reappears so another move can be picked.
    /// </summary>
    private void CancelSelection()
    {
        PauseController_2D.UnlockPause();
        DisableAllHighlights();
        preparingSelection = false;
        EncounterController.currentEncounter.battleCam.HideEscapeReminder();
        GetComponent<FriendlyEncounterActor>().moveSelectionWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens a single-tap window of hitTime seconds for UpdatePlayerEvent. The Animator stays
    /// frozen at speed 0 until Succeed, Critical or Fail restarts it. In one-key mode the key
    /// passed in is replaced by the slot's key from GetCharacterKey.
    /// </summary>
    public void InitiateButtonTap(KeyCode key, float hitTime)
    {
        if (EncounterController.OneKeyMode)
        {
            key = GetCharacterKey();
        }
        GetComponent<Animator>().speed = 0f;
        GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetBlockSound());
        if (key == KeyCode.Space)
        {
            buttonBox.transform.GetChild(0).GetComponent<TextMesh>().text = "SPACE";
        }
        else
        {
            // Letter KeyCodes match lowercase character codes, so casting KeyCode.A gives 'a',
            // which is shown as "A".
            buttonBox.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)key).ToString().ToUpper();
        }
        buttonBox.SetActive(true);
        tapTime = hitTime;
        tapKey = key;
    }

    /// <summary>
    /// Like InitiateButtonTap, but the Animator keeps running, the prompt's mash flag is set and
    /// there is no SPACE label.
    /// </summary>
    public void InitiateButtonMash(KeyCode key, float hitTime)
    {
        if (EncounterController.OneKeyMode)
        {
            key = GetCharacterKey();
        }
        buttonBox.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)key).ToString().ToUpper();
        buttonBox.SetActive(true);
        buttonBox.GetComponent<Animator>().SetBool("mash", true);
        tapTime = hitTime;
        tapKey = key;
    }

    private void PerformShake()
    {

    }

    /// <summary>
    /// Rounds to two decimals: 1.234 becomes Round(123.4) = 123, which gives 1.23.
    /// </summary>
    private float rounded(float num)
    {
        return Mathf.Round(num * 100f) / 100f;
    }

    /// <summary>
    /// Used to detect arrival: positions that match to 0.01 on every axis count as equal, so
    /// MoveTowards does not need to land exactly on the target.
    /// </summary>
    private Vector3 roundedVec(Vector3 vec)
    {
        return new Vector3(rounded(vec.x), rounded(vec.y), rounded(vec.z));
    }

    public void PlaySound(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }

    /// <summary>
    /// Picks the selection behaviour in PrepareTargetSelection and ProcessSelectionMode; Melee and
    /// Projectile also fade non-target enemies in PrepareMove.
    /// </summary>
    private enum MOVE_TYPE
    {
        Melee,
        Projectile,
        Area,
        FriendlyTeam,
        Friendly
    }

    /// <summary>
    /// Picks how UpdatePlayerEvent reads input; Custom reads none there.
    /// </summary>
    private enum EVENT_TYPE
    {
        Custom,
        Tap_Single,
        Mash
    }

    /// <summary>
    /// Also passed to the battle camera's TargetActor in PrepareMove.
    /// </summary>
    public enum MOVE_POSITION
    {
        Friendly,
        Center,
        Enemy,
        Center_Player,
        Center_Enemy,
        Custom
    }
}
