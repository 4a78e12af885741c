/*
 * Runs one turn-based battle at a time. InitiateEncounter spawns a battle actor for each party
 * member and places the initiator and any extra enemies into two three-slot rows. SetupEncounter
 * then runs every frame until all actors are shown and a start delay has passed. After that,
 * BeginTurn and EndTurn pass control between the teams, while Update drives the end-turn delay,
 * retries of a held turn, darkness fades and death processing. Dialogue from the attached NPC
 * component holds turn flow until it finishes. EndEncounter or InitiateGameOver restore the party
 * and camera, and static fields share battle state with other classes.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kino;

/// <summary>
/// Needs an NPC, EncounterNarratorController, EncounterSoundManager and BoxCollider on the same
/// object; Awake adds the AudioSource if it is missing. Child 0 holds the friendly slot transforms
/// and becomes the parent of friendly actors; child 1 is the parent of spawned enemies.
/// </summary>
public class EncounterController : MonoBehaviour
{
    /// <summary>
    /// Tells which side's actors get turns; EndTurn flips it when a side runs out of turns.
    /// </summary>
    public enum ATTACKING_TEAM { FRIENDLY, ENEMY };
    /// <summary>
    /// Reset to ATTACK when each encounter starts and when the enemy side finishes its round; only
    /// InitiatePartyDefense sets DEFENSE, and this class never assigns NEUTRAL.
    /// </summary>
    public enum ENCOUNTER_MODE { ATTACK, DEFENSE, NEUTRAL };

    /// <summary>
    /// Becomes true in SetupEncounter and false in EndEncounter and in the final-fight branch of
    /// InitiateGameOver.
    /// </summary>
    public static bool BattleInitiated = false;
    /// <summary>
    /// While true, Update returns right after the volume and final-fight checks, so turns, fades
    /// and deaths all stop advancing.
    /// </summary>
    public static bool EncounterPaused = false;
    /// <summary>
    /// Copied from the initiator's settings at the start of each encounter; SetEncounterXP can
    /// replace it later.
    /// </summary>
    float encounterXP = 0f;
    public static ENCOUNTER_MODE encounterMode;
    public ATTACKING_TEAM currentTeam;
    public EncounterCameraController battleCam;
    public GameObject battleDarkness;

    /// <summary>
    /// Friendly team variables
    /// </summary>
    [Header("Friendly Team")]
    [SerializeField]
    FriendlyEncounterActorInfo[] friendlyActors;
    /// <summary>
    /// Filled by InitiateEncounter so that index i matches party child i. SetupEncounter then
    /// removes dead members, and after that an index no longer matches a party child. Each actor's
    /// partyMemberOrder keeps its original party index.
    /// </summary>
    public List<FriendlyEncounterActor> friendlyTeam = new List<FriendlyEncounterActor>();
    [SerializeField]
    FriendlyStatUpdater[] friendlyStatProfiles;

    /// <summary>
    /// The enemy spawned from the settings' originalActor. BeginTurn reads its scripted dialogue,
    /// its speaking state and its intro, and Update reads its speaking flag each frame.
    /// </summary>
    EnemyEncounterActor initiator;

    /// <summary>
    /// Enemy team variables
    /// </summary>
    [Header("Enemy Team")]
    public List<EnemyEncounterActor> enemyTeamFront = new List<EnemyEncounterActor>();
    /// <summary>
    /// Also three slots; turn numbers 3 to 5 address these as index minus 3.
    /// </summary>
    public List<EnemyEncounterActor> enemyTeamBack = new List<EnemyEncounterActor>();
    /// <summary>
    /// Its children are indexed by a BATTLE_POSITION value cast to int to get each enemy's slot
    /// position.
    /// </summary>
    public Transform enemyPositionParent;

    /// <summary>
    /// Set in InitiateEncounter to the initiator plus one per extra enemy setting, and recounted
    /// from filled slots by CheckEncounter. SetupEncounter waits until this many enemies are shown.
    /// </summary>
    int enemyCount = 0;
    EncounterActor currentActor;
    /// <summary>
    /// While true, Update calls SetupEncounter every frame; SetupEncounter clears it once the first
    /// turn starts.
    /// </summary>
    public static bool settingEncounter;
    /// <summary>
    /// Once set, Update stops after the narrator and setup steps, and EndTurn does nothing.
    /// </summary>
    bool endingEncounter;
    /// <summary>
    /// Set by EndTurn; Update waits for deaths and slot replacement, then counts down endTurnDelay
    /// and calls BeginTurn.
    /// </summary>
    bool endingTurn;
    /// <summary>
    /// Set whenever BeginTurn stops early for dialogue or effects; Update calls BeginTurn again
    /// once no narrator line is reading and the initiator is not speaking.
    /// </summary>
    bool beginningTurn;

    /// <summary>
    /// Empties the slot that holds target instead of removing it, so the list stays three long and
    /// turn numbers still map to slots. The front row is searched first, and a match there returns
    /// at once; if target is in neither row, nothing changes.
    /// </summary>
    public void RemoveEnemyActor(EnemyEncounterActor target)
    {
        for(int i = 0; i < enemyTeamFront.Count; i++)
        {
            if(enemyTeamFront[i] == target)
            {
                enemyTeamFront[i] = null;
                return;
            }
        }

        for(int i = 0; i < enemyTeamBack.Count; i++)
        {
            if(enemyTeamBack[i] == target)
            {
                enemyTeamBack[i] = null;
                break;
            }
        }
    }

    [Header("For player events")]
    public Sprite criticalTapSprite;

    /// <summary>
    /// On the friendly side this indexes friendlyTeam. On the enemy side, values 0 to 2 index the
    /// front row and 3 to 5 index the back row minus 3.
    /// </summary>
    int currentTurnNumber = 0;

    /// <summary>
    /// Seconds SetupEncounter waits after every actor is shown before the first turn; it is reset
    /// to 1.75 when setup finishes.
    /// </summary>
    float startDelay = 1.75f;
    /// <summary>
    /// Counted down by Update after EndTurn, which sets it to 0.1. At 60 frames per second that is
    /// about six frames before BeginTurn.
    /// </summary>
    float endTurnDelay = 0.25f;

    /// <summary>
    /// These two flags make Update keep calling ShowDarkness or HideDarkness each frame until the
    /// fade ends; each of those methods clears the other flag.
    /// </summary>
    bool showingDarkness;
    bool hidingDarkness;

    bool encounterEnded;

    public static bool narratorReading;
    /// <summary>
    /// Takes the static value when this instance is created. Update uses it to spot the frame where
    /// narration stops, so that pause is unlocked and the NPC dialogue cleared only once.
    /// </summary>
    bool previouslyReading = narratorReading;

    /// <summary>
    /// Each entry must have an Animator; EndEncounter raises them all and then empties the list.
    /// </summary>
    List<GameObject> environmentObjects = new List<GameObject>();

    /// <summary>
    /// Queues drained one entry at a time by ProcessDeaths, starting from the head, with enemies
    /// before friendlies.
    /// </summary>
    List<EnemyEncounterActor> deadEnemyActors = new List<EnemyEncounterActor>();
    List<FriendlyEncounterActor> deadFriendlyActors = new List<FriendlyEncounterActor>();

    /// <summary>
    /// ProcessDeaths clears this each time it runs.
    /// </summary>
    public bool canEndTurn = false;
    /// <summary>
    /// While true, Update calls ProcessDeaths every frame, and the end-turn countdown waits.
    /// </summary>
    bool processingDeaths = false;

    /// <summary>
    /// Each count goes up when its side's round wraps in EndTurn. BeginTurn compares them with a
    /// narrator event's turnCount, so 0 means the side's first round.
    /// </summary>
    int enemyTurnCount = 0;
    int friendlyTurnCount = 0;
    /// <summary>
    /// Makes the initiator's intro play only once, after any due narrator events.
    /// </summary>
    bool saidIntro = false;

    /// <summary>
    /// Where an active companion follower is moved when the battle is set up.
    /// </summary>
    public Transform DogSpot;

    public bool restLocked = false;
    /// <summary>
    /// Starts locked in each Awake and is unlocked only if the saved SpecialUnlocked flag is 1.
    /// </summary>
    public bool specialLocked = true;

    [SerializeField]
    GameObject screenBreak;

    /// <summary>
    /// Set to true by each InitiateEncounter; if it is still true when EndEncounter runs, the
    /// flawless achievement is unlocked.
    /// </summary>
    public bool flawless = false;

    /// <summary>
    /// Start only ever sets this to true, from the OneKeyMode pref; this class never sets it back
    /// to false.
    /// </summary>
    public static bool OneKeyMode;

    /// <summary>
    /// Optional NPC from the encounter settings whose dialogue starts after a normal win.
    /// </summary>
    NPC postFightNPC;

    /// <summary>
    /// Used as a ZPlayerPrefs key that EndEncounter sets to 1 when the encounter ends without a
    /// death.
    /// </summary>
    string currentEncounterID;

    Vector3 encounterInitializePosition;

    /// <summary>
    /// Detaches from any parent and moves to the world origin, so later positions set in
    /// InitiateEncounter are in world space. It also checks the special-move unlock and makes sure
    /// an AudioSource exists, because the other methods call GetComponent&lt;AudioSource&gt;()
    /// without a null check.
    /// </summary>
    private void Awake()
    {
        transform.parent = null;
        transform.position = new Vector3(0f, 0f, 0f);

        specialLocked = true;

        // Loading any scene with build index 7 or higher stores the unlock, so it stays set for
        // later scenes with lower indexes.
        if (SceneManager.GetActiveScene().buildIndex >= 7) {
            ZPlayerPrefs.SetInt("SpecialUnlocked", 1);
        }

        if (ZPlayerPrefs.GetInt("SpecialUnlocked") == 1) {
            specialLocked = false;
        }

        if (GetComponent<AudioSource>() == null) {
            gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Registers this instance as currentEncounter. The static pause methods read currentEncounter,
    /// so calling them before any Start has run fails on its lists.
    /// </summary>
    private void Start()
    {
        currentEncounter = this;
        encounterMode = ENCOUNTER_MODE.ATTACK;

        if (ZPlayerPrefs.GetInt("OneKeyMode") == 1) {
            OneKeyMode = true;
        }
    }

    /// <summary>
    /// Freezes animation by setting Animator speed to 0 on every party child and on every actor in
    /// both teams, skipping empty slots and objects without an Animator. Setting EncounterPaused
    /// also stops Update's turn logic.
    /// </summary>
    public static void PauseEncounter () {
        EncounterPaused = true;
        foreach (Transform t in PartyManager.manager.transform) {
            if (t.GetComponent<Animator>() != null) {
                t.GetComponent<Animator>().speed = 0f;
            }
        }

        foreach(FriendlyEncounterActor a in currentEncounter.friendlyTeam) {
            if (a != null && a.GetComponent<Animator>() != null) {
                a.GetComponent<Animator>().speed = 0f;
            }
        }

        foreach (EnemyEncounterActor a in currentEncounter.enemyTeamFront) {
            if (a != null && a.GetComponent<Animator>() != null) {
                a.GetComponent<Animator>().speed = 0f;
            }
        }

        foreach (EnemyEncounterActor a in currentEncounter.enemyTeamBack) {
            if (a != null && a.GetComponent<Animator>() != null) {
                a.GetComponent<Animator>().speed = 0f;
            }
        }
    }

    /// <summary>
    /// Mirrors PauseEncounter but sets every speed to 1 rather than restoring earlier values.
    /// </summary>
    public static void UnpauseEncounter () {
        EncounterPaused = false;
        foreach (Transform t in PartyManager.manager.transform) {
            if (t.GetComponent<Animator>() != null) {
                t.GetComponent<Animator>().speed = 1f;
            }
        }

        foreach (FriendlyEncounterActor a in currentEncounter.friendlyTeam) {
            if (a != null && a.GetComponent<Animator>() != null) {
                a.GetComponent<Animator>().speed = 1f;
            }
        }

        foreach (EnemyEncounterActor a in currentEncounter.enemyTeamFront) {
            if (a != null && a.GetComponent<Animator>() != null) {
                a.GetComponent<Animator>().speed = 1f;
            }
        }

        foreach (EnemyEncounterActor a in currentEncounter.enemyTeamBack) {
            if (a != null && a.GetComponent<Animator>() != null) {
                a.GetComponent<Animator>().speed = 1f;
            }
        }
    }

    /// <summary>
    /// Rounds to two decimals, for example 3.14159 becomes 314.159, then 314, then 3.14. Positions
    /// are compared only after rounding, so tiny float drift does not count as movement.
    /// </summary>
    float rounded (float num) {
        return Mathf.Round(num * 100f) / 100f;
    }

    Vector3 roundedVec (Vector3 vec) {
        return new Vector3(rounded(vec.x), rounded(vec.y), rounded(vec.z));
    }

    bool kidneyDeath;

    /// <summary>
    /// The order matters: volume, then final-fight cleanup, then the pause exit, then narrator
    /// state. After those come setup, the ending exit, the end-turn countdown, the held-turn retry,
    /// the fades and death processing.
    /// </summary>
    private void Update()
    {
        GetComponent<AudioSource>().volume = SoundVolumeManager.UIVolume;

        // Placed before the pause check so the player is unfrozen once the final-fight ending
        // dialogue finishes, even while paused.
        if (endingFinalFight && !GetComponent<NPC>().initiated) {
            Player2_5D.player.UnfreezePlayer();
            endingFinalFight = false;
        }


        if (EncounterPaused) {
            return;
        }

        // Overwrites the static each frame from the NPC's own state, so a true set elsewhere lasts
        // only until the next Update unless the NPC dialogue has started.
        narratorReading = GetComponent<NPC>().initiated;

        if (narratorReading) {
            PauseController_2D.LockPause();
            previouslyReading = true;
        }
        else if (previouslyReading) {
            PauseController_2D.UnlockPause();
            GetComponent<NPC>().ReplaceDialouge(new List<NPCMessage>());
            previouslyReading = false;
        }

        // Runs every frame during setup; the turn checks below still run in the same frame.
        if (settingEncounter) {
            SetupEncounter();
        }
        if (endingEncounter) {
            return;
        }
        if (endingTurn) {
            // The turn ends only after pending deaths are processed and no enemy is filling a
            // slot. A reading narrator holds the countdown without using it up.
            if (!processingDeaths && !EnemyReplacingSlot()) {

                if(narratorReading) {
                    return;
                }

                endTurnDelay -= Time.deltaTime;
                if (endTurnDelay <= 0f) {
                    endingTurn = false;
                    // Resets to 0.15, but EndTurn sets 0.1 again before the next countdown starts.
                    endTurnDelay = 0.15f;
                    BeginTurn();
                }
            }
        }
        // Expects initiator to be set, which InitiateEncounter does before any turn begins.
        if (beginningTurn && !narratorReading && !initiator.speaking) {
            BeginTurn();
        }

        if (showingDarkness) {
            ShowDarkness();
        }

        if (hidingDarkness) {
            HideDarkness();
        }

        if (processingDeaths) {
            ProcessDeaths();
        }
    }

    /// <summary>
    /// True while any current enemy reports that it is replacing a slot. The end-turn countdown
    /// waits on this.
    /// </summary>
    bool EnemyReplacingSlot () {
        foreach (EnemyEncounterActor a in GetAllEnemyActors()) {
            if (a.IsReplacing()) {
                return true;
            }
        }
        return false;
    }

    [SerializeField]
    GameObject encounterTransitionUI;
    [SerializeField]
    AudioClip encounterTransitionSound;

    /// <summary>
    /// Set in Start and read by the static pause methods and other classes.
    /// </summary>
    public static EncounterController currentEncounter = null;

    /// <summary>
    /// Called each frame while settingEncounter is true. It hides the overworld party and shows the
    /// battle actors and enemies at their slots. Once every friendly slot is handled and enough
    /// enemies are shown, it counts down startDelay. When that reaches zero and the initiator's
    /// message box is hidden, it drops dead members, moves the living party onto their battle
    /// actors and starts the first turn. InitiateEncounter does not call it; once it has been
    /// called, it keeps itself running through the flag.
    /// </summary>
    public void SetupEncounter()
    {
        // The name check is case-insensitive, so any object named KingRaff in any case turns on
        // the crowd.
        if (RaffCrowdCheer.cheerCrowd != null && encounterInitiator.gameObject.name.ToLower() == "kingraff") {
            RaffCrowdCheer.cheerCrowd.gameObject.SetActive(true);
        }

        EncounterPaused = false;

        if (CompanionFollower.follower != null && CompanionFollower.follower.gameObject.activeInHierarchy) {
            CompanionFollower.follower.transform.position = DogSpot.transform.position;
        }

        BattleInitiated = true;

        if (encounterInitiator.battleMusic != null && MusicController.controller != null)
        {
            MusicController.ChangeMusic(encounterInitiator.battleMusic, false, 0.4f, true, 0.85f);
        }

        // Hides the overworld initiator during the fight; ReEnableInitaitor shows it again.
        encounterInitiator.gameObject.SetActive(false);

        settingEncounter = true;
        Camera.main.GetComponent<EncounterCameraController>().enabled = true;
        Camera.main.GetComponent<PartyCameraFollower>().enabled = false;

        //Lock the game's pausing
        PauseController_2D.paused = false;
        // Lets no pause menu open while the battle is being set up.
        PauseController_2D.canPause = false;

        //Run the following to reset / set the main party members' positions
        int isChildCount = 0;
        // Assumes party child i and friendlyTeam[i] stand for the same member, as
        // InitiateEncounter arranged.
        for (int i = 0; i < friendlyTeam.Count; i++)
        {
            if (PartyManager.manager.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().followingParty = false;

                Vector3 lastPosition = new Vector3(rounded(PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().transform.position.x), 0f, rounded(PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().transform.position.z));

                // Each friendly slot is flattened to y = 0 and rounded to two decimals every frame
                // of setup.
                Vector3 newPosition = roundedVec(transform.GetChild(0).GetChild(i).transform.position);
                newPosition.y = 0f;
                
                transform.GetChild(0).GetChild(i).transform.position = newPosition;

                PartyManager.manager.transform.GetChild(i).gameObject.SetActive(false);

                // A living member gets its battle actor shown with its right-facing idle trigger.
                // A dead member gets no actor shown, and its hidden overworld Animator gets the
                // trigger ending in _idlef.
                if (PartyManager.manager.transform.GetChild(i).GetComponent<PartyMember>().GetCurrentHealth() > 0) {
                    friendlyTeam[i].gameObject.SetActive(true);
                    friendlyTeam[i].GetComponent<Animator>().SetTrigger(friendlyTeam[i].gameObject.name.ToLower() + "_idler");
                }
                else {
                    PartyManager.manager.transform.GetChild(i).GetComponent<PartyMember>().GetComponent<Animator>().SetTrigger(PartyManager.manager.transform.GetChild(i).name.ToLower() + "_idlef");
                }

                // Both branches count the slot, so after the loop isChildCount equals
                // friendlyTeam.Count.
                isChildCount++;
            }
            else
            {
                isChildCount++;
            }
        }
        // Counts filled enemy slots. Two settings that name the same slot leave fewer filled slots
        // than enemyCount.
        int enemyPos = 0;
        foreach (EnemyEncounterActor e in enemyTeamFront)
        {
            if (e != null)
            {
                e.gameObject.SetActive(true);
                e.transform.position = e.startPosition;
                e.GetComponent<Animator>().SetTrigger(e.name.ToLower() + "_idlel");
                enemyPos++;
            }
        }
        foreach(EnemyEncounterActor e in enemyTeamBack) {
            if (e != null) {
                e.gameObject.SetActive(true);
                e.transform.position = e.startPosition;
                e.GetComponent<Animator>().SetTrigger(e.name.ToLower() + "_idlel");
                enemyPos++;
            }
        }

        // The start delay runs only after both counts are reached. For example, with 1.75 seconds
        // at 60 frames per second, it takes about 105 frames.
        if (isChildCount >= friendlyTeam.Count && enemyPos >= enemyCount) {

            if (startDelay <= 0) {

                // Holds the first turn while the initiator's message box is still showing.
                if (!initiator.GetComponent<NPC>().MessageBoxObject.gameObject.activeInHierarchy) {
                    List<FriendlyEncounterActor> removed = new List<FriendlyEncounterActor>();

                    // This loop still uses the original index pairing, so dead actors are
                    // collected first and removed afterwards, which keeps the indexes from
                    // shifting during the scan.
                    for(int i = 0; i < friendlyTeam.Count; i ++) {
                        if(PartyManager.manager.transform.GetChild(i).GetComponent<PartyMember>().GetCurrentHealth() <= 0) {
                            removed.Add(friendlyTeam[i]);
                        }
                    }

                    foreach(FriendlyEncounterActor f in removed) {
                        friendlyTeam.Remove(f);
                    }

                    settingEncounter = false;
                    startDelay = 1.75f;

                    List<Transform> resetted = new List<Transform>();
                    // Lists the living party transforms in party order and pairs them with the
                    // remaining actors by index. For example, with three members where member 1 is
                    // dead, friendlyTeam becomes [a0, a2], the list holds [m0, m2], and m2 is
                    // moved to a2.
                    for (int i = 0; i < PartyManager.manager.GetPartyCount(); i ++)
                    {
                        if (PartyManager.manager.transform.GetChild(i).GetComponent<PartyMember>().GetCurrentHealth() > 0)
                        {
                            resetted.Add(PartyManager.manager.transform.GetChild(i));
                        }
                    }

                    for (int i = 0; i < resetted.Count; i++)
                    {
                        resetted[i].position = friendlyTeam[i].transform.position;
                    }

                    BeginTurn();
                }
            }
            else
            {
                startDelay -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// With immediate, party members are not walked back to their places. With fromDeath, the
    /// player is not re-enabled, the post-fight dialogue is skipped, the encounter is not marked
    /// done and the music is not restored.
    /// </summary>
    public void EndEncounter(bool immediate = false, bool fromDeath = false)
    {
        Player2_5D.player.ResetSpeed();
        BattleInitiated = false;
        kidneyDeath = false;
        endingEncounter = true;
        Camera.main.GetComponent<EncounterCameraController>().enabled = false;
        Camera.main.GetComponent<PartyCameraFollower>().enabled = true;
        Camera.main.GetComponent<PerspectiveSwitcher>().SwapToPerspective(immediate);

        //Reset encounter variables
        for (int i = 0; i < PartyManager.manager.transform.childCount; i++) {
                PartyManager.manager.transform.GetChild(i).gameObject.SetActive(true);
        }

        Camera.main.transform.parent = Player2_5D.player.transform;

        // Unity destroys these objects at the end of the frame, so their transforms can still be
        // read below in this call. The list keeps the references.
        foreach (FriendlyEncounterActor f in friendlyTeam) {
                Destroy(f.gameObject);
        }
        
        // Stops trigger contact until the next InitiateEncounter turns the collider back on.
        GetComponent<BoxCollider>().enabled = false;

        foreach (GameObject g in environmentObjects) {
            g.GetComponent<Animator>().ResetTrigger("Fall");
            g.GetComponent<Animator>().SetTrigger("Raise");
        }
        environmentObjects = new List<GameObject>();

        //Moving party followers back to their places
        if (!immediate) {
            for (int i = 0; i < PartyManager.manager.transform.childCount; i++) {
                if (PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().enabled) {
                    Vector3 pos1 = roundedVec(PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().transform.position);
                    Vector3 pos2 = roundedVec(PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().originalPos);

                    if (pos1 != pos2) {
                            PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().GoTo(pos2, 10f / 4f);
                    }
                    else {
                        // Only the party child named exactly Friendo gets the extra stop trigger.
                        if (PartyManager.manager.transform.GetChild(i).gameObject.name.Equals("Friendo")) {
                            PartyManager.manager.transform.GetChild(i).GetComponent<Animator>().SetTrigger("stop");
                        }
                         PartyManager.manager.transform.GetChild(i).GetComponent<Animator>().ResetTrigger(PartyManager.manager.transform.GetChild(i).gameObject.name.ToLower() + "_walkr");
                        PartyManager.manager.transform.GetChild(i).GetComponent<Animator>().SetTrigger(PartyManager.manager.transform.GetChild(i).gameObject.name.ToLower() + "_idler");
                        PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().enabled = false;
                        PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().followingParty = true;
                        PartyManager.manager.transform.GetChild(i).transform.position = friendlyTeam[0].transform.position;
                        friendlyTeam.RemoveAt(0);
                    }
                }
            }
        }

        if (!fromDeath) {
            Player2_5D.player.enabled = true;

            for (int i = 0; i < PartyManager.manager.transform.childCount; i++) {
                PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().enabled = true;
                PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().followingParty = true;
            }

            // Puts a blank PAUSE message at the front of the post-fight NPC's dialogue, so 0.85
            // seconds pass before its real lines. It then starts that dialogue with the player
            // frozen.
            if(postFightNPC != null) {
                NPCMessage pause = new NPCMessage();
                List<NPCMessage> messages = new List<NPCMessage>();

                pause.postPauseTime = 0.85f;
                pause.isEmpty = true;
                pause.text = "PAUSE";
                messages.Add(pause);
                postFightNPC.InsertDialouge(messages, 0);
                postFightNPC.InitiateDialouge(false, true);
                Player2_5D.player.FreezePlayer();
            }

            Player2_5D.player.SetDirection(Player2_5D.direction.RIGHT);
            // Stores 1 under this encounter's ID.
            ZPlayerPrefs.SetInt(currentEncounterID, 1);
            
            // Both branches pass originalMusic; only the second flag changes when there was no
            // original music.
            if(originalMusic != null) {
                MusicController.ChangeMusic(originalMusic, false, 0.35f, false, 0.75f);
            } else {
                MusicController.ChangeMusic(originalMusic, true, 0.35f, false, 0.75f);
            }
        }

        // Empty slots are skipped by GetAllEnemyActors, and the null check guards destroyed
        // entries.
        foreach (EnemyEncounterActor f in GetAllEnemyActors())
        {
            if(f != null) {
                Destroy(f.gameObject);
            }
        }

        if(RaffCrowdCheer.cheerCrowd != null) {
            RaffCrowdCheer.cheerCrowd.gameObject.SetActive(false);
        }

        if (flawless) {
            SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.FLAWLESS_FRIENDSHIP);
        }

        // Repeats the camera handover after the party has been moved, and resets the follower from
        // those final positions.
        Camera.main.GetComponent<EncounterCameraController>().enabled = false;
        Camera.main.GetComponent<PartyCameraFollower>().enabled = true;
        Camera.main.GetComponent<PartyCameraFollower>().Reset();
    }

    /// <summary>
    /// Finds the prefab whose characterID has the same enum name as id. If none matches, it prints
    /// a message and returns null.
    /// </summary>
    GameObject FetchCharacter (FriendlyEncounterActorInfo.CharacterID id) {
        foreach (FriendlyEncounterActorInfo o in friendlyActors) {
            if (o.characterID.ToString().Equals(id.ToString())) {
                return o.actor;
            }
        }

        print("CHARACTER [" + id.ToString() + "] NOT FOUND");
        return null;
    }

    /// <summary>
    /// encounterSettings must not be null, because its fields are read right away. It resets the
    /// per-encounter state and builds one hidden friendly actor per party member. It places the
    /// initiator and extra enemies in the fixed slots, chooses who goes first and starts the
    /// transition animation. playerFirst is forced on by one equipment item.
    /// </summary>
    public void InitiateEncounter(EncounterInitiator encounterSettings = null, bool playerFirst = false) {
        Player2_5D.player.ResetSpeed();
        flawless = true;
        originalMusic = null;

        endingTurn = false;
        processingDeaths = false;
        settingEncounter = false;

        // For the actor named THEM, the AudioSource is turned off before the transition sound, so
        // that one-shot is not heard.
        if(encounterSettings.originalActor.name == "THEM") {
            GetComponent<AudioSource>().enabled = false;
        }

        GetComponent<AudioSource>().PlayOneShot(encounterTransitionSound);
        GetComponent<NPC>().ReplaceDialouge(new List<NPCMessage>());
        
        if(encounterSettings.originalMusic != null) {
            originalMusic = encounterSettings.originalMusic;
        }

        if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.AStickWithExtraLength)) {
            playerFirst = true;
        }

        if (settingEncounter) {
            return;
        }

        // Cleared so that the next BeginTurn applies the start-of-battle equipment effects.
        firstTurnBegan = false;

        encounterInitiator = encounterSettings;
        endingEncounter = false;
        currentEncounterID = encounterSettings.encounterID;
        encounterInitializePosition = Player2_5D.player.transform.position;
        
        GetComponent<EncounterNarratorController>().ClearNpcEventComponents();

        // Only x and z move to the player or the custom spot; the controller keeps its own height.
        if (!encounterSettings.UsesCustomPosition) {
            transform.position = new Vector3(Player2_5D.player.transform.position.x, transform.position.y, Player2_5D.player.transform.transform.position.z);
        }
        else {
            transform.position = new Vector3(encounterSettings.customFightPosition.x, transform.position.y, encounterSettings.customFightPosition.z);
        }

        encounterXP = encounterSettings.EncounterXP;
        currentTurnNumber = 0;
        friendlyTurnCount = 0;
        enemyTurnCount = 0;

        /// Getting players

        friendlyTeam = new List<FriendlyEncounterActor>();

        // Filled with nulls first so the loop below can assign by party index.
        for(int i = 0; i < PartyManager.manager.GetPartyCount(); i ++) {
            friendlyTeam.Add(null);
        }

        foreach (FriendlyStatUpdater f in friendlyStatProfiles) {
            f.gameObject.SetActive(false);
        }

        Player2_5D.player.enabled = false;

        // For each party index, it spawns the matching character prefab at that slot's rounded x
        // and z with the member's own y, tilted 15 degrees on x. It copies the member's current
        // health and name; the name is later used to build animator trigger names. New children go
        // after the existing slot transforms, so GetChild(i) still finds the slots.
        // friendlyStatProfiles needs an entry for every party index.
        for (int i = 0; i < friendlyTeam.Count; i++) {
            Vector3 reversePos = new Vector3(rounded(transform.GetChild(0).GetChild(i).transform.position.x), 0f, rounded(transform.GetChild(0).GetChild(i).transform.position.z));

            GameObject g = Instantiate(FetchCharacter(PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().ID), new Vector3(reversePos.x, PartyManager.manager.transform.GetChild(i).transform.position.y, reversePos.z), Quaternion.Euler(15, 0, 0), transform.GetChild(0));
            g.GetComponent<FriendlyEncounterActor>().partyMemberOrder = i;
            g.GetComponent<FriendlyEncounterActor>().SetHealth(PartyManager.manager.transform.GetChild(i).GetComponent<PartyMember>().GetCurrentHealth());
            g.name = PartyManager.manager.transform.GetChild(i).gameObject.name;

            friendlyTeam[i] = g.GetComponent<FriendlyEncounterActor>();
            friendlyTeam[i].AssignCharacterStats(friendlyStatProfiles[i]);
            g.SetActive(false);
        }
        
        enemyCount = 0;
        
        // Each row is set to three empty slots. The switches below fill only front 0 to 2 and back
        // 0 to 1.
        enemyTeamFront = new List<EnemyEncounterActor>();
        enemyTeamFront.Add(null);
        enemyTeamFront.Add(null);
        enemyTeamFront.Add(null);
        enemyTeamBack = new List<EnemyEncounterActor>();
        enemyTeamBack.Add(null);
        enemyTeamBack.Add(null);
        enemyTeamBack.Add(null);

        // The initiator spawns at the settings object's first child position, with its height
        // taken from its slot; its startPosition is that slot's rounded position.
        GameObject initiatingActor = Instantiate(encounterSettings.originalActor, encounterSettings.transform.GetChild(0).position, Quaternion.Euler(15, 0, 0), transform.GetChild(1));
        initiatingActor.transform.position = new Vector3(initiatingActor.transform.position.x, enemyPositionParent.GetChild((int)encounterSettings.originalPosition).transform.position.y, initiatingActor.transform.position.z);

        initiatingActor.name = encounterSettings.gameObject.name;
        initiatingActor.GetComponent<EnemyEncounterActor>().startPosition = roundedVec(enemyPositionParent.GetChild((int)encounterSettings.originalPosition).transform.position);
        initiator = initiatingActor.GetComponent<EnemyEncounterActor>();

        initiatingActor.GetComponent<EnemyEncounterActor>().currentPosition = encounterSettings.originalPosition;
        initiatingActor.gameObject.SetActive(false);

        initiatingActor.GetComponent<EnemyEncounterActor>().isInitiator = true;
        
        switch (encounterSettings.originalPosition)
        {
            case EnemyActorSetting.BATTLE_POSITION.Front_Front:
                enemyTeamFront[0] = initiatingActor.GetComponent<EnemyEncounterActor>();
                break;
            case EnemyActorSetting.BATTLE_POSITION.Front_Middle:
                enemyTeamFront[1] = initiatingActor.GetComponent<EnemyEncounterActor>();
                break;
            case EnemyActorSetting.BATTLE_POSITION.Front_Back:
                enemyTeamFront[2] = initiatingActor.GetComponent<EnemyEncounterActor>();
                break;

            case EnemyActorSetting.BATTLE_POSITION.Back_Front:
                enemyTeamBack[0] = initiatingActor.GetComponent<EnemyEncounterActor>();
                break;
            case EnemyActorSetting.BATTLE_POSITION.Back_Back:
                enemyTeamBack[1] = initiatingActor.GetComponent<EnemyEncounterActor>();
                break;
        }

        // A custom local position replaces the slot and becomes the new startPosition, read back
        // in world space.
        if (encounterSettings.usesCustomActorPosition) {
            initiatingActor.gameObject.transform.localPosition = encounterSettings.customActorPosition;
            initiatingActor.GetComponent<EnemyEncounterActor>().startPosition = initiatingActor.gameObject.transform.position;
        }

        // Counts the initiator; the loop below adds one for each extra enemy setting.
        enemyCount++;

        foreach(EnemyActorSetting e in encounterSettings.enemyActors) {
            enemyCount++;
            // Extra enemies spawn 9 units along x from customFightPosition, even when no custom
            // position is used. SetupEncounter later moves each one to its startPosition.
            GameObject enemy = Instantiate(e.actorInstance, new Vector3(encounterSettings.customFightPosition.x + 9f, enemyPositionParent.GetChild((int)e.position).transform.position.y, enemyPositionParent.GetChild((int)e.position).transform.position.z), Quaternion.Euler(15, 0, 0), transform.GetChild(1));

            enemy.name = e.actorInstance.name;
            enemy.GetComponent<EnemyEncounterActor>().startPosition = roundedVec(enemyPositionParent.GetChild((int)e.position).transform.position);
            enemy.GetComponent<EnemyEncounterActor>().currentPosition = e.position;
            enemy.GetComponent<EnemyEncounterActor>().SetExitDialogue(e.leaveMessage);

            switch (e.position)
            {
                case EnemyActorSetting.BATTLE_POSITION.Front_Front:
                    enemyTeamFront[0] = enemy.GetComponent<EnemyEncounterActor>();
                    break;
                case EnemyActorSetting.BATTLE_POSITION.Front_Middle:
                    enemyTeamFront[1] = enemy.GetComponent<EnemyEncounterActor>();
                    break;
                case EnemyActorSetting.BATTLE_POSITION.Front_Back:
                    enemyTeamFront[2] = enemy.GetComponent<EnemyEncounterActor>();
                    break;

                case EnemyActorSetting.BATTLE_POSITION.Back_Front:
                    enemyTeamBack[0] = enemy.GetComponent<EnemyEncounterActor>();
                    break;
                case EnemyActorSetting.BATTLE_POSITION.Back_Back:
                    enemyTeamBack[1] = enemy.GetComponent<EnemyEncounterActor>();
                    break;
            }
        }

        environmentObjects = new List<GameObject>();
        GetComponent<BoxCollider>().enabled = true;
        deadEnemyActors = new List<EnemyEncounterActor>();
        deadFriendlyActors = new List<FriendlyEncounterActor>();

        encounterMode = ENCOUNTER_MODE.ATTACK;

        // When the enemies start, empty front slots at the head are skipped. For example, front
        // [null, A, null] gives a turn number of 1. The loop stops at the first filled slot.
        if (!playerFirst)
        {
            currentTeam = ATTACKING_TEAM.ENEMY;
                foreach (EnemyEncounterActor e in enemyTeamFront)
                {
                    if (e == null)
                    {
                        currentTurnNumber++;
                    }
                    else
                    {
                        break;
                    }
                }
        }
        else
        {
            currentTeam = ATTACKING_TEAM.FRIENDLY;
        }

        // Loads scripted narrator events only if the settings object carries them.
        if (encounterSettings.GetComponent<EncounterNarratorEvents>() != null) {
            GetComponent<EncounterNarratorController>().SetEvents(encounterSettings.GetComponent<EncounterNarratorEvents>().GetEvents());
        }

        saidIntro = false;

        postFightNPC = null;
        if(encounterSettings.postFightNPC != null) {
            postFightNPC = encounterSettings.postFightNPC;
        }

        PauseController_2D.paused = true;

        // Starts the transition animation. This method does not call SetupEncounter itself.
        encounterTransitionUI.GetComponent<Animator>().SetTrigger("transition");
    }

    [SerializeField]
    NpcDialougeChain loseDialouge;
    [SerializeField]
    NpcDialougeChain winDialouge;

    bool endingFinalFight;

    bool firstTurnBegan;
    bool initiatorSpoke;

    [Header("Final Fight")]
    [SerializeField]
    List<GameObject> finalFightsDisables;
    [SerializeField]
    List<GameObject> finalFightsEnables;

    /// <summary>
    /// Enemy Team/Initiation calls
    /// </summary>

    EncounterInitiator encounterInitiator;

    AudioClip originalMusic;

    bool defenseLocked;

    /// <summary>
    /// Has no effect while LockDefend is in force.
    /// </summary>
    public void InitiatePartyDefense()
    {
        if (!defenseLocked) {
            encounterMode = ENCOUNTER_MODE.DEFENSE;
        }
    }

    public void InitiatePartyAttack()
    {
        encounterMode = ENCOUNTER_MODE.ATTACK;
    }

    /// <summary>
    /// The first call applies the start-of-battle equipment effects, starts any queued dialogue and
    /// returns with beginningTurn set, so Update calls it again. Later calls pass through gates in
    /// order: the kidney death, pending NPC dialogue, the initiator's health-gated lines, due
    /// narrator events and the intro. Each gate returns with beginningTurn set; when none applies,
    /// the current actor takes its turn.
    /// </summary>
    void BeginTurn()
    {
        if(!firstTurnBegan) {
            beginningTurn = true;
            
            // The integer Range(1, 101) gives 1 to 100, so matching 50 is a 1 in 100 chance. It
            // kills every enemy, queues a message and sets kidneyDeath, so the next call goes
            // straight to death processing.
            if(PartyManager.MemberEquipped(EquipmentManager.EquipmentList.LarposLeftKidney) && UnityEngine.Random.Range(1, 101) == 50) {
                foreach(EnemyEncounterActor e in GetAllEnemyActors()) {
                    e.KillImmediate();
                }
                NPCMessage message = new NPCMessage();
                message.text = "LARPO'S LEFT KIDNEY begins violently pulsating.";
                message.isObject = true;
                message.readSpeed = 0.02f;
                message.postPauseTime = 1.25f;
                List<NPCMessage> messages = new List<NPCMessage>();
                messages.Add(message);
                GetComponent<NPC>().AddDialouge(messages);
                GetComponent<NPC>().InitiateDialouge(false, true);
                narratorReading = true;
                GetComponent<AudioSource>().PlayOneShot(GetComponent<EncounterSoundManager>().GetStrongHitSound());
                kidneyDeath = true;
            }

            // Deals 12 damage to every enemy and removes the item, so it works in one encounter
            // only.
            if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.ExtremelyNiceLetter)) {
                foreach (EnemyEncounterActor e in GetAllEnemyActors()) {
                    e.TakeDamage(12f, 0.15f);
                }

                PartyManager.RemoveEquipment(EquipmentManager.EquipmentList.ExtremelyNiceLetter);

                NPCMessage message = new NPCMessage();
                message.text = "EXTREMELY NICE LETTER removed from inventory";
                message.isObject = true;
                message.readSpeed = 0.02f;
                List<NPCMessage> messages = new List<NPCMessage>();
                messages.Add(message);
                GetComponent<NPC>().AddDialouge(messages);
                GetComponent<NPC>().InitiateDialouge(false, true);
                GetComponent<AudioSource>().PlayOneShot(GetComponent<EncounterSoundManager>().GetStrongHitSound());
                narratorReading = true;
            }

            // The integer Range(1, 5) gives 1 to 4, so each of these items has a 1 in 4 chance to
            // put its modifier on one random enemy.
            if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.CanOfPears) && UnityEngine.Random.Range(1, 5) == 1) {
                EnemyEncounterActor a = GetRandomEnemyActor();
                a.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Awkward_Silence);
            }

            if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.TootsTonic) && UnityEngine.Random.Range(1, 5) == 1) {
                EnemyEncounterActor a = GetRandomEnemyActor();
                a.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Dumb_And_Dizzy);
            }

            if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.GemOfConfusingPerspective) && UnityEngine.Random.Range(1, 5) == 1) {
                EnemyEncounterActor a = GetRandomEnemyActor();
                a.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Existential_Crisis);
            }

            if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.BadgeOfUltimateFriendship) && UnityEngine.Random.Range(1, 5) == 1) {
                EnemyEncounterActor a = GetRandomEnemyActor();
                a.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Butterflies);
            }

            if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.CandleOfPureLoneliness) && UnityEngine.Random.Range(1, 5) == 1) {
                EnemyEncounterActor a = GetRandomEnemyActor();
                a.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Insecure);
            }

            // Only the first friendly actor that has Oats equipped applies the lover modifier.
            if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.Oats) && UnityEngine.Random.Range(1, 5) == 1) {
                foreach(FriendlyEncounterActor f in friendlyTeam) {
                    if(PartyManager.MemberEquipped(f.partyMemberOrder, EquipmentManager.EquipmentList.Oats)) {
                        GetRandomEnemyActor().GetComponent<ModifierController>().ApplyLoverMod(f);
                        break;
                    }
                }
            }

            // Starts whatever messages the effects above queued.
            if (GetComponent<NPC>().GetDialogue().Count > 0)
            {
                GetComponent<NPC>().InitiateDialouge(false, true);
                narratorReading = true;
            }

            firstTurnBegan = true;
            return;

        } else {
            // kidneyDeath is cleared only in EndEncounter, so every later call returns here and
            // leaves the deaths to ProcessDeaths.
            if(kidneyDeath) {
                beginningTurn = false;
                processingDeaths = true;
                return;
            }

            if (GetComponent<NPC>().GetDialogue().Count > 0) {
                narratorReading = true;
                GetComponent<NPC>().InitiateDialouge(false, true);
                beginningTurn = true;
                return;
            }

            if(initiator != null) {
                // Lines are used from the front of the list, and only while the initiator's health
                // is at least the required value. For example, with requiredHealth 50 and health
                // 40 the line waits, and the lines after it wait too.
                if(!initiator.speaking && initiator.enemyDialouge.Count > 0 && initiator.GetHealth() >= initiator.enemyDialouge[0].requiredHealth) {
                    List<NPCMessage> dialouge = initiator.enemyDialouge[0].dialouge.dialogue;
                    initiator.enemyDialouge.RemoveAt(0);
                    initiator.Say(dialouge);
                    initiatorSpoke = true;
                }
            }

            if (initiator.speaking) {
                beginningTurn = true;
                return;
            }

            // Only the next event is checked. AfterTurn fires at any turn start, while EnemyTurn
            // and FriendlyTurn also need the matching side and round count. For example, an
            // EnemyTurn event with turnCount 1 fires in the enemies' second round.
            if (!GetComponent<EncounterNarratorController>().isEmpty() && GetComponent<EncounterNarratorController>().GetNextEvent().turnEvent == NarratorEvent.TurnEvent.AfterTurn) {
                beginningTurn = true;
                narratorReading = true;
                GetComponent<EncounterNarratorController>().PerformNextEvent();
                return;
            }
            else if (!GetComponent<EncounterNarratorController>().isEmpty() && currentTeam == ATTACKING_TEAM.ENEMY && GetComponent<EncounterNarratorController>().GetNextEvent().turnEvent == NarratorEvent.TurnEvent.EnemyTurn && GetComponent<EncounterNarratorController>().GetNextEvent().turnCount == enemyTurnCount) {
                beginningTurn = true;
                narratorReading = true;
                GetComponent<EncounterNarratorController>().PerformNextEvent();
                return;
            }
            else if (!GetComponent<EncounterNarratorController>().isEmpty() && currentTeam == ATTACKING_TEAM.FRIENDLY && GetComponent<EncounterNarratorController>().GetNextEvent().turnEvent == NarratorEvent.TurnEvent.FriendlyTurn && GetComponent<EncounterNarratorController>().GetNextEvent().turnCount == friendlyTurnCount) {
                beginningTurn = true;
                narratorReading = true;
                GetComponent<EncounterNarratorController>().PerformNextEvent();
                return;
            }

            if (!saidIntro) {
                saidIntro = true;
                beginningTurn = true;
                initiator.SayIntro();
                return;
            }

            // Here currentTurnNumber indexes friendlyTeam directly, so it must be below the count
            // EndTurn checks.
            if (currentTeam == ATTACKING_TEAM.FRIENDLY)
            {
                currentActor = friendlyTeam[currentTurnNumber];
                friendlyTeam[currentTurnNumber].InitiateTurn();
            }
            else
            {
                // Up to two empty front slots are skipped. For example, a turn number of 0 with
                // front [null, null, A] reaches 2.
                if (currentTurnNumber < enemyTeamFront.Count && enemyTeamFront[currentTurnNumber] == null) {
                    currentTurnNumber++;
                }

                if (currentTurnNumber < enemyTeamFront.Count && enemyTeamFront[currentTurnNumber] == null) {
                    currentTurnNumber++;
                }

                if(currentTurnNumber < enemyTeamFront.Count) {
                    currentActor = enemyTeamFront[currentTurnNumber];

                    if (enemyTeamFront[currentTurnNumber] != null) {
                        enemyTeamFront[currentTurnNumber].InitiateTurn();
                    }
                } else {
                    // Turn numbers 3 and up address the back row. If that slot is empty, the next
                    // one is used; for example, 3 with back[0] empty moves to back[1].
                    if (enemyTeamBack[currentTurnNumber - 3] != null){
                        currentActor = enemyTeamBack[currentTurnNumber - 3];
                        enemyTeamBack[currentTurnNumber - 3].InitiateTurn();
                    } else {
                        currentTurnNumber++;
                        currentActor = enemyTeamBack[currentTurnNumber - 3];
                        enemyTeamBack[currentTurnNumber - 3].InitiateTurn();
                    }
                }
            }
        }

        beginningTurn = false;
    }

    /// <summary>
    /// When an actor to ignore is given and there is more than one enemy, the pick leaves it out.
    /// With one enemy left, the pick is that enemy even if it is the ignored one. Callers need at
    /// least one enemy, because Range(0, 0) returns 0 and an empty list has no index 0.
    /// </summary>
    public EnemyEncounterActor GetRandomEnemyActor (EnemyEncounterActor ignoreThisActor = null) {
        if (ignoreThisActor != null && GetAllEnemyActors().Count > 1) {
            List<EnemyEncounterActor> allActors = new List<EnemyEncounterActor>();

            foreach(EnemyEncounterActor a in GetAllEnemyActors()) {
                if(a != ignoreThisActor)
                {
                    allActors.Add(a);
                }
            }
            return allActors[UnityEngine.Random.Range(0, allActors.Count)];
        } else {
            return GetAllEnemyActors()[UnityEngine.Random.Range(0, GetAllEnemyActors().Count)];
        }
    }

    /// <summary>
    /// On the friendly side, the next index past the team count passes the turn to the enemies,
    /// starting at slot 1 if front slot 0 is empty. On the enemy side, the sides switch only when
    /// no filled slot remains at or past the new index across front then back. For example, with
    /// front [A, -, -] and back [B, -, -], after A the index becomes 1 and B still remains; after B
    /// it becomes 4, and the friendlies take over.
    /// </summary>
    public void EndTurn() {
        if (endingEncounter) {
            return;
        }

        currentTurnNumber++;

        if (currentTeam == ATTACKING_TEAM.FRIENDLY)
        {
            if (currentTurnNumber >= friendlyTeam.Count)
            {
                currentTeam = ATTACKING_TEAM.ENEMY;
                currentTurnNumber = 0;
                if (enemyTeamFront[0] == null) {
                    currentTurnNumber++;
                }
                friendlyTurnCount++;
            }
        }
        else
        {
            if (!enemyTeamFront.Concat(enemyTeamBack).Skip(currentTurnNumber).Any(e => e != null))
            {
                InitiatePartyAttack();
                currentTeam = ATTACKING_TEAM.FRIENDLY;
                currentTurnNumber = 0;
                enemyTurnCount++;
            }
        }

        endingTurn = true;
        endTurnDelay = 0.1f;
    }

    /// <summary>
    /// Recounts the filled enemy slots. With forceEnd, death processing is skipped and the ending
    /// transition starts whatever the count is. ProcessDeaths may itself end the turn when both
    /// queues are empty.
    /// </summary>
    public void CheckEncounter(bool forceEnd = false) {
        enemyCount = 0;

        if (!forceEnd) {
            ProcessDeaths();
        }
        
        foreach (EnemyEncounterActor e in enemyTeamFront) {
            if (e != null) {
                enemyCount++;
            }
        }

        foreach (EnemyEncounterActor e in enemyTeamBack) {
            if (e != null) {
                enemyCount++;
            }
        }

        if(enemyCount == 0 || forceEnd) {
            endingEncounter = true;
            encounterTransitionUI.GetComponent<Animator>().SetTrigger("transitionEnd");
        }
    }

    /// <summary>
    /// Raises alpha by 1.25 per second until it reaches 0.75, then sets the fixed dark grey at
    /// 0.75; from 0, that takes about 0.6 seconds. One call starts the fade, and Update continues
    /// it.
    /// </summary>
    public void ShowDarkness()
    {
        showingDarkness = true;
        hidingDarkness = false;

        if(battleDarkness.GetComponent<SpriteRenderer>().color.a < 0.75f)
        {
            battleDarkness.GetComponent<SpriteRenderer>().color += new Color(0f, 0f, 0f, Time.deltaTime * 1.25f);
        }
        else
        {
            battleDarkness.GetComponent<SpriteRenderer>().color = new Color(0.0745f, 0.0745f, 0.0745f, 0.75f);
            showingDarkness = false;
        }
    }

    /// <summary>
    /// Lowers alpha by 1.75 per second to 0, so a fade from 0.75 takes about 0.43 seconds, then
    /// sets the same grey fully clear.
    /// </summary>
    public void HideDarkness()
    {
        showingDarkness = false;
        hidingDarkness = true;

        if (battleDarkness.GetComponent<SpriteRenderer>().color.a > 0f)
        {
            battleDarkness.GetComponent<SpriteRenderer>().color -= new Color(0f, 0f, 0f, Time.deltaTime * 1.75f);
        }
        else
        {
            battleDarkness.GetComponent<SpriteRenderer>().color = new Color(0.0745f, 0.0745f, 0.0745f, 0f);
            hidingDarkness = false;
        }
    }

    public void AddDeadEnemyActor (EnemyEncounterActor deadActor) {
        deadEnemyActors.Add(deadActor);
    }

    public void AddDeadFriendlyActor(FriendlyEncounterActor deadActor) {
        deadFriendlyActors.Add(deadActor);
    }

    /// <summary>
    /// Handles the head of one queue per call, and Update repeats the call while processingDeaths
    /// is set. Enemies go first. A dead enemy is asked to say its exit line each frame until it is
    /// destroyed or ready for removal; then the first friendly with RubberDuck heals 5 and the
    /// entry is dropped. A dead friendly is dropped only once it has been destroyed. With both
    /// queues empty, the turn ends.
    /// </summary>
    public void ProcessDeaths () {
        processingDeaths = true;
        canEndTurn = false;
        if (deadEnemyActors.Count == 0 && deadFriendlyActors.Count == 0) {
            processingDeaths = false;
            EndTurn();
        }
        else {
            if(deadEnemyActors.Count != 0)
            {
                deadEnemyActors[0].SayExit();
                if (deadEnemyActors[0] == null || deadEnemyActors[0].ReadyForRemoval()) {
                    foreach (FriendlyEncounterActor a in friendlyTeam) {
                        if (PartyManager.MemberEquipped(a.partyMemberOrder, EquipmentManager.EquipmentList.RubberDuck)) {
                            a.Heal(5f, true);
                            break;
                        }
                    }
                    deadEnemyActors.RemoveAt(0);
                }
            }
            else
            {
                deadFriendlyActors[0].SayExit();
                if (deadFriendlyActors[0] == null)
                {
                    deadFriendlyActors.RemoveAt(0);
                }
            }
        }
    }

    public void SetEncounterXP (float xp) {
        encounterXP = xp;
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    public int GetFriendlyTurnCount () {
        return friendlyTurnCount;
    }

    public int GetEnemyTurnCount()
    {
        return enemyTurnCount;
    }

    public void LockDefend () {
        defenseLocked = true;
    }

    public void UnlockDefend() {
        defenseLocked = false;
    }

    /// <summary>
    /// Returns a new list with front slots first, then back, skipping empty ones. Changing it does
    /// not touch the rows.
    /// </summary>
    public List<EnemyEncounterActor> GetAllEnemyActors () {
        List<EnemyEncounterActor> allActors = new List<EnemyEncounterActor>();

        foreach(EnemyEncounterActor a in enemyTeamFront) {
            if(a != null) {
                allActors.Add(a);
            }
        }

        foreach(EnemyEncounterActor a in enemyTeamBack) {
            if(a != null) {
                allActors.Add(a);
            }
        }

        return allActors;
    }

    public void SetTurnNumber (int turnNumber) {
        currentTurnNumber = turnNumber;
    }

    public int GetTurnNumber () {
        return currentTurnNumber;
    }

    /// <summary>
    /// In the final fight, it swaps the final-fight objects and loads the win or lose dialogue. It
    /// ends the encounter at once, runs the ending, starts that dialogue and sets endingFinalFight,
    /// so Update unfreezes the player once the dialogue is done. Otherwise it fades the music to
    /// silence over 1.5 seconds and hands the original music to the game-over screen.
    /// </summary>
    public void InitiateGameOver () {
        PauseController_2D.LockPause();
        Player2_5D.player.FreezePlayer();

        battleCam.panningUp = false;
        endingEncounter = true;

        if (ThemBattleController.isFinalFight) {
            foreach(GameObject g in finalFightsDisables) {
                g.SetActive(false);
            }
            foreach(GameObject g in finalFightsEnables) {
                // A Transform passed as a bool is true while this object exists.
                g.SetActive(transform);
            }

            if(!ThemBattleController.won)
            {
                GetComponent<NPC>().ReplaceDialouge(ThemBattleController.battleController.loseFightDialouge.dialogue);
            }
            else
            {
                GetComponent<NPC>().ReplaceDialouge(ThemBattleController.battleController.winFightDialouge.dialogue);
            }

            battleCam.GetComponent<AnalogGlitch>().colorDrift = 0f;

            EndEncounter(true);

            Camera.main.GetComponent<PartyCameraFollower>().Reset();

            ThemBattleController.battleController.PerformEnding();
            GetComponent<NPC>().InitiateDialouge(false, true);
            endingFinalFight = true;

            if (ThemBattleController.won) {
                CollectableManager.manager.Unlock(20);
            }

            // Hides every direct child, which includes the friendly slots and the enemy parent.
            foreach (Transform t in transform) {
                t.gameObject.SetActive(false);
            }

            MusicRegion.canFade = true;
            BattleInitiated = false;
        }
        else {
            MusicRegion.canFade = false;
            MusicController.ChangeMusic(null, true, 0f, false, 1.5f);
            GameOverController.controller.originalMusic = originalMusic;
            GameOverController.InitiateGameOver();
        }
    }

    /// <summary>
    /// Shows the overworld initiator again, for example after a loss, so the fight can be started
    /// anew.
    /// </summary>
    public void ReEnableInitaitor()
    {
        Camera.main.GetComponent<PartyCameraFollower>().Reset();

        if (encounterInitiator != null)
        {
            encounterInitiator.gameObject.SetActive(true);
        }

        PauseController_2D.UnlockPause();
    }

    /// <summary>
    /// Uses the initiator's respawn data. The scene to hide hides every room through the room
    /// manager rather than one room. Party children 1 and 2 are placed at the two member respawn
    /// points, so the party needs at least three children.
    /// </summary>
    public void RespawnPlayer()
    {
        if(encounterInitiator.sceneToHide != null) {
            RoomManager2_5.manager.HideAll();
        }
        if(encounterInitiator.sceneToShow != null) {
            if (encounterInitiator.sceneToShow.GetComponent<CameraController>() != null) {
                ZPlayerPrefs.SetInt("RoomID_2", encounterInitiator.sceneToShow.GetComponent<CameraController>().roomID);
            }
            encounterInitiator.sceneToShow.gameObject.SetActive(true);
        }

        Player2_5D.player.transform.localPosition = encounterInitiator.playerRespawnPos;
        if (CompanionFollower.follower != null && CompanionFollower.follower.gameObject.activeInHierarchy) {
            CompanionFollower.follower.gameObject.transform.localPosition = encounterInitiator.companionRespawnPos;
        }

        PartyManager.manager.transform.GetChild(1).transform.localPosition = encounterInitiator.memberARespawnPos;
        PartyManager.manager.transform.GetChild(2).transform.localPosition = encounterInitiator.memberBRespawnPos;

        Player2_5D.player.SetDirection(Player2_5D.direction.DOWN);
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so waiting p times the tiny scale lasts about p real
    /// seconds. For example, p = 2 waits 2e-7 scaled seconds, which at a scale of 1e-7 takes about
    /// 2 real seconds. The time scale is then set back to 1.
    /// </summary>
    IEnumerator Pause (int p)
    {
        Time.timeScale = 0.0000001f;
        yield return new WaitForSeconds(p * Time.timeScale);
        Time.timeScale = 1f;
        //end pause, do game over stuff now
        
        if (!ThemBattleController.isFinalFight) {
            RespawnPlayer();
        } else {
            foreach (GameObject g in finalFightsDisables) {
                g.SetActive(false);
            }
            foreach (GameObject g in finalFightsEnables) {
                g.SetActive(transform);
            }

            screenBreak.gameObject.SetActive(false);
        }
    }
}
