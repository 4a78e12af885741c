using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendlyEncounterActor : EncounterActor
{
    private float blockTimer;
    private bool canBlock = true;

    //How long the target block window is active for
    private float blockTime = 0.27f;
    //After use is there a cooldown of how long between blocks
    private float blockCooldownTime = 0.25f;
    //After a failed block there is a cooldown that prevents multiple inputs
    private float blockCooldown = 0.15f;

    //The amount of time this block needs to be active for, will give you the bonus
    private float perfectBlockMin = 0.1f;

    //Player number used for translating inputs to correct characters
    public int partyMemberOrder;

    public bool perfectBlocking = false;
    public bool normalBlocking = false;

    //The graphic indicator displayed during blocking
    [SerializeField]
    private GameObject blockButton;

    //Text particle emitted from the damaged character
    [SerializeField]
    private GameObject damageTextPrefab;

    [SerializeField]
    private GameObject hitParticles;

    //If this character is an 'Friendo', they are treated differently in a few ways
    [SerializeField]
    private bool isFriendo;

    //This is the window that displays menu when it is this character's turn
    public MoveSelectionController moveSelectionWindow;

    //Primary sprite when damaged
    [Header("Character Customization")]
    [SerializeField]
    private Sprite profilePicture;
    [SerializeField]
    private Sprite hurtSprite;

    //The button displayed during blocking is based on which player number the character is
    private KeyCode blockKey;

    //The standby position of this character means they stand closer to the enemies, momentum
    private Vector3 startPosition;
    private Vector3 waitPosition;

    //Used to know when the turn should start for this character, when movingToPosition, the player is "ready"
    private bool movingToPosition;
    private bool isTurn;

    //Two moves they get to play with
    [Header("Character Moves")]
    public FriendlyEncounterMove basicAttack;
    public FriendlyEncounterMove specialAttack;

    //Update this character's HP and friendship bar
    private FriendlyStatUpdater characterStats;

    //How high above the actor should the damage text come out of
    public float centerHeight;

    //Used for showing damaged face and returning to normal
    private float hurtTimer = 0f;

    //This is their currently equipped item, they might have multiple in the future but should be restricted on how many are available
    public EquipmentManager.EquipmentList currentEquipment;

    [SerializeField]
    private GameObject blockIndicator;
    [SerializeField]
    private GameObject blockParticles;

    //The last enemy attacker can be used by items that trigger when you die once
    private EnemyEncounterActor lastAttacker;

    private bool invincible;
    private bool blackBeltUsed;

    private bool isShaking;
    private float shakeUpdateTimer;
    private float shakeIntensity;
    private Vector3 shakeOrigin;

    public bool speaking = false;
    private bool isDead = false;

    //Lines to read when killed
    [SerializeField]
    private List<NPCMessage> exitDialougeA;
    [SerializeField]
    private List<NPCMessage> exitDialougeB;

    public bool fading = false;

    // Use this for initialization
    void Start()
    {

        // Party order 0, 1 and 2 map to A, D and S. Any other order leaves blockKey at its default
        // value.
        if (partyMemberOrder == 1)
        {
            blockKey = KeyCode.D;
            (blockButton.transform.GetChild(0)).GetComponent<TextMesh>().text = "D";
        }
        else if (partyMemberOrder == 0)
        {
            blockKey = KeyCode.A;
            (blockButton.transform.GetChild(0)).GetComponent<TextMesh>().text = "A";
        }
        else if (partyMemberOrder == 2)
        {
            blockKey = KeyCode.S;
            (blockButton.transform.GetChild(0)).GetComponent<TextMesh>().text = "S";

        }

        startPosition = transform.position;
        // The standby spot is 0.4 units to the right of where the actor was placed. At 2 units per
        // second, the walk in takes about 0.2 s.
        waitPosition = startPosition + new Vector3(0.4f, 0, 0);

        GetComponent<ModifierController>().characterID = partyMemberOrder;
        GetComponent<ModifierController>().LoadModifiers();

        if (GetComponent<ObjectShaker>() == null)
        {
            gameObject.AddComponent<ObjectShaker>();
        }

        if (GetComponent<CharacterSpriteInterpolater>() == null)
        {
            gameObject.AddComponent<CharacterSpriteInterpolater>();
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation();
        }

        if (gameObject.name.Equals("Friendo"))
        {
            mySpotlightMask.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Name").ToUpper();
        }

        //Start equipped gear active effects
        currentEquipment = PartyManager.GetEquipped(partyMemberOrder);

        //Set up special attack cooldown activation
        if (specialAttack != null)
        {

            // The special attack cooldown persists per party order under "<order>_cooldown". It is
            // seeded with 0 so the read below always finds a key.
            if (!ZPlayerPrefs.HasKey(partyMemberOrder + "_cooldown"))
            {
                ZPlayerPrefs.SetInt(partyMemberOrder + "_cooldown", 0);
            }

            specialAttack.SetCooldown(ZPlayerPrefs.GetInt(partyMemberOrder + "_cooldown"));

            // The figurine takes one step off the cooldown, but only when it is within one step of
            // its total.
            if (currentEquipment == EquipmentManager.EquipmentList.TimmyQuickFigurine && specialAttack.GetCooldown() >= specialAttack.GetTotalCooldown() - 1)
            {
                specialAttack.DecreaseCooldown();
            }

            // This runs after the figurine check, so the pie's reset to 0 always wins.
            if (currentEquipment == EquipmentManager.EquipmentList.LemonPieOfTheUndead)
            {
                specialAttack.SetCooldown(0);
            }
        }

        if (currentEquipment == EquipmentManager.EquipmentList.BuddysBreakfast)
        {
            blockTime = 0.45f;
        }

        if (currentEquipment == EquipmentManager.EquipmentList.SpoiledBreakfast)
        {
            GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Stinky);
        }

        if (currentEquipment == EquipmentManager.EquipmentList.Umbrella)
        {
            GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Good_Vibes);
        }

        if (currentEquipment == EquipmentManager.EquipmentList.TheThing)
        {
            GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Emotional_Barrier);
        }

        if (currentEquipment == EquipmentManager.EquipmentList.TheHelmetOfSevenSpikes)
        {
            GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Muscle_Memory);
        }

        if (currentEquipment == EquipmentManager.EquipmentList.ACoolHat)
        {
            GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Kudos);
        }

        if (currentEquipment == EquipmentManager.EquipmentList.TheVeryBerry)
        {
            GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Positive_Attitude);
        }

        // Equipment is cleared only after its modifiers were applied above. Those modifiers stay,
        // but checks against currentEquipment later in the fight no longer match.
        if (ThemBattleController.isFinalFight)
        {
            currentEquipment = EquipmentManager.EquipmentList.None;
        }
        
    }

    //End encounter if nobody left on team
    public bool IsDead()
    {
        return (currentFriendshipPoints <= 0f);
    }

    public GameObject GetBlockButton()
    {
        return blockButton;
    }

    /* Turn Processing
     * 
     * A turn is processed by using the displayed menu to select a move and target.
     */
    public void InitiateTurn()
    {

        //Heal every turn if Pristine Apple is equipped
        if (currentEquipment == EquipmentManager.EquipmentList.PristineApple)
        {
            // Every friendly actor is healed by 2, including this one. Stinky members take 2
            // damage instead.
            foreach (FriendlyEncounterActor element in EncounterController.currentEncounter.friendlyTeam)
            {
                element.Heal(2);
            }
        }

        //If Awkward Silence is applied, skip this turn
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Awkward_Silence))
        {
            foreach (EnemyEncounterActor element in EncounterController.currentEncounter.enemyTeamFront)
            {
                if (element != null)
                {
                    element.CheckHealth();
                }
            }
            foreach (EnemyEncounterActor element in EncounterController.currentEncounter.enemyTeamBack)
            {
                if (element != null)
                {
                    element.CheckHealth();
                }
            }
            foreach (FriendlyEncounterActor element in EncounterController.currentEncounter.friendlyTeam)
            {
                if (element != null)
                {
                    element.CheckHealth();
                }
            }
            EncounterController.currentEncounter.ProcessDeaths();

            ModifierController.modifierViewLocked = false;
            PauseController_2D.canPause = true;
            EndTurn();
            return;
        }

        // Leftover block and damaged triggers are cleared so they can't fire during the walk to
        // the standby spot.
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_block");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_damaged");
        mySpotlightMask.gameObject.SetActive(true);
        EncounterController.currentEncounter.ShowDarkness();
        // Drawing on the Overlay layer keeps the active character above the darkness. EndTurn puts
        // it back on Default.
        gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
        movingToPosition = true;

        //Controls Friendo's "preparing turn" animation
        if (gameObject.name.Equals("Friendo"))
        {
            GetComponent<Animator>().ResetTrigger("stop");
        }

        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idler");
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkr");

        characterStats.Highlight();

        if (GetComponent<NPCIdleController>() != null)
        {
            GetComponent<NPCIdleController>().enabled = false;
        }
    }

    public void EndTurn()
    {
        print("END TURN");
        mySpotlightMask.SetActive(false);
        characterStats.DisableHighlight();
        gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Good_Vibes);
        GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Butterflies);
        GetComponent<ModifierController>().UpdateCooldowns();

        if (GetComponent<NPCIdleController>() != null)
        {
            GetComponent<NPCIdleController>().enabled = true;
        }
    }

    //raw set of current health
    public void SetHealth(int amount)
    {
        currentFriendshipPoints = amount;

        if (GetComponent<CharacterSpriteInterpolater>() == null)
        {
            gameObject.AddComponent<CharacterSpriteInterpolater>();
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation();
        }

        // The interpolation takes the FP fraction of the adjusted max, so full health is 1 and
        // defeat is 0.
        gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(currentFriendshipPoints / GetStartFP());
    }

    public void SetAttacker(EnemyEncounterActor attacker)
    {
        lastAttacker = attacker;
    }

    /* Block Processing
     * 
     * Blocking is achived by pressing the corresponding button (A,S,D) when it is this character's turn.
     * 
     * There is a cooldown on pressing to prevent spamming, and then there is a timer that regulates 
     * when the input is accepted.
     * 
     * When the block timer ends, either by timing out or successfully blocking,
     * the character moves on to the next attack.
     */

    //Effects for successful block
    public void ShowBlockParticles()
    {
        // Freezing timeScale makes the hit-stop visible. Countdown restores it, so it must be
        // started right after and must run on unscaled time.
        Time.timeScale = 0;
        StartCoroutine(Countdown(0.1f));
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.1f,false);
        GameObject newBlock = GameObject.Instantiate(blockIndicator, transform.position, Quaternion.identity, transform);
        if (!ThemBattleController.isFinalFight)
        {
            newBlock.AddComponent<CharacterSpriteInterpolater>().copyFrom = GetComponent<CharacterSpriteInterpolater>();
        }
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetBlockImpactSound());
        if (specialAttack != null)
        {
            specialAttack.DecreaseCooldown();
        }
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_block");
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idler");
        // A successful block clears the cooldown and both block flags, so the next attack can be
        // blocked at once without waiting for the window to expire.
        blockCooldown = 0f;
        normalBlocking = false;
        perfectBlocking = false;
        canBlock = true;

        if (currentEquipment == EquipmentManager.EquipmentList.FlaskOfUnlimitedAppleJuice)
        {
            Heal(2);
        }
    }

    void Update()
    {
        if (PauseController_2D.paused)
        {
            return;
        }

        //Here is when we unequip items for the final fight
        if (ThemBattleController.isFinalFight)
        {
            // While the final fight runs, every party member is unequipped on every frame.
            foreach (Transform element in PartyManager.manager.transform)
            {
                if (element.GetComponent<PartyMember>() != null)
                {
                    element.GetComponent<PartyMember>().UnEquipCurrent();
                }
            }
        }

        if (GetComponent<AudioSource>() != null)
        {
            // The volume is reapplied every frame so changes to the battle volume take effect
            // mid-fight.
            GetComponent<AudioSource>().volume = SoundVolumeManager.BattleSoundVolume;
        }

        if (ThemBattleController.isFinalFight && GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().enabled = false;
        }

        if (PlayerPrefReset.DevMode && Input.GetKeyDown(KeyCode.Backslash))
        {
            if (!invincible)
            {
                invincible = true;
                ShowHitParticles();
            }
            else
            {
                invincible = false;
            }
        }
        //If not the friendo, the NPC component will determine if we arelistening to dialouge
        if (speaking && !isFriendo)
        {
            // Speaking lasts exactly as long as this NPC's message box is active.
            speaking = GetComponent<NPC>().MessageBoxObject.activeInHierarchy;
        }

        //The exit dialouge controlls what node the NPC script will start at using the "current node" integer
        // So we just set it to the exit dialouge nodes and have it say the nodes as the friendo walks away
        if (isDead && !speaking)
        {
            if (transform.localPosition.x > -10)
            {
                transform.Translate(Vector3.right * Time.deltaTime * -4.75f);
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idler");
                GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");
            }
            else
            {
                //The beat bomb item has an additional death effect where when your hp hits zero, the last person who
                // hit you with an attack takes damage.  Here is where the last attacker is used in that way.
                if (lastAttacker != null && currentEquipment == EquipmentManager.EquipmentList.BeatBomb)
                {
                    // Beat bomb fires only after the exit walk and only if someone hit this actor.
                    // It deals a fixed 20 and is consumed.
                    lastAttacker.TakeDamage(20f, 0.15f);
                    PartyManager.RemoveEquipment(EquipmentManager.EquipmentList.BeatBomb);
                    NPCMessage message = new NPCMessage();
                    message.text = "BEAT BOMB removed from inventory";
                    message.isObject = true;
                    message.readSpeed = 0.02f;
                    List<NPCMessage> messageList = new List<NPCMessage>();
                    messageList.Add(message);

                    EncounterController.currentEncounter.GetComponent<NPC>().AddDialouge(messageList);
                    EncounterController.currentEncounter.GetComponent<NPC>().InitiateDialouge(false,true);
                    EncounterController.narratorReading = true;
                    currentEquipment = EquipmentManager.EquipmentList.None;
                }

                characterStats.gameObject.SetActive(false);
                // This check must come before Remove, because it relies on the team still having
                // three members. With three on the team and turn number 1, the turn number is
                // reset to 0.
                if (EncounterController.currentEncounter.currentTeam == EncounterController.ATTACKING_TEAM.FRIENDLY && EncounterController.currentEncounter.friendlyTeam.Count == 3 && EncounterController.currentEncounter.GetTurnNumber() == 1)
                {
                    EncounterController.currentEncounter.SetTurnNumber(0);
                }
                EncounterController.currentEncounter.friendlyTeam.Remove(this);
                Destroy(gameObject);
                
            }
        }

        //Handle player actions
        //Here is the time that the player has to have the option to block.  If the character has already completed the last input
        // then they get their "turn" but are not selecting any buttons or triggering any input animations.
        if (!speaking && !isDead && EncounterController.encounterMode == EncounterController.ENCOUNTER_MODE.DEFENSE)
        {
            ProcessBlocking();
        }
        else
        {
            // Outside defense, any unfinished block is dropped and the character returns to idle.
            // The prompt's parts are re-enabled, then the prompt itself is hidden, so it reappears
            // whole next time.
            if (normalBlocking || perfectBlocking)
            {
                normalBlocking = false;
                perfectBlocking = false;
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_block");
                GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idler");
            }
            blockButton.GetComponent<SpriteRenderer>().enabled = true;
            blockButton.transform.GetChild(0).gameObject.SetActive(true);
            blockButton.SetActive(false);
        }

        //This is when the character is moving into their standby position, then the attack selection mode is opened up for them and we 
        // wait for their move.
        if (movingToPosition)
        {
            transform.Translate(Vector3.right * Time.deltaTime * 2f);
            // The turn only starts once the actor reaches the standby x. Until then the move menu
            // stays closed.
            if (transform.position.x >= waitPosition.x)
            {
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkr");
                GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idler");
                if (gameObject.name.Equals("Friendo"))
                {
                    GetComponent<Animator>().SetTrigger("stop");
                }
                moveSelectionWindow.gameObject.SetActive(true);
                movingToPosition = false;
                isTurn = true;
            }
        }

        if (isShaking)
        {
            Shake();
        }

        //Since the hurt sprite is temporary, here is where it is determined when to go back to "normal mode"
        if(hurtTimer > 0f)
        {
            hurtTimer -= Time.deltaTime;
            // The hurt portrait lasts 0.75 s after the last hit, and each new hit restarts that
            // time.
            if(hurtTimer <= 0f)
            {
                characterStats.UpdateProfilePicture(PartyManager.manager.transform.GetChild(partyMemberOrder).GetComponent<PartyMember>().GetPortrait());
            }
        }

        if (fading)
        {
            // While a teammate overlaps, alpha falls at 2.75 per second down to about 0.4.
            // Afterwards it rises back to 1 at the same rate.
            if(GetComponent<SpriteRenderer>().color.a > 0.4f)
            {
                GetComponent<SpriteRenderer>().color -= new Color(0f, 0f, 0f, Time.deltaTime * 2.75f);
            }
        }
        else
        {
            if(GetComponent<SpriteRenderer>().color.a < 1)
            {
                GetComponent<SpriteRenderer>().color += new Color(0f, 0f, 0f, Time.deltaTime * 2.75f);
            }
        }
    }

    public void SelectMove(int selectedMove)
    {
        // 0 selects the basic attack and 1 the special attack. Any other value does nothing.
        if (selectedMove == 0)
        {
            basicAttack.PrepareTargetSelection();
        }
        else if (selectedMove == 1)
        {
            specialAttack.PrepareTargetSelection();
        }
    }


    //If the input is a perfect block, the playeris notified of such later on when the attack targets this character
    // and they see someone moving to this character.
    private void ProcessBlocking()
    {
        // The block prompt is only shown while blocking is available and the modifier icon viewer
        // has no sprite, so it never overlaps a modifier icon.
        if (canBlock && GetComponent<ModifierController>().iconViewer.GetComponent<SpriteRenderer>().sprite == null)
        {
            blockButton.gameObject.SetActive(true);
            blockButton.GetComponent<SpriteRenderer>().enabled = true;
            blockButton.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            blockButton.GetComponent<SpriteRenderer>().enabled = false;
            blockButton.transform.GetChild(0).gameObject.SetActive(false);
        }

        // A new press is only accepted while no block is running and canBlock is set, so holding
        // or mashing the key can't restart the window.
        if (Input.GetKeyDown(blockKey) && !normalBlocking && !perfectBlocking && canBlock)
        {
            GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetBlockSound());
            GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idler");
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_block");
            // Each press opens a window of blockTime seconds that starts out as a perfect block.
            // With the defaults it stays perfect for 0.27 - 0.1 = 0.17 s and counts as normal for
            // the last 0.1 s. With BuddysBreakfast it is 0.45 - 0.1 = 0.35 s perfect.
            blockTimer = blockTime;
            perfectBlocking = true;
            canBlock = false;
            // This overwrites the initial blockCooldown, so the 0.25 s cooldown applies after
            // every timed-out block.
            blockCooldown = blockCooldownTime;
        }

        if (perfectBlocking || normalBlocking || !canBlock)
        {
            // Once the remaining time drops to perfectBlockMin, the block is downgraded to a
            // normal block for the rest of the window.
            if (perfectBlocking && blockTimer <= perfectBlockMin)
            {
                perfectBlocking = false;
                normalBlocking = true;
            }

            if (blockTimer <= 0f)
            {
                // A defeated character is not sent back to idle here, so their death animation
                // isn't overridden.
                if (currentFriendshipPoints > 0)
                {
                    GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_block");
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idler");
                }
                // Blocking only becomes available again after the window has ended and the
                // cooldown has also run out, about 0.27 + 0.25 s after the press by default.
                blockCooldown -= Time.deltaTime;
                normalBlocking = false;
                if (blockCooldown <= 0f)
                {
                    canBlock = true;
                }
            }
            else
            {
                blockTimer -= Time.deltaTime;
            }
        }
    }

    //Resting heals this character and ends the move
    public void Rest()
    {
        mySpotlightMask.SetActive(false);
        basicAttack.EndMove();
        // CauldronRecipe gives a 1 in 4 chance to rest for 10 instead of 5.
        if (currentEquipment == EquipmentManager.EquipmentList.CauldronRecipe && Random.Range(1, 5) == 1)
        {
            Heal(10);
        }
        else
        {
            Heal(5);
        }
        EncounterController.currentEncounter.HideDarkness();
    }

    //This is where MISS particle and text come up when the player dodges an attack
    public void ReceiveMiss()
    {
        GameObject particleMiss = GameObject.Instantiate(damageTextPrefab, transform);
        particleMiss.transform.localPosition = new Vector3(0, centerHeight, 0.2f);
        particleMiss.GetComponent<TextMesh>().text = "MISS";
        float xForce = Random.Range(-0.25f, 0.25f);
        particleMiss.GetComponent<Rigidbody>().AddForce((Vector3.up + new Vector3(xForce, 0, 0)) * 300);
        // Torque opposite to the horizontal push makes the text tip in the direction it drifts.
        if (xForce > 0)
        {
            particleMiss.GetComponent<Rigidbody>().AddTorque(Vector3.forward * -40);
        }
        else
        {
            particleMiss.GetComponent<Rigidbody>().AddTorque(Vector3.forward * 40);
        }
    }

    /* DamageProcess
     * 
     * The character process damage by subtracting their currentFriendshipPoints and then
     * changes the decrease in HP to the character's stat display.  Additional shield effects and
     * modifiers are also processed.
     */
    public void TakeDamage(float amount, float shakeIntensity = 0.15f)
    {
        float beforeHit = currentFriendshipPoints;

        if (ThemBattleController.isFinalFight)
        {
            ThemBattleController.battleController.RandomizeUI();
        }

        // Insecure and Muscle_Memory exclude each other, and Insecure wins if both are present.
        // The equipment multipliers below stack on top. For example, 10 with Insecure and PearCake
        // gives 30.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Insecure))
        {
            amount *= 1.5f;
        }
        else if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Muscle_Memory))
        {
            amount /= 2f;
        }

        if (currentEquipment == EquipmentManager.EquipmentList.PearCake)
        {
            amount *= 2;
        }

        // Random.Range with ints excludes the upper bound, so this picks 1 to 4: a 1 in 4 chance
        // to halve the damage.
        if (currentEquipment == EquipmentManager.EquipmentList.SarahsRunningShoes && Random.Range(1, 5) == 1)
        {
            amount /= 2;
        }

        if (invincible)
        {
            amount = 0;
        }

        GameObject particleDamage = GameObject.Instantiate(damageTextPrefab, transform);
        particleDamage.transform.localPosition = new Vector3(0, centerHeight, 0.2f);
        // The number shown is the damage before any shield absorbs it, truncated toward zero. For
        // example, 7.5 displays as "7".
        particleDamage.GetComponent<TextMesh>().text = ((int)amount).ToString();
        float xForce = Random.Range(-0.25f, 0.25f);
        particleDamage.GetComponent<Rigidbody>().AddForce((Vector3.up + new Vector3(xForce, 0, 0)) * 300);
        if (xForce > 0)
        {
            particleDamage.GetComponent<Rigidbody>().AddTorque(Vector3.forward * -40);
        }
        else
        {
            particleDamage.GetComponent<Rigidbody>().AddTorque(Vector3.forward * 40);
        }
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_damaged");
        // The shield soaks damage first. Only the overflow reaches FP. For example, a shield of 5
        // hit for 8 goes to -3, so 3 damage carries through and the barrier is removed.
        if (curShieldAmount > 0)
        {
            curShieldAmount -= amount;
            characterStats.UpdateBarrier(curShieldAmount, GetStartFP());
            if (curShieldAmount <= 0)
            {
                amount = Mathf.Abs(curShieldAmount);
                curShieldAmount = 0;
                GetComponent<ModifierController>().RemoveModifier(Modifier.MODIFIER.Emotional_Barrier);
                characterStats.DisableBarrier();
            }
            else
            {
                amount = 0;
            }
        }
        currentFriendshipPoints -= amount;
        // Anything below 1 counts as defeat and is floored to 0. For example, 0.5 FP left becomes
        // 0.
        if (currentFriendshipPoints < 1)
        {

            currentFriendshipPoints = 0;
            // Pinecone revives to the party member's max health once and is consumed from the
            // inventory and from this actor.
            if (currentEquipment == EquipmentManager.EquipmentList.Pinecone)
            {
                currentFriendshipPoints = PartyManager.manager.transform.GetChild(partyMemberOrder).GetComponent<PartyMember>().GetMaxHealth();
                PartyManager.RemoveEquipment(EquipmentManager.EquipmentList.Pinecone);
                NPCMessage message = new NPCMessage();
                message.text = "PINECONE removed from inventory";
                message.isObject = true;
                message.readSpeed = 0.02f;
                List<NPCMessage> messageList = new List<NPCMessage>();
                messageList.Add(message);

                EncounterController.currentEncounter.GetComponent<NPC>().AddDialouge(messageList);
                EncounterController.narratorReading = true;
                currentEquipment = EquipmentManager.EquipmentList.None;
            }
        }
        characterStats.UpdateHealth(currentFriendshipPoints, GetStartFP());
        // The persistent party member stores an int, so fractional FP is truncated there.
        PartyManager.manager.transform.GetChild(partyMemberOrder).GetComponent<PartyMember>().SetHealth((int)currentFriendshipPoints);

        ShowHitParticles();

        // Friendo falling ends the encounter immediately, and none of the hurt effects below are
        // played.
        if (isFriendo && currentFriendshipPoints < 1f)
        {
            EncounterController.currentEncounter.flawless = false;
            EncounterController.currentEncounter.InitiateGameOver();
        }
        else
        {
            hurtTimer = 0.75f;
            characterStats.UpdateProfilePicture(hurtSprite);
            GetComponent<ObjectShaker>().InitiateShake(shakeIntensity);
            if (GetComponent<CharacterSpriteInterpolater>() != null)
            {
                gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(currentFriendshipPoints / GetStartFP());
            }
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetWeakHitSound());

            //Way overkill, but to do certain things at a specific health threshold, here is a way that is hooked into the battle
            //controller (and that's not so efficient) but certainly works while not changing the function in any way

            //WHEN THE HEART IS WAY TOO LOW
            if (currentFriendshipPoints < 10 && currentEquipment == EquipmentManager.EquipmentList.QuestionableBlackBelt && !blackBeltUsed)
            {
                GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Emotional_Barrier);
                blackBeltUsed = true;
            }
            // The crowd cheer and the loss of flawless only happen when FP actually fell. A hit
            // fully absorbed by the shield or made zero by invincibility leaves flawless intact.
            if (currentFriendshipPoints < beforeHit)
            {
                if (RaffCrowdCheer.cheerCrowd != null)
                {
                    RaffCrowdCheer.Cheer();
                }
                EncounterController.currentEncounter.flawless = false;
            }
        }
    }

    //Some items increase FP max
    public float GetStartFP()
    {
        // For example, startFriendshipPoints of 50 gives 60 with GlassOfWater and 70 with
        // DeadGrandma. Both healing caps and health-bar fractions use this value.
        if (currentEquipment == EquipmentManager.EquipmentList.GlassOfWater)
        {
            return startFriendshipPoints + 10;
        }
        if (currentEquipment == EquipmentManager.EquipmentList.DeadGrandma)
        {
            return startFriendshipPoints + 20;
        }
        return startFriendshipPoints;
    }

    //The particles can easily be discarded through all the other objects in the scene during idle, so the distance shouldn't matter
    private void ShowHitParticles()
    {
        // The hit effect is parented to the actor and destroyed after 0.75 s.
        GameObject.Destroy(GameObject.Instantiate(hitParticles, transform.position + transform.up * (centerHeight), Quaternion.identity, transform), 0.75f);
    }

    //This performs the healing, then heals the persiste3nt party member object as well
    public override void Heal(float amount, bool playerHealing = true)
    {
        // While Stinky is applied, healing becomes damage of the same amount, and base.Heal is
        // skipped.
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Stinky))
        {
            TakeDamage(amount);
            Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.15f);

            return;
        }
        currentFriendshipPoints += amount;
        // Healing is capped at the equipment-adjusted max from GetStartFP, not at
        // startFriendshipPoints.
        if (currentFriendshipPoints > GetStartFP())
        {
            currentFriendshipPoints = GetStartFP();
        }
        characterStats.UpdateHealth(currentFriendshipPoints, GetStartFP());
        PartyManager.manager.transform.GetChild(partyMemberOrder).GetComponent<PartyMember>().SetHealth((int)currentFriendshipPoints);
        characterStats.UpdateProfilePicture(PartyManager.manager.transform.GetChild(partyMemberOrder).GetComponent<PartyMember>().GetPortrait());

        if (GetComponent<CharacterSpriteInterpolater>() != null)
        {
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(currentFriendshipPoints / GetStartFP());
        }
        base.Heal(amount, playerHealing);
    }

    //After a successful block, the game briefly pauses before continuing!
    private IEnumerator Countdown(float duration)
    {
        // With 0.1 this loop runs once: 0.1 - 0.1 leaves 0, ending the freeze after about 0.1 real
        // seconds.
        while (duration > 0f)
        {
            duration -= 0.1f;
            // Scaled waits would never finish while timeScale is 0, so the wait counts unscaled
            // time instead.
            yield return WaitForUnscaledSeconds(0.1f);
        }
        // Only this line undoes the freeze set in ShowBlockParticles. If the coroutine stops
        // early, the game stays frozen.
        Time.timeScale = 1;
    }

    private IEnumerator WaitForUnscaledSeconds(float dur)
    {
        float cur = 0;
        while (cur < dur)
        {
            yield return null;
            cur += Time.unscaledDeltaTime;

        }
    }

    //Can't assign the human assets directly, because you don't want to have the human assets persist beyond the one
    // battle they are used in, so instead the party member script is used.  Here the human assets are pieced together with
    // that, then passed on to the battle UI object.
    public void AssignCharacterStats(FriendlyStatUpdater characterStats)
    {
        this.characterStats = characterStats;
        // The stat panel is only filled and shown for party members with health left, so a
        // defeated member's panel stays as it was.
        if (PartyManager.manager.transform.GetChild(partyMemberOrder).GetComponent<PartyMember>().GetCurrentHealth() > 0)
        {
            characterStats.gameObject.SetActive(true);
            characterStats.SetName(gameObject.name);
            characterStats.SetHealth(PartyManager.manager.transform.GetChild(partyMemberOrder).GetComponent<PartyMember>());
            characterStats.UpdateProfilePicture(PartyManager.manager.transform.GetChild(partyMemberOrder).GetComponent<PartyMember>().GetPortrait());
        }
    }

    public void InitiateShake(float intensity)
    {
        shakeUpdateTimer = 0.035f;
        shakeIntensity = intensity;
        shakeOrigin = transform.position;
        isShaking = true;
    }

    public override void AddBarrier()
    {
        // A barrier always resets to a flat 25, regardless of any shield that was left.
        curShieldAmount = 25;
        characterStats.UpdateBarrier(curShieldAmount,GetStartFP());
    }

    public override void RemoveBarrier()
    {
        curShieldAmount = 0;
        characterStats.DisableBarrier();
    }

    public void DisableBlocking()
    {
        canBlock = false;
    }
    public void EnableBlocking()
    {
        canBlock = true;
    }

    private void Shake()
    {
        if (shakeIntensity <= 0f)
        {
            isShaking = false;
            return;
        }

        shakeUpdateTimer -= Time.deltaTime;

        // The position is re-randomized around shakeOrigin every 0.035 s. Intensity only drops on
        // those ticks, and z is kept.
        if (shakeUpdateTimer <= 0f)
        {
            shakeIntensity -= Time.deltaTime * 1.75f;
            transform.position = new Vector3(shakeOrigin.x + Random.Range(-shakeIntensity, shakeIntensity), shakeOrigin.y + Random.Range(-shakeIntensity, shakeIntensity), transform.position.z);
            shakeUpdateTimer = 0.035f;
        }
    }

    public void SayExit()
    {
        // Exit lines play only once, because isDead blocks repeat calls. Friendo never uses them.
        if (!speaking && !isDead && !isFriendo)
        {
            foreach (NPCMessage element in exitDialougeA)
            {
                // The player name is written into the serialized messages in place, so the
                // placeholder is gone after the first replacement.
                element.text = element.text.Replace("[PLAYER]", NPC.playerName);
            }
            foreach (NPCMessage element in exitDialougeB)
            {
                element.text = element.text.Replace("[PLAYER]", NPC.playerName);
            }

            speaking = true;
            isDead = true;

            // Random.Range with ints excludes 2, so each exit line set has an even chance.
            if (Random.Range(0, 2) == 0)
            {
                GetComponent<NPC>().ReplaceDialouge(exitDialougeA);
            }
            else
            {
                GetComponent<NPC>().ReplaceDialouge(exitDialougeB);
            }
            GetComponent<NPC>().ParsePlayerPrefs();
            GetComponent<NPC>().InitiateDialouge(false, true);

        }
    }

    public void CheckHealth()
    {
        if (currentFriendshipPoints <= 0)
        {
            EncounterController.currentEncounter.AddDeadFriendlyActor(this);
        }
    }

    //Used for fading out the actor and their shadow once teammates pass in front.  There's a shader for this -- but it doesn't 
    // work with the current sprite pipeline!
    private void OnTriggerEnter(Collider other)
    {
        // Colliders under this actor's own transform are ignored, so the actor doesn't fade
        // itself.
        if (other.gameObject.tag == "Party Member" && other.gameObject.transform.parent != transform)
        {
            fading = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Party Member" && other.gameObject.transform.parent != transform)
        {
            fading = false;
        }
    }
}
