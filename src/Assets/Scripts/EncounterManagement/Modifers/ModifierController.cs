/*
 * Tracks the buffs and debuffs on one encounter actor. It queues narrator dialogue when a modifier
 * is gained or lost, and drives the icon shown above the actor. ApplyModifier copies a template
 * from ModifierList, narrates it and adds it. UpdateCooldowns counts each copy down once per call
 * and hands expired ones to RemoveModifier, which narrates the loss, clears barriers and mirrors
 * the removal to a party member. CheckModifier answers presence and also fires the modifier's
 * per-turn effect. The static modifierViewLocked flag is shared by every controller: narration and
 * effects set it, Update clears it, and while it is set, Tab browsing of icons is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModifierController : MonoBehaviour
{
    /// <summary>
    /// Modifiers currently on this actor, at most one per MODIFIER value because ApplyModifier
    /// ignores a name that is already present. Start creates it empty if the inspector left it
    /// null.
    /// </summary>
    public List<Modifier> appliedModifiers;

    /// <summary>
    /// Icon that cycles through the applied modifiers while Tab is held, and that shows a single
    /// modifier when one is gained, removed or triggered. When it is null, all icon display is
    /// skipped.
    /// </summary>
    public ModifierIcon iconViewer;

    /// <summary>
    /// Actor named in the Unconditional_Love narration. Both the gain and the loss messages read
    /// it, so it must be set before that modifier is applied or removed.
    /// </summary>
    [SerializeField]
    private EncounterActor lover;

    /// <summary>
    /// Static, so one flag covers every controller. It is set whenever narration is queued or an
    /// effect fires, and while it is set, Tab browsing is off. Update releases it after the
    /// narrator has run and stopped, or when a timed icon runs out.
    /// </summary>
    public static bool modifierViewLocked = false;

    /// <summary>
    /// Seconds left on an icon shown by ShowIcon with a nonzero timer. Update counts it down only
    /// while keepVisual is false.
    /// </summary>
    private float visualTimer;
    private bool isKudos;
    private bool isInsecure;

    /// <summary>
    /// Base scale captured in Start. The two sizes below are scaled from it; for example, a scale
    /// of (1, 1, 1) gives 1.75 and 0.75 on each axis.
    /// </summary>
    private Vector3 startSize;
    private Vector3 kudosSize;
    private Vector3 insecureSize;
    private float demonstrateVisualTime = 1.0f;

    /// <summary>
    /// Set once NarratorRead has started the narrator on queued dialogue.
    /// </summary>
    private bool readingDescription;

    #region Graphics
    /// <summary>
    /// Index of the PartyManager child whose PartyMember mirrors removals from this actor. A value
    /// of -1 means no mirror is updated. Start sets it to -1, so any value assigned before Start is
    /// overwritten.
    /// </summary>
    public int characterID;
    /// <summary>
    /// Records that Tab hid the battle darkness or the move menu, so that each one is restored only
    /// if this controller hid it.
    /// </summary>
    private bool darknessVisible;
    private bool menuVisible;

    /// <summary>
    /// True while a timed icon from ShowIcon is up. It blocks both Tab browsing and the narration
    /// check in Update until the timer expires.
    /// </summary>
    private bool forceShowing;
    /// <summary>
    /// Static, so it is shared by every controller. It records that the encounter NPC was seen
    /// running dialogue while the view was locked, so that the NPC's later stop can release the
    /// lock.
    /// </summary>
    public static bool wasNarrating;
    private bool stillUpdatingNarrator;
    #endregion

    #region Start / Update

    // Start is called before the first frame update
    private void Start()
    {
        if (appliedModifiers == null)
        {
            appliedModifiers = new List<Modifier>();
        }

        startSize = transform.localScale;
        kudosSize = transform.localScale * 1.75f;
        insecureSize = transform.localScale * 0.75f;

        characterID = -1;

        // Adds at most one EnvironmentSpriteGrabber to the icon and marks it animated.
        if (iconViewer != null && iconViewer.GetComponent<EnvironmentSpriteGrabber>() == null)
        {
            iconViewer.gameObject.AddComponent<EnvironmentSpriteGrabber>().animated = true;
        }
    }

    private void Update()
    {
        #region Fixing visual bug
        // While the view is locked by narration rather than by a timed icon, this watches the
        // encounter NPC. Once the NPC has been seen initiated and then stops being initiated, the
        // narration is over and the lock is released. Both flags are static, so any controller's
        // Update can release the lock.
        if (modifierViewLocked && !forceShowing)
        {
            if (EncounterController.currentEncounter.GetComponent<NPC>().initiated)
            {
                wasNarrating = true;
            }

            if (wasNarrating && !EncounterController.currentEncounter.GetComponent<NPC>().initiated)
            {
                wasNarrating = false;
                modifierViewLocked = false;
            }
        }
        #endregion

        // Tab browsing runs only when there is an icon, nothing holds the view lock and no timed
        // icon is up.
        if (iconViewer != null && !modifierViewLocked && !forceShowing)
        {
            // On the frame Tab goes down, this hides the battle darkness if it has any alpha, and
            // hides this actor's move menu if it is open. Each is recorded so the branch below
            // restores only what was hidden here.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                if (EncounterController.currentEncounter.battleDarkness.GetComponent<SpriteRenderer>().color.a > 0)
                {
                    darknessVisible = true;
                    EncounterController.currentEncounter.HideDarkness();
                }

                if (GetComponent<FriendlyEncounterActor>() != null && GetComponent<FriendlyEncounterActor>().moveSelectionWindow.gameObject.activeInHierarchy)
                {
                    menuVisible = true;
                    GetComponent<FriendlyEncounterActor>().moveSelectionWindow.gameObject.SetActive(false);
                }
            }

            if (Input.GetKey(KeyCode.Tab) && iconViewer != null)
            {
                // Called every frame while Tab is held. DisplayIcons runs its own timer to step
                // through appliedModifiers.
                iconViewer.DisplayIcons();
            }

            if (Input.GetKeyUp(KeyCode.Tab) && iconViewer != null)
            {
                iconViewer.HideIcon();
            }

            // This check runs on every frame without Tab, but it does nothing unless a Tab press
            // set one of the flags.
            if (!Input.GetKey(KeyCode.Tab))
            {
                if (darknessVisible)
                {
                    EncounterController.currentEncounter.ShowDarkness();
                    darknessVisible = false;
                }

                if (menuVisible)
                {
                    GetComponent<FriendlyEncounterActor>().moveSelectionWindow.gameObject.SetActive(true);
                    menuVisible = false;
                }
            }
        }
        else if (!keepVisual && visualTimer > 0)
        {
            // This branch is reached when the view is locked, a timed icon is up, or there is no
            // icon. A timer started by ShowIcon(mod, 0.6f) runs out after 0.6 s of frames; then
            // both locks are cleared and the visual is hidden. A keepVisual icon or a zero timer
            // skips this countdown, so such an icon stays up until something else hides it.
            visualTimer -= Time.deltaTime;

            if (visualTimer < 0)
            {
                forceShowing = false;
                modifierViewLocked = false;
                HideVisual();
            }
        }
    }

    private void Open()
    {
    }
    #endregion

    #region Loading / Reading

    public void LoadModifiers()
    {
    }

    /// <summary>
    /// Starts the encounter NPC's dialogue when the narration methods below have queued anything.
    /// It does nothing during the final fight or when the queue is empty.
    /// </summary>
    public void NarratorRead()
    {
        if (ThemBattleController.isFinalFight)
        {
            return;
        }

        if (EncounterController.currentEncounter.GetComponent<NPC>().GetDialogue().Count > 0)
        {
            EncounterController.currentEncounter.GetComponent<NPC>().InitiateDialouge(false, true);
            readingDescription = true;
        }
    }
    #endregion

    #region Manage Modifiers

    #region Users
    public void ApplyLoverMod(EncounterActor lover)
    {
        // The lover is set first because the Unconditional_Love narration built inside
        // ApplyModifier reads it. The cooldown of 2 overrides the template's turn count, so two
        // UpdateCooldowns calls remove the modifier (2 → 1 → 0).
        this.lover = lover;
        ApplyModifier(Modifier.MODIFIER.Unconditional_Love, 2);
    }

    #endregion

    #region Apply / Remove

    public void RemoveModifier(Modifier.MODIFIER modName)
    {
        // Finds the first applied modifier with this name, which is the only one because
        // ApplyModifier rejects duplicates. A name that is not applied leaves everything
        // unchanged.
        Modifier modToRemove = null;
        foreach (Modifier mod in appliedModifiers)
        {
            if (mod.modifier == modName)
            {
                modToRemove = mod;
                break;
            }
        }

        if (modToRemove != null)
        {
            // Locks the view and pins the icon with keepVisual set and no timer, so Update's
            // countdown leaves it up. Removing Awkward_Silence shows no icon.
            modifierViewLocked = true;

            if (modToRemove.modifier != Modifier.MODIFIER.Awkward_Silence)
            {
                ShowIcon(modToRemove, 0, true);
            }

            // Takes the actor's barrier away, matching the AddBarrier done when Emotional_Barrier
            // was applied.
            if (modName == Modifier.MODIFIER.Emotional_Barrier)
            {
                GetComponent<EncounterActor>().RemoveBarrier();
            }

            //Update Narrator
            UpdateNarratorWithRemoval(modToRemove);

            appliedModifiers.Remove(modToRemove);

            // The party member copy is updated after the local removal; a characterID of -1 skips
            // it.
            if (characterID != -1)
            {
                PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().RemoveModifier(modName);
            }
        }
    }

    public void RemoveAllDebuffs()
    {
        // Loops over a snapshot so debuffs can be removed from appliedModifiers mid-loop without
        // breaking the enumeration. Unlike RemoveModifier, it shows no icon and touches no
        // barrier. Each removed debuff queues its own removal narration and also calls
        // RemoveAllDebuffs on the mirrored party member.
        foreach (Modifier mod in new List<Modifier>(appliedModifiers))
        {
            if (mod.buffType == Modifier.MODIFIER_TYPE.DEBUFF)
            {
                //Update Narrator
                UpdateNarratorWithRemoval(mod);

                appliedModifiers.Remove(mod);

                if (characterID != -1)
                {
                    PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().RemoveAllDebuffs();
                }
            }
        }
    }
    #endregion

    #region Gets

    public EncounterActor GetLover()
    {
        return lover;
    }
    #endregion

    #region Application

    public void ApplyModifier(Modifier.MODIFIER modName, int coolDown = 0, bool loaded = false)
    {
        // Adds a per-actor copy of the ModifierList template. It does nothing in the final fight,
        // logs a warning for an unknown name, and ignores a name already applied, so an existing
        // cooldown is not refreshed. A loaded call skips the narration, the view lock and the
        // cooldown reset, keeping whatever counter the copy carried, and it bypasses debuff
        // immunity. Otherwise a coolDown of 0 falls back to the template's turn count inside
        // ResetCooldown.
        if (ThemBattleController.isFinalFight)
        {
            return;
        }

        // The ?. leaves toApply null when ModifierList has no template with this name.
        Modifier toApply = ModifierList.FetchBuff(modName)?.Copy();

        if (toApply != null)
        {
            Modifier check = ContainsModifier(modName);

            if (check == null)
            {
                if (!loaded)
                {
                    //Update Narrator
                    UpdateNarratorWithIntro(toApply);

                    modifierViewLocked = true;
                    // Narration is queued before the immunity check below, so an ignored debuff
                    // still gets its announcement.
                    toApply.ResetCooldown(coolDown);
                }

                // The barrier is added here, before the list insert. Emotional_Barrier is a BUFF,
                // so the immunity check below never drops it.
                if (modName == Modifier.MODIFIER.Emotional_Barrier)
                {
                    if (GetComponent<FriendlyEncounterActor>() != null)
                    {
                        GetComponent<FriendlyEncounterActor>().AddBarrier();
                    }
                    else
                    {
                        GetComponent<EnemyEncounterActor>().AddBarrier();
                    }
                }

                // A debuff is dropped while Decently_Healthy is active, unless the call is loaded.
                // ContainsModifier is used here rather than CheckModifier so that this test fires
                // no effect. The narration above has already called CheckModifier and queued the
                // 'ignored' line for this case.
                if (loaded || toApply.buffType != Modifier.MODIFIER_TYPE.DEBUFF || ContainsModifier(Modifier.MODIFIER.Decently_Healthy) == null)
                {
                    appliedModifiers.Add(toApply);
                }
            }
        }
        else
        {
            print("WARNING: CANNOT FIND MODIFIER " + modName);
        }
    }

    private void UpdateNarratorWithIntro(Modifier mod)
    {
        // Appends one narration block to the encounter NPC's dialogue: a SHOW ICON marker, the
        // flavour lines, then a HIDE ICON marker. Both markers point at the same new
        // Event_DisplayBuffIcon on the encounter object. That component receives this controller,
        // the modifier and a buff or debuff sound. dialougeCount tells it the block length: 4 for
        // the usual two lines, or 3 when a debuff is ignored.
        if (ThemBattleController.isFinalFight)
        {
            return;
        }

        List<NPCMessage> dialogue = new List<NPCMessage>();

        Event_DisplayBuffIcon eventController = EncounterController.currentEncounter.gameObject.AddComponent<Event_DisplayBuffIcon>();
        eventController.iconDisplay = this;
        eventController.mod = mod.modifier;
        eventController.showing = false;

        if (mod.buffType == Modifier.MODIFIER_TYPE.BUFF)
        {
            // The sound is chosen only by buffType, so an ignored debuff still gets the debuff
            // sound.
            eventController.showSound = EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetBuffSound();
        }
        else
        {
            eventController.showSound = EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetDebuffSound();
        }

        NPCMessage iconMessage = new NPCMessage();
        iconMessage.text = "SHOW ICON";
        iconMessage.eventToPerform = eventController;
        dialogue.Add(iconMessage);

        modifierViewLocked = true;

        bool messageAdded = false;
        // CheckModifier here also fires Decently_Healthy's effect, a 0.6 s icon flash. When the
        // actor is immune, the debuff's own lines are replaced by a single 'ignored' message.
        if (mod.buffType == Modifier.MODIFIER_TYPE.DEBUFF && CheckModifier(Modifier.MODIFIER.Decently_Healthy))
        {
            NPCMessage newMessage = new NPCMessage();
            newMessage.isObject = true;
            newMessage.readSpeed = 0.02f;
            newMessage.text = gameObject.GetComponent<EncounterActor>().GetName() + " ignored the " + mod.GetName() + " debuff because they're so healthy!";
            dialogue.Add(newMessage);

            messageAdded = true;
        }

        if (!messageAdded)
        {
            #region Messages
            // Every MODIFIER value has a case. Each case adds two object-style lines at read speed
            // 0.02: one naming the actor, one describing the effect.
            switch (mod.modifier)
            {
                case Modifier.MODIFIER.Good_Vibes:
                    NPCMessage message = new NPCMessage();
                    message.isObject = true;
                    message.readSpeed = 0.02f;
                    message.text = gameObject.GetComponent<EncounterActor>().GetName() + " is feeling some GOOD VIBES right now!";

                    NPCMessage message2 = new NPCMessage();
                    message2.isObject = true;
                    message2.readSpeed = 0.02f;
                    message2.text = "They will heal for a few turns.";

                    dialogue.Add(message);
                    dialogue.Add(message2);
                    break;
                case Modifier.MODIFIER.Kudos:
                    NPCMessage message3 = new NPCMessage();
                    message3.isObject = true;
                    message3.readSpeed = 0.02f;
                    message3.text = "KUDOS to " + gameObject.GetComponent<EncounterActor>().GetName() + " for being so talented!";

                    NPCMessage message4 = new NPCMessage();
                    message4.isObject = true;
                    message4.readSpeed = 0.02f;
                    message4.text = "They will deal double damage on their next turn.";

                    dialogue.Add(message3);
                    dialogue.Add(message4);
                    break;
                case Modifier.MODIFIER.Muscle_Memory:
                    NPCMessage message5 = new NPCMessage();
                    message5.isObject = true;
                    message5.readSpeed = 0.02f;
                    message5.text = gameObject.GetComponent<EncounterActor>().GetName() + "'s brain has been filled with new MUSCLE MEMORY.";

                    NPCMessage message6 = new NPCMessage();
                    message6.isObject = true;
                    message6.readSpeed = 0.02f;
                    message6.text = "All incoming damage is halved for them for a few turns.";

                    dialogue.Add(message5);
                    dialogue.Add(message6);
                    break;
                case Modifier.MODIFIER.Decently_Healthy:
                    NPCMessage message7 = new NPCMessage();
                    message7.isObject = true;
                    message7.readSpeed = 0.02f;
                    message7.text = gameObject.GetComponent<EncounterActor>().GetName() + " is feeling a bit healthier than normal.";

                    NPCMessage message8 = new NPCMessage();
                    message8.isObject = true;
                    message8.readSpeed = 0.02f;
                    message8.text = "They are immune to all debuffs for a couple turns.";

                    dialogue.Add(message7);
                    dialogue.Add(message8);

                    break;
                case Modifier.MODIFIER.Emotional_Barrier:
                    NPCMessage message9 = new NPCMessage();
                    message9.isObject = true;
                    message9.readSpeed = 0.02f;
                    message9.text = gameObject.GetComponent<EncounterActor>().GetName() + " is getting a little bit emotional and has grown an EMOTIONAL BARRIER.";

                    NPCMessage message10 = new NPCMessage();
                    message10.isObject = true;
                    message10.readSpeed = 0.02f;
                    message10.text = "They will have temporary health for a couple turns.";

                    dialogue.Add(message9);
                    dialogue.Add(message10);
                    break;
                case Modifier.MODIFIER.Positive_Attitude:
                    NPCMessage message11 = new NPCMessage();
                    message11.isObject = true;
                    message11.readSpeed = 0.02f;
                    message11.text = gameObject.GetComponent<EncounterActor>().GetName() + " has developed a POSITIVE ATTITUDE during these tough times.";

                    NPCMessage message12 = new NPCMessage();
                    message12.isObject = true;
                    message12.readSpeed = 0.02f;
                    message12.text = "Careful, they'll reflect damage for a couple turns.";

                    dialogue.Add(message11);
                    dialogue.Add(message12);
                    break;
                case Modifier.MODIFIER.Existential_Crisis:
                    NPCMessage message13 = new NPCMessage();
                    message13.isObject = true;
                    message13.readSpeed = 0.02f;
                    message13.text = gameObject.GetComponent<EncounterActor>().GetName() + " is having an EXISTENTIAL CRISIS!";

                    NPCMessage message14 = new NPCMessage();
                    message14.isObject = true;
                    message14.readSpeed = 0.02f;
                    message14.text = "They might hurt themselves instead of attacking for a few turns.";

                    dialogue.Add(message13);
                    dialogue.Add(message14);
                    break;
                case Modifier.MODIFIER.Awkward_Silence:
                    NPCMessage message15 = new NPCMessage();
                    message15.isObject = true;
                    message15.readSpeed = 0.02f;
                    message15.text = gameObject.GetComponent<EncounterActor>().GetName() + " said a joke, but no one laughed. They have created an AWKWARD SILENCE.";

                    NPCMessage message16 = new NPCMessage();
                    message16.isObject = true;
                    message16.readSpeed = 0.02f;
                    message16.text = "Their next turn will be skipped.";

                    dialogue.Add(message15);
                    dialogue.Add(message16);
                    break;
                case Modifier.MODIFIER.Unconditional_Love:
                    NPCMessage message17 = new NPCMessage();
                    message17.isObject = true;
                    message17.readSpeed = 0.02f;
                    // Reads lover's GameObject name, so lover must already be set, as
                    // ApplyLoverMod does.
                    message17.text = gameObject.GetComponent<EncounterActor>().GetName() + " has grown UNCONDITIONAL LOVE for " + lover.gameObject.name + ".";

                    NPCMessage message18 = new NPCMessage();
                    message18.isObject = true;
                    message18.readSpeed = 0.02f;
                    message18.text = gameObject.GetComponent<EncounterActor>().GetName() + " will heal " + lover.gameObject.name + " when attacking them for a few turns.";

                    dialogue.Add(message17);
                    dialogue.Add(message18);
                    break;
                case Modifier.MODIFIER.Insecure:
                    NPCMessage message19 = new NPCMessage();
                    message19.isObject = true;
                    message19.readSpeed = 0.02f;
                    message19.text = gameObject.GetComponent<EncounterActor>().GetName() + " starts to feel INSECURE in front their friends.";

                    NPCMessage message20 = new NPCMessage();
                    message20.isObject = true;
                    message20.readSpeed = 0.02f;
                    message20.text = "They'll take more damage for a few turns. How embarrasing.";

                    dialogue.Add(message19);
                    dialogue.Add(message20);
                    break;
                case Modifier.MODIFIER.Butterflies:
                    NPCMessage message21 = new NPCMessage();
                    message21.isObject = true;
                    message21.readSpeed = 0.02f;
                    message21.text = "BUTTERFLIES appear in " + gameObject.GetComponent<EncounterActor>().GetName() + "'s stomach and are trying to eat their way out.";

                    NPCMessage message22 = new NPCMessage();
                    message22.isObject = true;
                    message22.readSpeed = 0.02f;
                    message22.text = "They will now take damage for a few turns.";

                    dialogue.Add(message21);
                    dialogue.Add(message22);
                    break;
                case Modifier.MODIFIER.Dumb_And_Dizzy:
                    NPCMessage message23 = new NPCMessage();
                    message23.isObject = true;
                    message23.readSpeed = 0.02f;
                    message23.text = gameObject.GetComponent<EncounterActor>().GetName() + " is feeling a little DUMB AND DIZZY.";

                    NPCMessage message24 = new NPCMessage();
                    message24.isObject = true;
                    message24.readSpeed = 0.02f;
                    message24.text = "Their attacks might miss for a few turns.";

                    dialogue.Add(message23);
                    dialogue.Add(message24);
                    break;
                case Modifier.MODIFIER.Stinky:
                    NPCMessage message25 = new NPCMessage();
                    message25.isObject = true;
                    message25.readSpeed = 0.02f;
                    message25.text = gameObject.GetComponent<EncounterActor>().GetName() + " is really STINKY and nobody wants to be near them.";

                    NPCMessage message26 = new NPCMessage();
                    message26.isObject = true;
                    message26.readSpeed = 0.02f;
                    message26.text = "They will take damage when healed for a few turns.";

                    dialogue.Add(message25);
                    dialogue.Add(message26);
                    break;
            }
            #endregion
        }

        NPCMessage iconHideMessage = new NPCMessage();
        iconHideMessage.text = "HIDE ICON";
        iconHideMessage.eventToPerform = eventController;
        dialogue.Add(iconHideMessage);

        // The block goes to the end of whatever dialogue is already queued, so several modifiers
        // gained together narrate in call order.
        EncounterController.currentEncounter.GetComponent<NPC>().AddDialouge(dialogue);

        // Marks every queued message as an object message, including the markers and any blocks
        // queued earlier.
        foreach (NPCMessage message in EncounterController.currentEncounter.GetComponent<NPC>().GetDialogue())
        {
            message.isObject = true;
        }

        eventController.dialougeCount = dialogue.Count;
    }

    private void UpdateNarratorWithRemoval(Modifier mod)
    {
        // Builds the same marker-wrapped block as the intro, but with one flavour line, and queues
        // it only under the condition at the end.
        List<NPCMessage> dialogue = new List<NPCMessage>();

        Event_DisplayBuffIcon eventController = EncounterController.currentEncounter.gameObject.AddComponent<Event_DisplayBuffIcon>();
        eventController.iconDisplay = this;
        eventController.mod = mod.modifier;
        eventController.showing = false;

        NPCMessage iconMessage = new NPCMessage();
        iconMessage.text = "SHOW ICON";
        iconMessage.eventToPerform = eventController;
        dialogue.Add(iconMessage);

        modifierViewLocked = true;

        switch (mod.modifier)
        {
            case Modifier.MODIFIER.Good_Vibes:
                NPCMessage message = new NPCMessage();
                message.isObject = true;
                message.readSpeed = 0.02f;
                message.text = gameObject.GetComponent<EncounterActor>().GetName() + " is no longer feeling GOOD VIBES!";
                dialogue.Add(message);
                break;
            case Modifier.MODIFIER.Kudos:
                NPCMessage message2 = new NPCMessage();
                message2.isObject = true;
                message2.readSpeed = 0.02f;
                message2.text = "KUDOS has been removed from " + gameObject.GetComponent<EncounterActor>().GetName() + " for being quite average.";
                dialogue.Add(message2);
                break;
            case Modifier.MODIFIER.Muscle_Memory:
                NPCMessage message3 = new NPCMessage();
                message3.isObject = true;
                message3.readSpeed = 0.02f;
                message3.text = gameObject.GetComponent<EncounterActor>().GetName() + "'s brain is feeling completely normal now.";
                dialogue.Add(message3);
                break;
            case Modifier.MODIFIER.Decently_Healthy:
                NPCMessage message4 = new NPCMessage();
                message4.isObject = true;
                message4.readSpeed = 0.02f;
                message4.text = gameObject.GetComponent<EncounterActor>().GetName() + " is no longer feeling DECENTLY HEALTHY.";
                dialogue.Add(message4);
                break;
            case Modifier.MODIFIER.Emotional_Barrier:
                NPCMessage message5 = new NPCMessage();
                message5.isObject = true;
                message5.readSpeed = 0.02f;
                message5.text = gameObject.GetComponent<EncounterActor>().GetName() + " has buried their emotions. An EMOTIONAL BARRIER is no longer required.";
                dialogue.Add(message5);
                break;
            case Modifier.MODIFIER.Positive_Attitude:
                NPCMessage message6 = new NPCMessage();
                message6.isObject = true;
                message6.readSpeed = 0.02f;
                message6.text = gameObject.GetComponent<EncounterActor>().GetName() + " is no longer feeling positive about the situation.";
                dialogue.Add(message6);
                break;
            case Modifier.MODIFIER.Existential_Crisis:
                NPCMessage message7 = new NPCMessage();
                message7.isObject = true;
                message7.readSpeed = 0.02f;
                message7.text = gameObject.GetComponent<EncounterActor>().GetName() + " has successfully brushed off the thoughts about their own existance.";
                dialogue.Add(message7);
                break;
            case Modifier.MODIFIER.Awkward_Silence:
                NPCMessage message8 = new NPCMessage();
                message8.isObject = true;
                message8.readSpeed = 0.02f;
                message8.text = gameObject.GetComponent<EncounterActor>().GetName() + " finally said something funny. They are no longer feeling awkward. At least for now.";
                return;
            case Modifier.MODIFIER.Unconditional_Love:
                NPCMessage message9 = new NPCMessage();
                message9.isObject = true;
                message9.readSpeed = 0.02f;
                // Unlike the intro, this uses lover.GetName(), so lover must still be set when
                // Unconditional_Love is removed.
                message9.text = gameObject.GetComponent<EncounterActor>().GetName() + " is no longer in love with " + lover.GetName() + ". No hard feelings.";
                dialogue.Add(message9);
                break;
            case Modifier.MODIFIER.Insecure:
                NPCMessage message10 = new NPCMessage();
                message10.isObject = true;
                message10.readSpeed = 0.02f;
                message10.text = "Someone gave " + gameObject.GetComponent<EncounterActor>().GetName() + " a compliment and their insecurities have been temporarily cured.";
                dialogue.Add(message10);
                break;
            case Modifier.MODIFIER.Butterflies:
                NPCMessage message11 = new NPCMessage();
                message11.isObject = true;
                message11.readSpeed = 0.02f;
                message11.text = gameObject.GetComponent<EncounterActor>().GetName() + "'s BUTTERFLIES have flown away. ";
                dialogue.Add(message11);
                break;
            case Modifier.MODIFIER.Dumb_And_Dizzy:
                NPCMessage message12 = new NPCMessage();
                message12.isObject = true;
                message12.readSpeed = 0.02f;
                message12.text = gameObject.GetComponent<EncounterActor>().GetName() + " is no longer feeling DUMB AND DIZZY.";
                dialogue.Add(message12);
                break;
            case Modifier.MODIFIER.Stinky:
                NPCMessage message13 = new NPCMessage();
                message13.isObject = true;
                message13.readSpeed = 0.02f;
                message13.text = gameObject.GetComponent<EncounterActor>().GetName() + " finally took a shower. They are no longer STINKY. ";
                dialogue.Add(message13);
                break;
        }

        NPCMessage iconHideMessage = new NPCMessage();
        iconHideMessage.text = "HIDE ICON";
        iconHideMessage.eventToPerform = eventController;
        dialogue.Add(iconHideMessage);

        // && binds tighter than ||, so this reads (friendly and health above 0) or (enemy and FP
        // below its maximum). In any other case the block is built but never queued.
        if (GetComponent<FriendlyEncounterActor>() != null && GetComponent<FriendlyEncounterActor>().GetHealth() > 0 || GetComponent<EnemyEncounterActor>() != null && GetComponent<EnemyEncounterActor>().GetCurrentFP() < GetComponent<EnemyEncounterActor>().GetMaxFP())
        {
            EncounterController.currentEncounter.GetComponent<NPC>().AddDialouge(dialogue);

            foreach (NPCMessage message in EncounterController.currentEncounter.GetComponent<NPC>().GetDialogue())
            {
                message.isObject = true;
            }
        }
    }
    #endregion
    #endregion

    #region Manage Visuals

    //Modifier Specific
    // --> Kudos
    public void EnableKudos()
    {
        isKudos = true;
    }

    public void DisableKudos()
    {
        isKudos = false;
    }
    //---

    public void HideVisual()
    {
        // Clears the Kudos or Insecure flag according to the last modifier passed to ShowIcon,
        // then hides the icon. modToShow itself stays set.
        if (modToShow != null)
        {
            switch (modToShow.modifier)
            {
                case Modifier.MODIFIER.Kudos:
                    isKudos = false;
                    break;
                case Modifier.MODIFIER.Insecure:
                    isInsecure = false;
                    break;
            }
        }

        if (iconViewer != null)
        {
            iconViewer.HideIcon();
        }
    }

    /// <summary>
    /// Holds the last ShowIcon arguments, read by Update's countdown and by HideVisual.
    /// </summary>
    private bool keepVisual;
    private Modifier modToShow;
    public void ShowIcon(Modifier mod, float activeTimer = 0, bool keepVisual = false)
    {
        // A nonzero activeTimer, such as the 0.6 s from PerformModifierEffect, sets forceShowing.
        // Update then counts the timer down and afterwards unlocks the view and hides the icon.
        if (activeTimer != 0)
        {
            forceShowing = true;
        }

        modToShow = mod;
        this.keepVisual = keepVisual;

        visualTimer = activeTimer;

        //Specific
        switch (mod.modifier)
        {
            // Kudos and Insecure offset each other: an active Insecure flag is cancelled instead
            // of Kudos being set.
            case Modifier.MODIFIER.Kudos:
                if (isInsecure)
                {
                    isInsecure = false;
                }
                else
                {
                    isKudos = true;
                }
                break;
        }

        //General
        if (iconViewer != null)
        {
            iconViewer.DisplayIcon(mod.modifier);
        }
    }
    #endregion

    #region Checks
    public void UpdateCooldowns()
    {
        // Ticks every applied modifier once; for example, a count of 1 reaches 0 and is removed in
        // this same call. Names are collected first and removed afterwards because RemoveModifier
        // edits appliedModifiers, which cannot change while this loop enumerates it.
        List<Modifier.MODIFIER> toRemove = new List<Modifier.MODIFIER>();

        // Covers a call made before Start has created the list.
        if (appliedModifiers == null)
        {
            return;
        }


        foreach (Modifier mod in appliedModifiers)
        {
            mod.DecreaseCooldown();

            if (mod.GetCurrentCooldown() <= 0)
            {
                toRemove.Add(mod.modifier);
            }
        }

        foreach (Modifier.MODIFIER mod in toRemove)
        {
            RemoveModifier(mod);
        }
    }

    private Modifier ContainsModifier(Modifier.MODIFIER modName)
    {
        // A plain lookup with no side effects, used wherever a presence test must not fire
        // PerformModifierEffect.
        if (appliedModifiers == null)
        {
            return null;
        }

        foreach (Modifier mod in appliedModifiers)
        {
            if (mod.modifier == modName)
            {
                return mod;
            }
        }

        return null;
    }

    public bool CheckModifier(Modifier.MODIFIER modName)
    {
        // Not a pure query: a present modifier at once runs its effect, locks the view and usually
        // flashes its icon. Each call therefore counts as one trigger; for example, two calls
        // while Good_Vibes is applied heal twice.
        Modifier mod = ContainsModifier(modName);

        if (mod != null)
        {
            PerformModifierEffect(mod);
        }

        return mod != null;
    }

    private void PerformModifierEffect(Modifier mod)
    {
        // Kudos gets no flash or effect here, only the view lock. Of the other cases, only
        // Good_Vibes (heal 10) and Butterflies (5 damage with 0.15) act in this switch; the rest
        // just get the 0.6 s flash and the lock.
        if (mod.modifier != Modifier.MODIFIER.Kudos)
        {
            ShowIcon(mod, 0.6f);
        }

        modifierViewLocked = true;
        switch (mod.modifier)
        {
            #region Buffs
            case Modifier.MODIFIER.Good_Vibes:
                if (GetComponent<FriendlyEncounterActor>() != null)
                {
                    GetComponent<FriendlyEncounterActor>().Heal(10, true);
                }
                else
                {
                    GetComponent<EnemyEncounterActor>().Heal(10, false);
                }
                break;
            case Modifier.MODIFIER.Kudos:
                break;
            case Modifier.MODIFIER.Muscle_Memory:
                break;
            case Modifier.MODIFIER.Decently_Healthy:
                break;
            case Modifier.MODIFIER.Emotional_Barrier:
                break;
            case Modifier.MODIFIER.Positive_Attitude:
                break;
            #endregion

            #region Debuffs
            case Modifier.MODIFIER.Existential_Crisis:
                break;
            case Modifier.MODIFIER.Awkward_Silence:
                break;
            case Modifier.MODIFIER.Unconditional_Love:
                break;
            case Modifier.MODIFIER.Insecure:
                break;
            case Modifier.MODIFIER.Butterflies:
                if (GetComponent<FriendlyEncounterActor>() != null)
                {
                    GetComponent<FriendlyEncounterActor>().TakeDamage(5, 0.15f);
                }
                else if (GetComponent<EnemyEncounterActor>() != null)
                {
                    GetComponent<EnemyEncounterActor>().TakeDamage(5, 0.15f);
                }
                break;
            case Modifier.MODIFIER.Dumb_And_Dizzy:
                break;
            case Modifier.MODIFIER.Stinky:
                break;
                #endregion
        }
    }
    #endregion
}
