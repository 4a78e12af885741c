/*
 * Drives one enemy in a turn-based encounter. Damage adds friendship points, and reaching
 * maxFriendshipMeter counts as defeat; the same fraction is pushed to the sprite interpolators.
 * Each frame, UpdateActor syncs audio and facing, finishes slot moves, follows dialogue state,
 * starts a pending turn, walks a defeated enemy off to the right, and then removes it from
 * EncounterController.currentEncounter. A defeated front-row enemy passes its slot to a back-row
 * enemy through AttemptSlotReplacement and ReplaceSlot, which rewrite the encounter's
 * enemyTeamFront and enemyTeamBack lists. ModifierController flags change damage, healing and
 * whether a turn is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animator, SpriteRenderer, NPC and ModifierController are fetched from the same GameObject with
/// GetComponent; only AudioSource, ObjectShaker and CharacterSpriteInterpolater are added in Start
/// when missing.
/// </summary>
public class EnemyEncounterActor : EncounterActor
{
    [Header("Enemy Customization")]
    [SerializeField]
    private float maxFriendshipMeter; //total amount of damage needed to "kill (befriend)" char
    /// <summary>
    /// Played by SayIntro; an empty list makes SayIntro do nothing at all.
    /// </summary>
    [SerializeField]
    private List<NPCMessage> introDialouge;
    /// <summary>
    /// Played once by SayExit; SetExitDialogue can swap it at runtime before that happens.
    /// </summary>
    [SerializeField]
    private List<NPCMessage> exitDialouge;
    /// <summary>
    /// TakeDamage reads only the first two entries, and only for the initiator, using their
    /// requiredHealth values as a cap on friendship points.
    /// </summary>
    [SerializeField]
    public List<EnemyEncounterDialougeInfo> enemyDialouge; //things said by enemy at certain health thresholds
    [SerializeField]
    public EnemyEncounterMove basicAttack;
    /// <summary>
    /// InitiateTurn picks this only when it is non-null and its curCoolDown is 0; a skipped turn
    /// still lowers its cooldown.
    /// </summary>
    public EnemyEncounterMove specialAttack; //some enemies don't have this
    /// <summary>
    /// A non-empty array switches InitiateTurn to a uniform draw over every extra move plus one
    /// special and one basic slot.
    /// </summary>
    [SerializeField]
    public EnemyEncounterMove[] extraAttacks;
    [SerializeField]
    public SpriteRenderer[] extraSpotlightSprites;

    //TRACKERS
    [Header("Trackers")]
    public Vector3 startPosition;
    /// <summary>
    /// Its integer value is used both as an index into enemyTeamFront and as a child index of
    /// enemyPositionParent, so the enum order must match both.
    /// </summary>
    public EnemyActorSetting.BATTLE_POSITION currentPosition;
    [SerializeField]
    private Vector3 customPosition; //alternative position to the above. Used for cases like SnoodleWonker.
    /// <summary>
    /// While true, UpdateActor moves toward slotPos and returns early, skipping all later per-frame
    /// logic until arrival.
    /// </summary>
    private bool replacingSlot;
    /// <summary>
    /// Rounded to two decimals so it can be compared for equality with
    /// roundedVec(transform.position).
    /// </summary>
    private Vector3 slotPos;
    /// <summary>
    /// Set when a dialogue starts and cleared by UpdateActor once the NPC component stops reporting
    /// initiated; turns and the exit walk wait for it.
    /// </summary>
    public bool speaking;
    /// <summary>
    /// Set by SayExit, not by damage, and it is what starts the walk-off in UpdateActor; IsDead()
    /// is separate and compares friendship points instead.
    /// </summary>
    private bool isDead;

    //DAMAGED SFX
    [SerializeField]
    protected GameObject damageTextPrefab; //objected displayed when taking damage
    public float centerHeight; //used to adjust where damage text and other FX tie into the character model
    public bool isInitiator; //the enemy who started the encounter
    [SerializeField]
    public List<Animator> extraAnimators; //extra animators to trigger animations with, such as teeth

    //REMOVAL TRACKERS
    public bool initiatingTurn;
    /// <summary>
    /// Set once a defeated actor has walked off while back-row enemies still exist; the removal
    /// block later in UpdateActor acts on it.
    /// </summary>
    private bool removalReady;
    /// <summary>
    /// While true, UpdateActor lowers sprite alpha toward 0.4; TakeDamage clears it, so a hit fades
    /// the sprite back to full opacity.
    /// </summary>
    public bool fading;
    
    [SerializeField]
    public CharacterSpriteInterpolater[] extraInterpolators;

    [SerializeField]
    private GameObject hitParticles;

    //SHAKE VARIABLES
    private bool isShaking;
    /// <summary>
    /// Shake() state: the seconds until the next jitter step, the current jitter radius, and the
    /// resting position the jitter is applied around.
    /// </summary>
    private float shakeUpdateTimer;
    private float shakeIntensity;
    private Vector3 shakeOrigin;

    public string talkAnimationTrigger;

    public bool IsReplacing()
    {
        return replacingSlot;
    }

    public void SetExitDialogue(List<NPCMessage> exitLines) {
        exitDialouge = exitLines;
    }

    protected float rounded(float num)
    {
        // Rounds to two decimals, for example 1.23456 becomes 123.456, then 123, then 1.23. GoTo
        // and roundedVec compare positions this way so small float drift does not stop arrival.
        return Mathf.Round(num * 100.0f) / 100.0f;
    }

    public bool IsDead()
    {
        // Defeat is measured by accumulated points, so 60 points against a meter of 60 already
        // counts as dead.
        return currentFriendshipPoints >= maxFriendshipMeter;
    }

    public void KillImmediate() {
        // TakeDamage applies modifiers, barrier absorption and the dialogue cap. The next line
        // overwrites the result so the total is exactly 9999 either way, before the sprites are
        // forced to their final frame and CheckHealth registers the death.
        TakeDamage(9999);
        currentFriendshipPoints = 9999;
        this.gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(1);

        if (extraInterpolators != null) {
            foreach (CharacterSpriteInterpolater interpolater in extraInterpolators) {
                interpolater.SetInterpolation(1);
            }
        }
        CheckHealth();
    }

    public override void RemoveBarrier() {
        curShieldAmount = 0;
    }

    public float GetCurrentFP()
    {
        return currentFriendshipPoints;
    }

    public float GetMaxFP()
    {
        return maxFriendshipMeter;
    }

    protected Vector3 roundedVec(Vector3 vec) {
        return new Vector3(rounded(vec.x), rounded(vec.y), rounded(vec.z));
    }

    public virtual void GoTo(Vector3 target, float speed = 1.75f) {
        // Moves on one axis at a time, closing z first and x second, while y is never changed.
        // Each call advances at most speed times deltaTime and fires the walk trigger matching the
        // direction, so it must be called every frame until arrival.
        if (rounded(transform.position.z) < rounded(target.z)) {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, transform.position.y, target.z), speed * Time.deltaTime);
            GetComponent<Animator>().SetTrigger(this.gameObject.name.ToLower() + "_walkb");
        }
        else if (rounded(transform.position.z) > rounded(target.z)) {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, transform.position.y, target.z), speed * Time.deltaTime);
            GetComponent<Animator>().SetTrigger(this.gameObject.name.ToLower() + "_walkf");
        }
        else if (rounded(transform.position.x) > rounded(target.x)) {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
            GetComponent<Animator>().SetTrigger(this.gameObject.name.ToLower() + "_walkl");
        }
        else if (rounded(transform.position.x) < rounded(target.x)) {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
            GetComponent<Animator>().SetTrigger(this.gameObject.name.ToLower() + "_walkr");
        }
    }
    public Vector3 CenterPosition() {
        // Point used for hit particles: centerHeight units along the actor's own up axis.
        return this.transform.position + this.transform.up * centerHeight;
    }

    //notifies the encounter controller to use this enemy turn as time to attack
    public virtual void InitiateTurn() {
        // An Awkward_Silence modifier makes the enemy skip its attack. The turn is still spent:
        // cooldowns tick, health is re-checked and deaths are processed.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Awkward_Silence)) {
            if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Good_Vibes)) {

            }
            if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Butterflies)) {

            }
            GetComponent<ModifierController>().UpdateCooldowns();
            if (GetComponent<EnemyEncounterActor>().specialAttack != null) {
                GetComponent<EnemyEncounterActor>().specialAttack.DecreaseCooldown();
            }

            
            // Every actor on both sides is re-checked, because cooldown updates may have changed
            // friendship points before ProcessDeaths runs.
            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamFront) {
                if (actor != null) {
                    actor.CheckHealth();
                }
            }

            foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamBack) {
                if (actor != null) {
                    actor.CheckHealth();
                }
            }

            foreach (FriendlyEncounterActor actor in EncounterController.currentEncounter.friendlyTeam) {
                if (actor != null) {
                    actor.CheckHealth();
                }
            }

            // Pausing is allowed again as the skipped turn ends here.
            PauseController_2D.canPause = true;

            EncounterController.currentEncounter.ProcessDeaths();
        }
        else {
            // The party's defense phase is started before the enemy's move is prepared.
            EncounterController.currentEncounter.InitiatePartyDefense();
            // Clearing the flag stops UpdateActor from starting this turn again on the next frame.
            initiatingTurn = false;

            EncounterController.currentEncounter.InitiatePartyDefense();

            ResetAnimationTrigger(this.gameObject.name.ToLower() + "_idlel");
            SetAnimationTrigger(this.gameObject.name.ToLower() + "_walkl");

            if (extraAttacks.Length > 0) {
                // Draws 0 to Length+1. For example, with 2 extra attacks the draw is 0 to 3: 0 and
                // 1 pick an extra move, 3 picks basic, and 2 picks the special, falling back to
                // basic when the special is missing or still cooling down.
                int selectedAttack = UnityEngine.Random.Range(0, extraAttacks.Length + 2);

                if (selectedAttack == extraAttacks.Length + 1 || (selectedAttack == extraAttacks.Length && (specialAttack == null || specialAttack.curCoolDown > 0))) {
                    basicAttack.PrepareMove();
                }
                else if (selectedAttack == extraAttacks.Length) {
                    specialAttack.PrepareMove();
                }
                else {
                    extraAttacks[selectedAttack].PrepareMove();
                }
            }
            else {
                // Without extra attacks, the special is considered only when it exists and its
                // cooldown is exactly 0.
                if (specialAttack != null && specialAttack.curCoolDown == 0) {
                    // A roll of 1 to 49 takes the basic attack and 50 to 100 takes the special, so
                    // the special is slightly more likely.
                    if (UnityEngine.Random.Range(1, 101) < 50) {
                        if (extraAttacks.Length == 0) {
                            basicAttack.PrepareMove();
                        }
                        else {
                            int selectedAttack = UnityEngine.Random.Range(0, extraAttacks.Length + 1);

                            if (selectedAttack == extraAttacks.Length) {
                                basicAttack.PrepareMove();
                            }
                            else {
                                extraAttacks[selectedAttack].PrepareMove();
                            }
                        }
                    }
                    else {
                        specialAttack.PrepareMove();
                    }

                }
                else {
                    if (extraAttacks.Length == 0) {
                        basicAttack.PrepareMove();
                    }
                    else {
                        int selectedAttack = UnityEngine.Random.Range(0, extraAttacks.Length + 1);

                        if (selectedAttack == extraAttacks.Length) {
                            basicAttack.PrepareMove();
                        }
                        else {
                            extraAttacks[selectedAttack].PrepareMove();
                        }
                    }
                }
            }
        }
    }

    public void SayIntro() {
        // Only the idle triggers are reset so the talk animation is not overridden when dialogue
        // begins.
        if (!speaking && introDialouge.Count > 0) {
            speaking = true;

            ResetAnimationTrigger(this.gameObject.name.ToLower() + "_idlef");
            ResetAnimationTrigger(this.gameObject.name.ToLower() + "_idlel");

            GetComponent<NPC>().ReplaceDialouge(introDialouge);

            GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }

    public void SayExit() {
        // Setting isDead here, once, is what later triggers the walk-off in UpdateActor after the
        // exit lines finish.
        if (!speaking && !isDead) {
            speaking = true;
            isDead = true;

            GetComponent<NPC>().ReplaceDialouge(exitDialouge);

            GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }
    public void Say(List<NPCMessage> dialouge) {
        if (!speaking) {
            speaking = true;

            GetComponent<NPC>().ReplaceDialouge(dialouge);

            // Unlike SayIntro and SayExit, arbitrary lines are parsed against stored player
            // preferences before they are shown.
            GetComponent<NPC>().ParsePlayerPrefs();
            GetComponent<NPC>().InitiateDialouge(false, true);
        }

    }

    void Start () {
        if (Event_SnoodlewonkerAppear.snoodleAppear != null) {
            Event_SnoodlewonkerAppear.snoodleAppear.DisableScare();
        }

        // Missing helper components are added so the later GetComponent calls in this class find
        // them.
        if (this.GetComponent<AudioSource>() == null) {
            this.gameObject.AddComponent<AudioSource>();
        }

        if (this.GetComponent<ObjectShaker>() == null) {
            this.gameObject.AddComponent<ObjectShaker>();
        }

        if (this.GetComponent<CharacterSpriteInterpolater>() == null) {
            this.gameObject.AddComponent<CharacterSpriteInterpolater>();
        }

        // The interpolation is initialized as the friendship fraction; for example, 15 points on a
        // meter of 60 gives 0.25.
        this.gameObject.GetComponent<CharacterSpriteInterpolater>().Clear();
        this.gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0);
        this.gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(currentFriendshipPoints / maxFriendshipMeter);
        this.gameObject.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();

        if (extraInterpolators != null) {
            foreach (CharacterSpriteInterpolater interpolater in extraInterpolators) {
                // Extra interpolators without their own Animator are flagged isExtra, except
                // objects named snoodlewonker or teeth.
                if (interpolater.GetComponent<Animator>() == null && interpolater.gameObject.name.ToLower() != "snoodlewonker" && interpolater.gameObject.name.ToLower() != "teeth") {
                    interpolater.isExtra = true;
                 }
                interpolater.Clear();
                interpolater.SetStartInterpolation(0);
                interpolater.SetInterpolation(currentFriendshipPoints / maxFriendshipMeter);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
        UpdateActor();
	}

    public bool ReadyForRemoval()
    {
        return removalReady;
    }

    protected void UpdateActor()
    {
        if (this.GetComponent<AudioSource>() != null) {
            // Volume is synced before the pause check, so it follows the settings even while
            // paused.
            this.GetComponent<AudioSource>().volume = SoundVolumeManager.BattleSoundVolume;
        }

        // Copies the main camera's pitch so the sprite tilts with the view while keeping its own
        // yaw and roll.
        transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);

        if (PauseController_2D.paused) {
            return;
        }

        // During the final fight, this actor's audio source is switched off every unpaused frame.
        if (ThemBattleController.isFinalFight && this.GetComponent<AudioSource>() != null) {
            this.GetComponent<AudioSource>().enabled = false;
        }

        if (replacingSlot) { //if this MrEye has died and another has taken their place, slowly drift into their position
            if (roundedVec(transform.position) == slotPos) { //once roughly in position, silently shuffle into correct position
                ResetAnimationTrigger(this.gameObject.name.ToLower() + "_walkl");
                SetAnimationTrigger(this.gameObject.name.ToLower() + "_idlel");
                replacingSlot = false;

                // Finishing a slot move may be what the encounter waits on before the turn can
                // end.
                if (EncounterController.currentEncounter.canEndTurn) {
                    EncounterController.currentEncounter.EndTurn();
                }
                // startPosition now refers to the newly occupied front slot.
                startPosition = transform.position;
            }
            else {
                GoTo(slotPos, 3.75f);
                return;
            }
        }

        if (speaking) {
            // The flag stays true only as long as the NPC dialogue reports itself initiated.
            speaking = GetComponent<NPC>().initiated;
        }

        if (initiatingTurn && !speaking) {
            InitiateTurn();
        }

        if (isDead && !speaking) {

            // Walks right in local space at 4.75 units per second until local x reaches 10,
            // playing the walk-right animation.
            if (transform.localPosition.x < 10) {
                transform.Translate(Vector3.right * Time.deltaTime * 4.75f);

                ResetAnimationTrigger(this.gameObject.name.ToLower() + "_idlel");
                SetAnimationTrigger(this.gameObject.name.ToLower() + "_walkr");
            }
            else {

                // With no back-row enemies left, nobody can take the slot, so the actor is removed
                // at once; otherwise removalReady defers it to the block below.
                int validActors = 0;
                foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.enemyTeamBack) {
                    if (actor != null) {
                        validActors += 1;
                    }
                }

                if (validActors == 0) {
                    AttemptSlotReplacement();
                    EncounterController.currentEncounter.RemoveEnemyActor(this);
                    Destroy(this.gameObject);
                    EncounterController.currentEncounter.CheckEncounter(false);
                }
                else {
                    removalReady = true;
                }
            }
        }

        // Destroy completes only after the current frame, so the name check after it still reads
        // this object. Defeating an object named kingraff passes true to CheckEncounter.
        if ((removalReady && EncounterController.currentEncounter.currentTeam == EncounterController.ATTACKING_TEAM.ENEMY) ||( removalReady && EncounterController.currentEncounter.enemyTeamBack.Count == 0)) {
            AttemptSlotReplacement();
            EncounterController.currentEncounter.RemoveEnemyActor(this);
            Destroy(this.gameObject);
            if (this.gameObject.name.ToLower() == "kingraff") {
                EncounterController.currentEncounter.CheckEncounter(true);
            }
            else {
                EncounterController.currentEncounter.CheckEncounter(false);
            }
        }
        else if (removalReady) {
            AttemptSlotReplacement();
            EncounterController.currentEncounter.RemoveEnemyActor(this);
            Destroy(this.gameObject);
            if (this.gameObject.name.ToLower() == "kingraff") {
                EncounterController.currentEncounter.CheckEncounter(true);
            }
            else {
                EncounterController.currentEncounter.CheckEncounter(false);
            }
        }

        // Shake() runs only after removal handling and only while InitiateShake has armed it.
        if (isShaking) {
            Shake();
        }

        if (fading)
        {
            // Alpha fades at 2.75 per second and stops once it is at or below 0.4, so fading never
            // makes the sprite fully invisible.
            if (this.GetComponent<SpriteRenderer>().color.a > 0.4f)
            {
                this.GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, Time.deltaTime * 2.75f);
            }

            // Extra interpolators without a SpriteRenderer are skipped; the others fade in step
            // with the main sprite.
            foreach (CharacterSpriteInterpolater interpolater in extraInterpolators)
            {
                if (interpolater.GetComponent<SpriteRenderer>() != null)
                {
                    if (interpolater.GetComponent<SpriteRenderer>().color.a > 0.4f)
                    {
                        interpolater.GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, Time.deltaTime * 2.75f);
                    }
                }
            }
        }
        else
        {
            // Outside fading, alpha climbs back toward 1 at the same rate.
            if (this.GetComponent<SpriteRenderer>().color.a < 1)
            {
                this.GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, Time.deltaTime * 2.75f);
            }

            foreach (CharacterSpriteInterpolater interpolater in extraInterpolators)
            {
                if (interpolater.GetComponent<SpriteRenderer>() != null)
                {
                    if (interpolater.GetComponent<SpriteRenderer>().color.a < 1)
                    {
                        interpolater.GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, Time.deltaTime * 2.75f);
                    }
                }
            }
        }
    }

    public virtual void SetAnimationTrigger(string triggerName) {
        // Each trigger is mirrored to the extra animators so attached parts animate in sync with
        // the body.
        this.GetComponent<Animator>().SetTrigger(triggerName);
        if (extraAnimators != null) {
            foreach (Animator animator in extraAnimators) {
                animator.SetTrigger(triggerName);
            }
        }
    }

    public virtual void ResetAnimationTrigger(string triggerName) {
        this.GetComponent<Animator>().ResetTrigger(triggerName);
        if (extraAnimators != null) {
            foreach (Animator animator in extraAnimators) {
                animator.ResetTrigger(triggerName);
            }
        }
    }

    public void ReceiveMiss()
    {
        // The text is parented to the actor and placed at twice centerHeight locally, slightly
        // forward in z.
        GameObject damageText = Instantiate(damageTextPrefab, this.transform);
        damageText.transform.localPosition = new Vector3(0, centerHeight * 2, 0.2f);
        damageText.GetComponent<TextMesh>().text = "MISS";
        // The horizontal drift is random in -0.25 to 0.25, and the torque sign opposes it, so text
        // drifting right spins one way and text drifting left the other.
        float randomX = UnityEngine.Random.Range(-0.25f, 0.25f);
        damageText.GetComponent<Rigidbody>().AddForce((Vector3.up + new Vector3(randomX, 0, 0)) * 300);
        if (randomX > 0)
        {
            damageText.GetComponent<Rigidbody>().AddTorque(Vector3.forward * -40);
        }
        else
        {
            damageText.GetComponent<Rigidbody>().AddTorque(Vector3.forward * 40);
        }
    }

    private void AttemptSlotReplacement() {
        // Finds this actor's front-row index, which is used only when nobody is left to replace
        // it.
        int targetIndex = 0;
        for (int i = 0; i < EncounterController.currentEncounter.enemyTeamFront.Count; i++)
        {
            if (EncounterController.currentEncounter.enemyTeamFront[i] == this)
            {
                targetIndex = i;
            }
        }

        // enemyTeamBack must hold at least two entries, because indexes 0 and 1 are read directly.
        // With both empty, the front slot is cleared, the encounter is re-checked and the turn may
        // end.
        if (EncounterController.currentEncounter.enemyTeamBack[0] == null && EncounterController.currentEncounter.enemyTeamBack[1] == null) {
            EncounterController.currentEncounter.enemyTeamFront[targetIndex] = null;
            EncounterController.currentEncounter.CheckEncounter(false);
            if (EncounterController.currentEncounter.canEndTurn) {
                EncounterController.currentEncounter.EndTurn();
            }
            return;
        }

        //3F and 5F only take the person behind them. 2F takes either 2FB or 2FM
        if (currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Front) {
            // Front_Front and Front_Middle prefer back slot 0, and Front_Back prefers back slot 1;
            // each falls back to the other back slot when the preferred one is empty.
            if (EncounterController.currentEncounter.enemyTeamBack[0] != null) {
                EncounterController.currentEncounter.enemyTeamBack[0].ReplaceSlot(currentPosition);
            } else if (EncounterController.currentEncounter.enemyTeamBack[1] != null) {
                EncounterController.currentEncounter.enemyTeamBack[1].ReplaceSlot(currentPosition);
            }
        } else if (currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Back) {
            if (EncounterController.currentEncounter.enemyTeamBack[1] != null) {
                EncounterController.currentEncounter.enemyTeamBack[1].ReplaceSlot(currentPosition);
            } else if (EncounterController.currentEncounter.enemyTeamBack[0] != null) {
                EncounterController.currentEncounter.enemyTeamBack[0].ReplaceSlot(currentPosition);
            }
        } else if (currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Middle) {
            if (EncounterController.currentEncounter.enemyTeamBack[0] != null) {
                EncounterController.currentEncounter.enemyTeamBack[0].ReplaceSlot(currentPosition);
            } else if (EncounterController.currentEncounter.enemyTeamBack[1] != null) {
                EncounterController.currentEncounter.enemyTeamBack[1].ReplaceSlot(currentPosition);
            }
        }
    }

    public void ReplaceSlot(EnemyActorSetting.BATTLE_POSITION battlePosition) {
        currentPosition = battlePosition;
        // The target comes from the position marker whose child index equals the enum value. The
        // actor's own height is kept so only x and z change, and both are rounded for the arrival
        // test in UpdateActor.
        slotPos = roundedVec(EncounterController.currentEncounter.enemyPositionParent.GetChild((int)battlePosition).transform.position);
        slotPos = roundedVec(new Vector3(slotPos.x, this.transform.position.y, slotPos.z));
        replacingSlot = true;

        //Go through and remove references to this mrEye in the back positions
        for (int i = 0; i < EncounterController.currentEncounter.enemyTeamBack.Count; i++) {
            // Clears every back-row reference to this actor so it is not counted or chosen again
            // as a replacement.
            if (EncounterController.currentEncounter.enemyTeamBack[i] == this) {
                EncounterController.currentEncounter.enemyTeamBack[i] = null;
            }
        }

        // Taking the front slot overwrites the defeated actor's entry in enemyTeamFront.
        EncounterController.currentEncounter.enemyTeamFront[(int) battlePosition] = this;
    }

    public virtual void TakeDamage(float amount, float shakeIntensity = 0.15f)
    {
        // Being hit cancels any fade, so the sprite regains full opacity.
        fading = false;

        // Insecure takes priority over Muscle_Memory. For example, 10 damage becomes 15 when
        // Insecure, 5 when only Muscle_Memory, and stays 10 otherwise.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Insecure)) {
            amount *= 1.5f;
        } else if(GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Muscle_Memory)) {
            amount /= 2;
        }

        // The number shown is the damage after modifiers, truncated to an integer, and before any
        // barrier absorption.
        GameObject damageText = Instantiate(damageTextPrefab, this.transform);
        damageText.transform.localPosition = new Vector3(0, centerHeight * 2, 0.2f);

        damageText.GetComponent<TextMesh>().text = ((int)amount).ToString();
        float randomX = UnityEngine.Random.Range(-0.25f, 0.25f);
        damageText.GetComponent<Rigidbody>().AddForce((Vector3.up + new Vector3(randomX, 0, 0)) * 300);
        if (randomX > 0) {
            damageText.GetComponent<Rigidbody>().AddTorque(Vector3.forward * -40);
        }
        else {
            damageText.GetComponent<Rigidbody>().AddTorque(Vector3.forward * 40);
        }

        // The barrier absorbs up to 30. For example, a shield of 20 hit for 15 reaches 35 with
        // nothing passing through; then the excess 5 passes through, the shield is capped at 30
        // and the modifier is removed. With the shield already at exactly 30, the full amount
        // passes through.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Emotional_Barrier)) {
            if (curShieldAmount < 30) {
                curShieldAmount += amount;
                amount = 0;
            }

            if (curShieldAmount > 30) {
                amount = curShieldAmount - 30;
                curShieldAmount = 30;
                GetComponent<ModifierController>().RemoveModifier(Modifier.MODIFIER.Emotional_Barrier);
            }
        }
                
        ShowHitParticles();

        // Damage raises friendship points, pushing the enemy toward defeat.
        currentFriendshipPoints += amount;
        // Defeating the object named snoodlewonker outside game over hides and disarms the
        // appearance event and unlocks an achievement.
        if (!GameOverController.isGameOver && currentFriendshipPoints >= maxFriendshipMeter && this.gameObject.name.ToLower() == "snoodlewonker") {
            if (Event_SnoodlewonkerAppear.snoodleAppear != null) {
                Event_SnoodlewonkerAppear.snoodleAppear.gameObject.SetActive(false);
                Event_SnoodlewonkerAppear.snoodleAppear.DisableScare();
            }

            SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.OUR_HERO);
        }

        SetAnimationTrigger(this.gameObject.name.ToLower() + "_damaged");
        GetComponent<ObjectShaker>().InitiateShake(shakeIntensity, false);

        // For the initiator, reaching the second dialogue threshold clamps points to just below
        // it. For example, thresholds 20 and 50 turn 55 points into 49.
        if (isInitiator && enemyDialouge.Count > 0 && currentFriendshipPoints >= enemyDialouge[0].requiredHealth) {
            if (enemyDialouge.Count > 1 && currentFriendshipPoints >= enemyDialouge[1].requiredHealth) {

                currentFriendshipPoints = enemyDialouge[1].requiredHealth - 1;
            }
        }

        // The sprite blend follows the points-to-meter fraction, which can exceed 1 after a large
        // hit.
        this.gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(currentFriendshipPoints / maxFriendshipMeter);

        if (extraInterpolators != null) {
            foreach (CharacterSpriteInterpolater interpolater in extraInterpolators) {
                interpolater.SetInterpolation(currentFriendshipPoints / maxFriendshipMeter);
            }
        }
    }

    private void ShowHitParticles() {
        // The particles are spawned at the body's center, parented to the actor, and destroyed
        // after 0.75 seconds.
        Destroy(Instantiate(hitParticles, this.transform.position + this.transform.up * centerHeight, Quaternion.identity, this.transform), 0.75f);
    }

    public override void AddBarrier()
    {
        curShieldAmount = 0;
    }

    public override void Heal(float amount, bool playerHealing = false)
    {
        // Under Stinky, healing is applied as damage of the same amount.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Stinky)) {
            TakeDamage(amount);
        }
        else {
            currentFriendshipPoints -= amount;
            // Friendship points never drop below 0. For example, 10 points healed by 25 ends at 0.
            if (currentFriendshipPoints < 0)
            {
                currentFriendshipPoints = 0;
            }
            base.Heal(amount, playerHealing);

            this.gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(currentFriendshipPoints / maxFriendshipMeter);
            if (extraInterpolators != null) {
                foreach (CharacterSpriteInterpolater interpolater in extraInterpolators) {
                    interpolater.SetInterpolation(currentFriendshipPoints / maxFriendshipMeter);
                }
            }
        }
    }

    public void CheckHealth()
    {
        // Death registration is suppressed entirely once the game is over.
        if (GameOverController.isGameOver)
        {
            return;
        }
        // Registration happens only here; removal itself runs through the encounter's
        // ProcessDeaths and this actor's UpdateActor.
        if (currentFriendshipPoints >= maxFriendshipMeter)
        {
            EncounterController.currentEncounter.AddDeadEnemyActor(this);
        }
    }

    public void InitiateShake(float intensity) {
        // Jitter steps happen every 0.035 seconds around the position captured now.
        shakeUpdateTimer = 0.035f;
        shakeIntensity = intensity;
        shakeOrigin = transform.position;
        isShaking = true;
    }

    private void Shake()
    {
        // Shaking stops once the decaying intensity reaches 0.
        if (shakeIntensity <= 0)
        {
            isShaking = false;
            return;
        }

        // The intensity decays only on frames where a step fires, by 1.75 times that frame's
        // deltaTime.
        shakeUpdateTimer -= Time.deltaTime;
        if (shakeUpdateTimer <= 0)
        {
            // Only x and y are jittered around the origin, within plus or minus the current
            // intensity; z keeps the actor's current value.
            shakeIntensity -= Time.deltaTime * 1.75f;
            transform.position = new Vector3(shakeOrigin.x + UnityEngine.Random.Range(-shakeIntensity, shakeIntensity), shakeOrigin.y + UnityEngine.Random.Range(-shakeIntensity, shakeIntensity), transform.position.z);
            shakeUpdateTimer = 0.035f;
        }
    }
}
