/*
 * Drives one enemy attack in a turn-based 2D encounter: the enemy walks to a chosen spot, plays
 * the move's animations, can deal damage to a friendly actor, then walks back and runs end-of-turn
 * bookkeeping. PrepareMove starts a turn by resetting triggers, picking a target and setting
 * preparingMove. Update then calls RunToPerformPosition each frame until the enemy arrives and
 * BeginMove fires the intro trigger. AttemptAttack, Succeed, Fail and PerformDamage decide the
 * outcome. EndMove sets goingBack, so RunToStartPosition walks the enemy home and then updates
 * modifiers, cooldowns and health checks. Every animator trigger is also sent to the actor's extra
 * animators when that list exists.
 */
using UnityEngine;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

public class EnemyEncounterMove : MonoBehaviour
{
    [SerializeField]
    private string moveName;
    /// <summary>
    /// Picks how movePositionVector is worked out, both in Start and again in PrepareMove.
    /// </summary>
    [SerializeField]
    private FriendlyEncounterMove.MOVE_POSITION movePosition;
    /// <summary>
    /// Rebuilt from moveName every frame in UpdateMove; for example, a moveName of "Bite" gives
    /// "move_bite_intro", "move_bite_succeed" and "move_bite_fail".
    /// </summary>
    protected string introAnimationTrigger;
    protected string succeedAnimationTrigger;
    protected string failAnimationTrigger;
    /// <summary>
    /// preparingMove and goingBack choose which walk UpdateMove runs each frame; each walk method
    /// clears the other flag, so only one walk is ever in progress.
    /// </summary>
    private bool preparingSelection;
    private bool preparingMove;
    private bool goingBack;
    private bool performingMove;

    private Vector3 friendlyPos;
    private Vector3 centerPos;
    private Vector3 enemyPos;
    /// <summary>
    /// Distance per second passed to Vector3.MoveTowards; at 60 frames per second that is about
    /// 0.058 units per frame.
    /// </summary>
    protected float walkUpSpeed = 3.5f;
    /// <summary>
    /// moveDelay counts down only while the enemy stands at its perform position and is reset to
    /// moveDelayTime once the move begins, giving a 0.1 second pause before the intro animation.
    /// </summary>
    protected float moveDelayTime = 0.1f;
    protected float moveDelay = 0.1f;
	/// <summary>
	/// startPositionVector is where the enemy returns after the move; movePositionVector is where
	/// it walks to before the move.
	/// </summary>
	protected Vector3 startPositionVector;
	protected Vector3 movePositionVector;
    public int baseDamage;
    /// <summary>
    /// When this move is the actor's specialAttack, curCoolDown is set to cooldown in PrepareMove
    /// and lowered by one each time the actor finishes walking home, never below zero.
    /// </summary>
    public int cooldown;
    public int curCoolDown;
    public bool canBlock;

    /// <summary>
    /// Set by SelectTarget or SetNewTarget; PrepareMove's Friendly position, AttemptAttack and
    /// PerformDamage all read it.
    /// </summary>
    protected FriendlyEncounterActor currentFriendlyTarget;
    // Use this for initialization
    private void Start()
    {
        // Gives a first value for the start and move positions; PrepareMove recomputes both from
        // the enemy's position at the start of each move. The Friendly case is skipped here
        // because no target exists yet.
        startPositionVector = transform.position;
        switch (movePosition)
        {
            case FriendlyEncounterMove.MOVE_POSITION.Center:
                movePositionVector = new Vector3(EncounterController.currentEncounter.transform.position.x, transform.position.y, EncounterController.currentEncounter.transform.GetChild(0).GetChild(0).transform.position.z);
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Friendly:
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Center_Player:
                // Unlike the other cases, this mixes a local y with fixed x and z values.
                movePositionVector = new Vector3(0, transform.localPosition.y, -1.12f);
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Enemy:
                movePositionVector = new Vector3(startPositionVector.x - 0.6f, transform.position.y, transform.position.z);
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Center_Enemy:
                movePositionVector = new Vector3(EncounterController.currentEncounter.transform.GetChild(2).GetChild(0).position.x - 1, transform.position.y, EncounterController.currentEncounter.transform.GetChild(0).GetChild(0).transform.position.z);
                break;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        UpdateMove();
    }

    /// <summary>
    /// Native update move, repeats until move is over
    /// </summary>
    public virtual void UpdateMove()
    {

        // Names are rebuilt before the pause check, so they stay current even while the game is
        // paused.
        introAnimationTrigger = "move_" + moveName.ToLower() + "_intro";
        succeedAnimationTrigger = "move_" + moveName.ToLower() + "_succeed";
        failAnimationTrigger = "move_" + moveName.ToLower() + "_fail";
        if (PauseController_2D.paused) return;
        // If both flags were set, RunToPerformPosition clears goingBack first, so the return walk
        // does not also run this frame.
        if (preparingMove) RunToPerformPosition();
        if (goingBack) RunToStartPosition();
    }

    public void PlaySound(AudioClip snd)
    {
        GetComponent<AudioSource>().PlayOneShot(snd);
    }

    public virtual string GetMoveName()
    {
        return moveName;
    }

    public virtual void SetNewTarget(FriendlyEncounterActor newTarget)
    {
        currentFriendlyTarget = newTarget;
    }

    public bool RollChance(int chanceAmount)
    {
        // Random.Range with ints excludes the maximum, so the roll is 1 to 100; a chance of 30
        // succeeds on 30 of the 100 values, 0 never succeeds and 100 or more always does.
        return UnityEngine.Random.Range(1, 101) <= (chanceAmount);
    }
    /// <summary>
    /// Sets enemy up for move
    /// </summary>
    public virtual void PrepareMove()
    {
        
        // Clears triggers left over from a previous use of this move, so the walk-up does not jump
        // straight into an old intro, succeed or fail animation.
        GetComponent<Animator>().ResetTrigger(introAnimationTrigger);
        GetComponent<Animator>().ResetTrigger(succeedAnimationTrigger);
        GetComponent<Animator>().ResetTrigger(failAnimationTrigger);
        if(GetComponent<EnemyEncounterActor>().extraAnimators != null)
        {
            foreach(Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
            {
                extraAnimator.ResetTrigger(introAnimationTrigger);
                extraAnimator.ResetTrigger(succeedAnimationTrigger);
                extraAnimator.ResetTrigger(failAnimationTrigger);
            }
        }
        // Must come before the position switch, because the Friendly case reads
        // currentFriendlyTarget.
        SelectTarget();
        if (GetComponent<EnemyEncounterActor>().specialAttack == this) curCoolDown = cooldown;
        preparingMove = true;
        // The start position is rounded to one decimal, matching the rounded comparison that ends
        // the return walk.
        startPositionVector = roundedVec(transform.position);
        switch(movePosition)
        {
            case FriendlyEncounterMove.MOVE_POSITION.Center:
                movePositionVector = new Vector3(EncounterController.currentEncounter.transform.position.x, transform.position.y, EncounterController.currentEncounter.transform.GetChild(0).GetChild(0).transform.position.z);
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Friendly:
                // Stops 0.75 units to the right of the point on the target's box collider nearest
                // the enemy; if that point has x 2.0, the enemy stops at x 2.75, level with the
                // target in z.
                movePositionVector = new Vector3(currentFriendlyTarget.GetComponent<BoxCollider>().ClosestPoint(transform.position).x + 0.75f, transform.position.y, currentFriendlyTarget.transform.position.z);
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Center_Player:
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Enemy:
				movePositionVector = new Vector3(startPositionVector.x - 0.6f, transform.position.y, transform.position.z);
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Center_Enemy:
                movePositionVector = new Vector3(EncounterController.currentEncounter.transform.GetChild(2).GetChild(0).position.x - 1, transform.position.y, EncounterController.currentEncounter.transform.GetChild(0).GetChild(0).transform.position.z);
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Custom:
                // With the default GetCustomPosition this is the current position, so the enemy
                // arrives at once and only the move delay passes.
                movePositionVector = GetCustomPosition();
                break;
            
        }

        // Paired with DisableKudos in EndMove, so the effect is enabled only for the length of the
        // move.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
            GetComponent<ModifierController>().EnableKudos();
    }

    public void DecreaseCooldown()
    {
        if (curCoolDown > 0)
            curCoolDown--;
    }

    /// <summary>
    /// Native run to center function, repeats until trigger
    /// </summary>
    public virtual void RunToPerformPosition()
    {
        // Clearing goingBack here keeps the return walk from running while the enemy walks up.
        goingBack = false;
        // Chooses the idle-left trigger once the enemy is at or left of the target x, and
        // walk-left while it is still to the right.
        if (transform.position.x <= movePositionVector.x)
        {
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower()+"_idlel");
            if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
            {
                foreach (Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
                {
                    extraAnimator.SetTrigger(gameObject.name.ToLower() + "_idlel");
                }
            }
        }
            
        else
        {
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");
            if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
            {
                foreach (Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
                {
                    extraAnimator.SetTrigger(gameObject.name.ToLower() + "_walkl");
                }
            }
        }


        // MoveTowards never overshoots, so the enemy slows to a stop exactly on the target rather
        // than passing it.
        transform.position = Vector3.MoveTowards(transform.position, movePositionVector, Time.deltaTime * walkUpSpeed);
        // Compares positions rounded to one decimal, so arrival counts once each axis is within
        // about 0.05 of the target, for example 3.04 against 3.0.
        if (roundedVec(transform.position) == roundedVec(movePositionVector))
        {
            GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkr");
            GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkl");
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlel");
            if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
            {
                foreach (Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
                {
                    extraAnimator.ResetTrigger(gameObject.name.ToLower() + "_walkr");
                    extraAnimator.ResetTrigger(gameObject.name.ToLower() + "_walkl");
                    extraAnimator.SetTrigger(gameObject.name.ToLower() + "_idlel");
                }
            }
            // This branch runs every frame while the enemy stands at the target, so the delay
            // drains over several frames before the move starts.
            moveDelay -= Time.deltaTime;
            if (moveDelay <= 0)
            {
                // Pausing stays disabled from here until the enemy is back home, where
                // RunToStartPosition turns it on again.
                PauseController_2D.canPause = false;
                preparingMove = false;
                performingMove = true;
                moveDelay = moveDelayTime;
                // The modifier is checked first, and only then is the 40 percent roll made. On a
                // hit the enemy takes 5 damage and ends the move at once without playing it.
                if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Existential_Crisis) && UnityEngine.Random.Range(1,101) <= 40)
                {
                    GetComponent<EnemyEncounterActor>().TakeDamage(5f,0.15f);
                    EndMove();
                }
                else
                {
                    BeginMove();
                }
                
                
            }
                
        }
    }

    public void Focus(FriendlyEncounterActor target)
    {
        // Clears earlier fading first, so only the new target stays unfaded.
        UnFocus();
        foreach(FriendlyEncounterActor fea in EncounterController.currentEncounter.friendlyTeam)
        {
            if(fea != target)
            {
                fea.fading = true;
            }
        }
    }

    public void UnFocus()
    {
        foreach (FriendlyEncounterActor fea in EncounterController.currentEncounter.friendlyTeam)
        {
            fea.fading = false;
        }
    }

    public virtual void RunToStartPosition()
    {
        preparingMove = false;
        // The enemy holds its position while the narrator is reading and resumes walking home
        // afterward.
        if (EncounterController.narratorReading) return;

        // Walks right while the enemy is at or left of its start x, otherwise left; movement
        // itself always heads straight toward startPositionVector.
        if (transform.position.x <= startPositionVector.x)
        {
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkr");
            if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
            {
                foreach (Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
                {
                    extraAnimator.SetTrigger(gameObject.name.ToLower() + "_walkr");
                }
            }
        }
           
        else
        {
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");
            if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
            {
                foreach (Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
                {
                    extraAnimator.SetTrigger(gameObject.name.ToLower() + "_walkl");
                }
            }
        }


        transform.position = Vector3.MoveTowards(transform.position, startPositionVector, Time.deltaTime * walkUpSpeed);
        if (roundedVec(transform.position) == roundedVec(startPositionVector))
        {
            GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkl");
            GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkr");
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlel");
            if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
            {
                foreach (Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
                {
                    extraAnimator.ResetTrigger(gameObject.name.ToLower() + "_walkl");
                    extraAnimator.ResetTrigger(gameObject.name.ToLower() + "_walkr");
                    extraAnimator.SetTrigger(gameObject.name.ToLower() + "_idlel");
                }
            }
            goingBack = false;
            // The results of these two checks are not used, so only what CheckModifier does when
            // called matters here.
            GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Good_Vibes);
            GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Butterflies);
            GetComponent<ModifierController>().UpdateCooldowns();
            // This lowers the special attack's cooldown after any move by this actor, including
            // the special attack itself right after PrepareMove set it to full.
            if(GetComponent<EnemyEncounterActor>().specialAttack != null)
            {
                GetComponent<EnemyEncounterActor>().specialAttack.DecreaseCooldown();
            }
            // Null slots in the team lists are skipped; health is checked on both enemy rows and
            // the friendly team before deaths are processed.
            foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.enemyTeamFront)
            {
                if (enemy != null)
                {
                    enemy.CheckHealth();
                }
            }
            foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.enemyTeamBack)
            {
                if (enemy != null)
                {
                    enemy.CheckHealth();
                }
            }
            foreach (FriendlyEncounterActor friendly in EncounterController.currentEncounter.friendlyTeam)
            {
                if (friendly != null)
                {
                    friendly.CheckHealth();
                }
            }
            // Pausing is allowed again only once the enemy is fully home and the turn's health
            // checks have run.
            PauseController_2D.canPause = true;
            EncounterController.currentEncounter.ProcessDeaths();
        }
    }
    /// <summary>
    /// Gets called if movePosition == Custom.
    /// </summary>
    protected virtual Vector3 GetCustomPosition()
    {
        // Subclasses using the Custom position override this; the base version returns the current
        // position, so the enemy does not move.
        return transform.position;
    }
    
    public virtual void SelectTarget() 
    { 
        
       // The int Random.Range excludes the upper bound, so any index from 0 to Count - 1 may be
       // chosen; friendlyTeam must hold at least one actor.
       currentFriendlyTarget = EncounterController.currentEncounter.friendlyTeam[UnityEngine.Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];

    }

    /// <summary>
    /// What triggers to begin move after finished moving
    /// </summary>

    public virtual void BeginMove()
    {
        // The idle-left trigger set on arrival is reset so it does not fight the intro trigger.
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idlel");
        GetComponent<Animator>().SetTrigger(introAnimationTrigger);
        if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
        {
            foreach(Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
            {
                extraAnimator.ResetTrigger(gameObject.name.ToLower() + "_idlel");
                extraAnimator.SetTrigger(introAnimationTrigger);
            }
        }
    }
    /// <summary>
    /// Ends the move: clears focus and move triggers, returns the camera and sends the enemy back
    /// </summary>
    public virtual void EndMove()
    {
        
        

        // Undoes any fading set by Focus during the move.
        UnFocus();
        performingMove = false;
        // Triggers are cleared so none can fire after the enemy leaves its perform position.
        GetComponent<Animator>().ResetTrigger(introAnimationTrigger);
        GetComponent<Animator>().ResetTrigger(succeedAnimationTrigger);
        GetComponent<Animator>().ResetTrigger(failAnimationTrigger);
        if(GetComponent<EnemyEncounterActor>().extraAnimators != null)
        {
            foreach(Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
            {
                extraAnimator.ResetTrigger(introAnimationTrigger);
                extraAnimator.ResetTrigger(succeedAnimationTrigger);
                extraAnimator.ResetTrigger(failAnimationTrigger);
            }
        }

        // Setting goingBack makes UpdateMove start RunToStartPosition on the next unpaused frame.
        EncounterController.currentEncounter.battleCam.GoHome();
        goingBack = true;
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
            GetComponent<ModifierController>().DisableKudos();
    }


    /// <summary>
    /// This is for the player minigames. When the user clicks the button, this function runs. If the player gets it right, it runs another function that succeeds, else is fails.
    /// </summary>
    public virtual void PerformPlayerEvent()
    {
        
    }

    public virtual void AttemptAttack()
    {
        // A perfect block turns the attack into the fail animation and shows block particles on
        // the target.
        if (currentFriendlyTarget.perfectBlocking == true)
        {
            currentFriendlyTarget.ShowBlockParticles();
            Fail();
        }
            
        else
            Succeed();
    }

    public virtual void Succeed()
    {
        // Sets the animator back to normal speed, so the outcome animation plays at normal rate
        // whatever speed was set before.
        GetComponent<Animator>().speed = 1f;
        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);
        if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
        {
            foreach (Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
            {
                extraAnimator.SetTrigger(succeedAnimationTrigger);
            }
        }

    }

    /// <summary>
    /// Perform damage on player
    /// </summary>
    /// <param name="targetActor"></param>
    public virtual void PerformDamage(bool canEndMove = true, FriendlyEncounterActor targetActor = null)
    {
        // With no actor given, the damage goes to the current target.
        if (targetActor == null) targetActor = currentFriendlyTarget;
        // A perfect block cancels the damage and skips every later effect, including the target's
        // SetAttacker call.
        if (targetActor.perfectBlocking == true)
        {
            targetActor.ShowBlockParticles();
            return;
        }
        // The roll comes first, so the Dumb_And_Dizzy check runs only on the half of the calls
        // where the roll passes; when it also holds, the target gets a miss.
        if (UnityEngine.Random.Range(1,101) <= 50 && GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Dumb_And_Dizzy))
        {
            targetActor.ReceiveMiss();
            return;
        }
        // Example: a baseDamage of 10 becomes 5 against a normal block, and Kudos then doubles
        // what is dealt to 10.
        float dmg = (float)baseDamage;
        if (targetActor.normalBlocking == true)
        {
            dmg = dmg / 2;
        }

        // When the target is this enemy's lover and Unconditional_Love is held, the hit heals
        // instead, doubled under Kudos, and none of the later effects apply.
        if((GetComponent<ModifierController>().GetLover() != null) && ((GetComponent<ModifierController>().GetLover()) == targetActor) && GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Unconditional_Love))
        {
            if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
                targetActor.Heal((float)dmg*2, true);
            else
                targetActor.Heal((float)dmg, true);
            return;
        }
        // The second argument also grows from 0.15 to 0.25 under Kudos.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
            targetActor.TakeDamage((float)dmg * 2.0f, 0.25f);
        else
            targetActor.TakeDamage((float)dmg, 0.15f);
        // The recoil uses the value before the Kudos doubling: 10 damage gives 5 recoil to this
        // enemy even when the target took 20.
        if (targetActor.GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Positive_Attitude))
        {
            GetComponent<EnemyEncounterActor>().TakeDamage((float)dmg / 2f,0.075f);
        }
        if (targetActor.currentEquipment == EquipmentManager.EquipmentList.BattleAxe)
        {
            // The int range is 1 to 4, so a target holding the BattleAxe deals 2 damage back on
            // one hit in four.
            if (UnityEngine.Random.Range(1, 5) == 1)
                GetComponent<EnemyEncounterActor>().TakeDamage((float)2, 0.15f);
        }

        // Reached only when the hit landed as damage, not after a block, miss or heal.
        targetActor.SetAttacker(GetComponent<EnemyEncounterActor>());

    }

    public virtual void Fail()
    {
        GetComponent<Animator>().speed = 1f;
        GetComponent<Animator>().SetTrigger(failAnimationTrigger);
        if (GetComponent<EnemyEncounterActor>().extraAnimators != null)
        {
            foreach (Animator extraAnimator in GetComponent<EnemyEncounterActor>().extraAnimators)
            {
                extraAnimator.SetTrigger(failAnimationTrigger);
            }
        }
    }

    #region Animation Functions
    /// <summary>
    /// Starts a camera shake of 0.2 on the battle camera's EncounterCameraController; it takes no
    /// arguments.
    /// </summary>
    private void PerformShake()
    {
        EncounterController.currentEncounter.battleCam.GetComponent<EncounterCameraController>().InitiateShake(0.2f);
    }
    #endregion
    private float rounded(float num)
    {
        // Rounds to one decimal: 1.234 becomes 12.34, rounds to 12, then returns 1.2. Mathf.Round
        // sends halves to the even number, so 0.25 gives 0.2.
        return Mathf.Round(num * 10f) / 10f;
    }

    private Vector3 roundedVec(Vector3 vec)
    {
        return new Vector3(rounded(vec.x), rounded(vec.y), rounded(vec.z));
    }
}
