/*
 * Keeps a static table of each quest's started and completed state, loaded from ZPlayerPrefs where
 * 1 means started and 2 means completed. Static StartQuest, CompleteQuest, isStarted and
 * isCompleted calls use it together with the single instance stored in qc. Awake must run first:
 * it builds the table, loads saved states and counters, and restores world objects from saved
 * flags. Completing a quest saves, plays a sound, raises the count, and may play a response
 * through this object's NPC while pausing, doors and interaction are locked. Update releases those
 * locks when that dialogue ends, and runs up to three scripted glitch scenes as the completion
 * count passes 3, 5 and 7.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestController : MonoBehaviour {

    [SerializeField]
    private AudioClip questCompleteSound;
    [SerializeField]
    private AudioClip questStartSound;
    [SerializeField]
    private GameObject largeTree;
    [SerializeField]
    private GameObject fallenTree;
    /// <summary>
    /// Set in Awake. The static methods use it for sound, dialogue and counters, so they need a
    /// loaded instance.
    /// </summary>
    public static QuestController qc;
    private bool questsReady;
    /// <summary>
    /// Set false at the start of Awake and true once LoadQuests finishes.
    /// </summary>
    public static bool questsLoaded;
    /// <summary>
    /// Mirrors the saved QuestsCompleted value. It gates both the glitch scenes and the all-quests
    /// reward.
    /// </summary>
    public int questCompleteCount;
    [SerializeField]
    private GameObject TheNorth;
    /// <summary>
    /// Read from GlitchCount in Awake and raised in Update as each glitch scene arms. It selects
    /// which scene can arm next.
    /// </summary>
    private int glitchCount;
    /// <summary>
    /// Each isGlitchingN flag marks scene N as armed, and the matching glitchNInitiated flag marks
    /// its dialogue as started.
    /// </summary>
    private bool isGlitching1;
    private bool glitch1Initiated;
    private bool isGlitching2;
    private bool glitch2Initiated;
    private bool isGlitching3;
    private bool glitch3Initiated;
    /// <summary>
    /// Counts down from 2 seconds after a scene arms; the scene's dialogue waits for it to reach
    /// zero.
    /// </summary>
    private float glitchTimer;

    [SerializeField]
    private List<NPCMessage> completedAllQuestsDialouge;

    [SerializeField]
    private GameObject tortleyMark;

    [SerializeField]
    private GameObject buddyBox;

    [SerializeField]
    private NPC BadPlaceNPC_1;
    [SerializeField]
    private NPC BadPlaceNPC_2;
    [SerializeField]
    private NPC BadPlaceNPC_3;

    [SerializeField]
    private MessageBox mainBox;

    [SerializeField]
    private List<QuestCompleteResponse> questResponses;

    /// <summary>
    /// True while a quest response dialogue runs. Update clears the locks from CompleteQuest once
    /// this object's NPC dialogue ends.
    /// </summary>
    private bool completingQuest;
    /// <summary>
    /// Decides at the end of CompleteQuest whether this object's NPC dialogue is started.
    /// </summary>
    private bool canInitiate;

    /// <summary>
    /// Static so the static query methods can reach it; rebuilt in each Awake.
    /// </summary>
    private static Dictionary<QuestName, QuestInfo> questDictionary;

    void Awake()
    {
        // Unlock comes before every ZPlayerPrefs read below.
        SecureSaveSetup.Unlock();
        questsLoaded = false;
        qc = this;

        // SetupQuests must run before LoadQuests, which iterates the dictionary it builds.
        SetupQuests();
        LoadQuests();
        
        if (!ZPlayerPrefs.HasKey("QuestsCompleted")) {
            questCompleteCount = 0;
        }
        else {
            questCompleteCount = ZPlayerPrefs.GetInt("QuestsCompleted");
        }
        if (!ZPlayerPrefs.HasKey("GlitchCount")) {
            glitchCount = 0;
        }
        else {
            glitchCount = ZPlayerPrefs.GetInt("GlitchCount");
        }

        if (ZPlayerPrefs.GetInt("Tortley_DialougeID") == 7) {
            tortleyMark.SetActive(true);
        }

        print(glitchCount);

        if (ZPlayerPrefs.GetInt("TreeDown") == 1) {
            largeTree.SetActive(false);
            fallenTree.SetActive(true);
        }

        ZPlayerPrefs.SetInt("BuddyButton", 1);
    }

    /// <summary>
    /// Returns the dialogue of the first response whose quest matches, after pointing each
    /// non-empty message at mainBox. Returns null when none matches, and CompleteQuest uses that
    /// null to decide whether a response scene plays.
    /// </summary>
    public List<NPCMessage> GetQuestResponse(QuestName quest) {

        foreach (QuestCompleteResponse response in questResponses) {
            if (response.quest == quest) {
                foreach (NPCMessage message in response.dialouge) {
                    if (!message.isEmpty) {
                        message.specificMessageBox = mainBox;
                    }
                }
                return response.dialouge;
            }
        }

        return null;
    }

    public List<NPCMessage> GetQuestCompleteDialogue() {
        return completedAllQuestsDialouge;
    }

    public List<QuestCompleteResponse> GetQuestCompleteResponses() {
        return questResponses;
    }

    void Update()
    {
        // Music volume follows the global setting every frame.
        qc.GetComponent<AudioSource>().volume = SoundVolumeManager.MusicVolume;

        // Glitch checks run only while no world loader overlay and no buddy box are showing, the
        // game is unpaused and TheNorth is active.
        if (WorldLoader_2D.loader == null || (WorldLoader_2D.loader != null && !WorldLoader_2D.loader.transform.GetChild(0).gameObject.activeInHierarchy)) {
            if (buddyBox == null || !buddyBox.transform.GetChild(0).gameObject.activeInHierarchy) {
                if (!PauseController_2D.paused && TheNorth.activeInHierarchy) {
                    // Scene N arms when glitchCount equals N-1 and the count passes its threshold.
                    // Example: with questCompleteCount 6 and glitchCount 1, scene 2 arms because 6
                    // > 5, and its timer starts at 2 seconds.
                    if (questCompleteCount > 3 && glitchCount < 3) {
                        if (questCompleteCount > 3 && glitchCount == 0 && !isGlitching1) {
                            isGlitching1 = true;
                            glitchTimer = 2f;
                        }
                        else if (questCompleteCount > 5 && glitchCount == 1 && !isGlitching2) {
                            isGlitching2 = true;
                            glitchTimer = 2f;
                        }
                        else if (questCompleteCount > 7 && glitchCount == 2 && !isGlitching3) {
                            isGlitching3 = true;
                            glitchTimer = 2f;
                        }

                        if (glitchTimer >= 0)
                            glitchTimer -= Time.deltaTime;

                        // While an armed scene's dialogue has not started, interaction stays off
                        // and all doors stay locked every frame. The latest armed scene is checked
                        // first.
                        if (isGlitching3 && !glitch3Initiated) {
                            Player2D.player.interactEnabled = false;
                            Door.AllDoorsLocked = true;
                            glitchCount = 2;
                        }
                        else if (isGlitching2 && !glitch2Initiated) {
                            Player2D.player.interactEnabled = false;
                            Door.AllDoorsLocked = true;
                            glitchCount = 2;
                        }
                        else if (isGlitching1 && !glitch1Initiated) {
                            Player2D.player.interactEnabled = false;
                            Door.AllDoorsLocked = true;
                            glitchCount = 1;
                        }

                        // A scene's dialogue starts only after its timer runs out and the player
                        // is not frozen. Doors unlock 3 seconds later through UnlockDoors.
                        if (isGlitching3 && !Player2D.player.Frozen()) {
                            if (glitchTimer <= 0 && !glitch3Initiated) {
                                DogFollow.dog.Bark();
                                BadPlaceNPC_3.InitiateDialouge(false, true);
                                glitch3Initiated = true;
                                Invoke("UnlockDoors", 3f);
                            }
                        }
                        else if (isGlitching2 && !Player2D.player.Frozen()) {
                            if (glitchTimer <= 0 && !glitch2Initiated) {
                                DogFollow.dog.Bark();
                                BadPlaceNPC_2.InitiateDialouge(false, true);
                                glitch2Initiated = true;
                                Invoke("UnlockDoors", 3f);
                            }
                        }
                        else if (isGlitching1 && !Player2D.player.Frozen()) {
                            if (glitchTimer <= 0 && !glitch1Initiated) {
                                DogFollow.dog.Bark();
                                // Only the first scene also disables the dog's NPC component.
                                DogFollow.dog.GetComponent<NPC>().enabled = false;
                                BadPlaceNPC_1.InitiateDialouge(false, true);
                                glitch1Initiated = true;
                                Invoke("UnlockDoors", 3f);
                            }
                        }
                    }
                }
            }
        }

        // Releases the pause, interaction and door locks set in CompleteQuest once the response
        // dialogue has finished.
        if (completingQuest && !GetComponent<NPC>().initiated) {
            PauseController_2D.UnlockPause();
            Player2D.player.interactEnabled = true;
            Door.AllDoorsLocked = false;
            completingQuest = false;
        }
    }

    /// <summary>
    /// Called by name through Invoke from the glitch scenes.
    /// </summary>
    private void UnlockDoors() {
        Door.AllDoorsLocked = false;
    }

    #region Loading / Checking Quests

    /// <summary>
    /// A saved 1 sets hasStarted and a saved 2 sets isCompleted, so a completed quest loads with
    /// hasStarted still false. Any other value leaves both flags false.
    /// </summary>
    private void LoadQuests()
    {
        //Assign Quests based on player prefs
        foreach (KeyValuePair<QuestName, QuestInfo> currentQuest in questDictionary) {
 
            if(ZPlayerPrefs.GetInt(currentQuest.Value.questName) == 1) {
                currentQuest.Value.hasStarted = true;
            }else if(ZPlayerPrefs.GetInt(currentQuest.Value.questName) == 2) {
                currentQuest.Value.isCompleted = true;
            }
        }

        questsLoaded = true;
    }

    /// <summary>
    /// Does nothing if the quest is already started or completed. Otherwise it saves the game,
    /// stores 1 under the quest's name and plays the start sound through qc.
    /// </summary>
    public static void StartQuest(QuestName questName)
    {
        //Starts Quest and Saves Data
        if (!isStarted(questName) && !isCompleted(questName)) {
            GameController_2D.SaveGame(true, true, false);
            ZPlayerPrefs.SetInt(questDictionary[questName].questName, 1);
            questDictionary[questName].hasStarted = true;

            //Play Sound
            qc.GetComponent<AudioSource>().PlayOneShot(qc.questStartSound);
        }
    }

    /// <summary>
    /// The completed flag makes this run at most once per quest. In order, it saves the game,
    /// stores 2, plays a sound, increments and saves QuestsCompleted, and empties the NPC dialogue.
    /// It then queues the quest's response if one exists, plus the all-quests dialogue when earned.
    /// </summary>
    public static void CompleteQuest(QuestName questName)
    {
        //Completes Quest and Saves Data
        if (!isCompleted(questName)) {
            GameController_2D.SaveGame(true, true, false);

            // Stays false unless a response or the all-quests dialogue is queued below.
            qc.canInitiate = false;

            ZPlayerPrefs.SetInt(questDictionary[questName].questName, 2);
            questDictionary[questName].isCompleted = true;

            //Play Sound
            qc.GetComponent<AudioSource>().PlayOneShot(qc.questCompleteSound);

            qc.questCompleteCount++;
            ZPlayerPrefs.SetInt("QuestsCompleted", qc.questCompleteCount);

            // Emptying the dialogue first means only the messages added below are shown.
            qc.GetComponent<NPC>().ReplaceDialouge(new List<NPCMessage>());

            if (qc.GetQuestResponse(questName) != null) {
                // These locks are released in Update through completingQuest once the dialogue
                // ends.
                Door.AllDoorsLocked = true;
                Player2D.player.interactEnabled = false;
                PauseController_2D.LockPause();
                Player2D.player.UnfreezePlayer();
                qc.completingQuest = true;
                //Display a response to quest completion if there is one
                qc.GetComponent<NPC>().MessageBoxObject.gameObject.SetActive(true);
                qc.GetComponent<NPC>().ReplaceDialouge(qc.GetQuestResponse(questName));
                qc.canInitiate = true;
            }

            // Completing AGrandAdventure never runs the all-quests check.
            if (questName != QuestName.AGrandAdventure) {
                qc.CheckAllCompleted();
            }

            if (qc.canInitiate) {
                qc.GetComponent<NPC>().InitiateDialouge(false, true);
            }
        }
    }

    /// <summary>
    /// Grants the reward once, at 16 or more completions while CompletedAllQuests is not 1. It
    /// saves that flag, appends the completion dialogue, adds 2 to Buddy_Points and lets
    /// CompleteQuest start the dialogue.
    /// </summary>
    private void CheckAllCompleted() {
        if (questCompleteCount >= 16 && ZPlayerPrefs.GetInt("CompletedAllQuests") != 1) {
            ZPlayerPrefs.SetInt("CompletedAllQuests", 1);
            GetComponent<NPC>().AddDialouge(completedAllQuestsDialouge);
            GetComponent<NPC>().ParsePlayerPrefs();

            //Give Player 2 Buddy Points
            ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") + 2);
            qc.canInitiate = true;
        }
    }

    /// <summary>
    /// Indexes the dictionary directly, so it fails if SetupQuests has not run. A QuestName missing
    /// from the dictionary throws KeyNotFoundException.
    /// </summary>
    public static bool isCompleted(QuestName questName)
    {
        //Return if Quest is Completed
        return questDictionary[questName].isCompleted;
    }

    public static bool isStarted(QuestName questName)
    {
        // Unlike isCompleted, this returns false before the dictionary exists.
        if (questDictionary != null) {
            return questDictionary[questName].hasStarted;
        }
        else {
            return false;
        }

    }

    #endregion

    #region Setup

    /// <summary>
    /// Each quest's string name is also its ZPlayerPrefs key. Dictionary.Add throws if a QuestName
    /// is listed twice.
    /// </summary>
    private void SetupQuests()
    {
        questDictionary = new Dictionary<QuestName, QuestInfo>();

        questDictionary.Add(QuestName.FishItOut, new QuestInfo("FishItOut"));
        questDictionary.Add(QuestName.AFriendInHighPlaces, new QuestInfo("AFriendInHighPlaces"));
        questDictionary.Add(QuestName.GoodBoy, new QuestInfo("GoodBoy"));
        questDictionary.Add(QuestName.NervousLover, new QuestInfo("NervousLover"));
        questDictionary.Add(QuestName.SewerMan, new QuestInfo("SewerMan"));
        questDictionary.Add(QuestName.NewRecipe, new QuestInfo("NewRecipe"));
        questDictionary.Add(QuestName.GrandmaOfDarkness, new QuestInfo("GrandmaOfDarkness"));
        questDictionary.Add(QuestName.WaterMe, new QuestInfo("WaterMe"));
        questDictionary.Add(QuestName.TheLavaLamp, new QuestInfo("TheLavaLamp"));
        questDictionary.Add(QuestName.AGrandAdventure, new QuestInfo("AGrandAdventure"));
        questDictionary.Add(QuestName.Puzzled, new QuestInfo("Puzzled"));

        questDictionary.Add(QuestName.BirdWatching, new QuestInfo("BirdWatching"));
        questDictionary.Add(QuestName.SpecialDelivery, new QuestInfo("SpecialDelivery"));
        questDictionary.Add(QuestName.Shady, new QuestInfo("Shady"));
        questDictionary.Add(QuestName.BandAid, new QuestInfo("BandAid"));
        questDictionary.Add(QuestName.AHardPlace, new QuestInfo("AHardPlace"));
        questDictionary.Add(QuestName.OnTheHouse, new QuestInfo("OnTheHouse"));
        questDictionary.Add(QuestName.HowToBlacksmith, new QuestInfo("HowToBlacksmith"));
    }

    private void Localize() {
        // Localizes the all-quests dialogue, then each response's dialogue, in place through ref.
        // Each response's ID is used as its lookup key.
        LocalizationManager.Localize(ref completedAllQuestsDialouge, 3,"Quest Responses", "All Quests Complete", 0);
        foreach(QuestCompleteResponse response in questResponses) {
            LocalizationManager.Localize(ref response.dialouge, 3, "Quest Responses", response.GetID(), 0);
        }
    }

    #endregion
}
