/*
 * Lets the player press B to hear a buddy conversation chosen by where they stand. Trigger regions
 * write the static currentLocation each physics step. A press runs PerformConversation, which
 * picks messages from the matching list, hands them to the NPC component on the same object and
 * starts the dialogue. A one-time first conversation and a night list take priority over the
 * location choice, and a saved flag decides whether the button works at all. Start fills season
 * and color text into the default chains and then shuffles them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuddyButtonController : MonoBehaviour
{
    /// <summary>
    /// Starts true when the FirstBuddyButton key is already saved, so the first conversation plays
    /// once across saves, not once per scene.
    /// </summary>
    bool hadFirstConversation = false;
    [SerializeField] NpcDialougeChain FirstConversation;
    /// <summary>
    /// Rotating pool that never empties: Start needs at least four chains here, with two or more
    /// messages in the first, and empty location lists fall back to it.
    /// </summary>
    [SerializeField] List<NpcDialougeChain> DEFAULT;
    [SerializeField] List<NpcDialougeChain> PLAYER_HOUSE;
    [SerializeField] List<NpcDialougeChain> SHED;
    [SerializeField] List<NpcDialougeChain> WISHING_WELL;
    [SerializeField] List<NpcDialougeChain> NEAR_POND;
    [SerializeField] List<NpcDialougeChain> TAVERN;
    [SerializeField] List<NpcDialougeChain> RUDY_AREA;
    [SerializeField] List<NpcDialougeChain> GWANDMA_HOUSE;
    [SerializeField] List<NpcDialougeChain> SEWER;
    [SerializeField] List<NpcDialougeChain> CAULDRON_AREA;
    [SerializeField] List<NpcDialougeChain> GRIN_HOUSE;
    [SerializeField] List<NpcDialougeChain> PHONEY_HOUSE;
    [SerializeField] List<NpcDialougeChain> SPOOKY_FOREST;
    [SerializeField] List<NpcDialougeChain> NIGHT;
    [SerializeField] List<NpcDialougeChain> SHED_INSIDE;
    [SerializeField] List<NpcDialougeChain> UNDER_STUMP;

    /// <summary>
    /// Read by index: 0 for winter, 1 for summer, 2 for spring and 3 for any other saved season
    /// string, including an unset one.
    /// </summary>
    [SerializeField] List<NPCMessage> SeasonReplies;
    /// <summary>
    /// Static, so every instance shares it; Start resets it to NONE and only OnTriggerStay2D
    /// changes it, so the last region overlapped stays in effect after leaving it.
    /// </summary>
    public static BuddyButtonRegion.Location currentLocation;

    bool canPerformBuddy;

    /// <summary>
    /// When true, a B press skips the saved unlock, pause, NPC and player-state checks.
    /// </summary>
    public bool forceAllowBuddy;
    void Start()
    {
        // Loading the scene at build index 3 saves the key, so the button stays unlocked from then
        // on.
        if (SceneManager.GetActiveScene().buildIndex == 3)
        {
            ZPlayerPrefs.SetInt("BuddyButton", 1);
        }
        
        // Only the presence of the key matters here, not its value.
        if (!ZPlayerPrefs.HasKey("BuddyButton"))
        {
            canPerformBuddy = false;
        }
        else
        {
            canPerformBuddy = true;
        }

        if (ZPlayerPrefs.HasKey("FirstBuddyButton"))
        {
            hadFirstConversation = true;
        }
        

        string seasonString = ZPlayerPrefs.GetString("Player_Season");
        if (seasonString.Equals("winter"))
        {
            // The chosen season reply replaces the second message of the first default chain.
            DEFAULT[0].dialogue[1].text = SeasonReplies[0].text;
        }else if (seasonString.Equals("summer"))
        {
            DEFAULT[0].dialogue[1].text = SeasonReplies[1].text;
        }
        else if (seasonString.Equals("spring"))
        {
            DEFAULT[0].dialogue[1].text = SeasonReplies[2].text;
        }
        else
        {
            DEFAULT[0].dialogue[1].text = SeasonReplies[3].text;
        }

        DEFAULT[3].dialogue[0].text = DEFAULT[3].dialogue[0].text.Replace("[COLOR]", ZPlayerPrefs.GetString("Player_Color").ToLower());

        currentLocation = BuddyButtonRegion.Location.NONE;
        // The shuffle runs after the text edits above, so those edits land on the chains that sat
        // at positions 0 and 3 in the inspector order.
        ShuffleDialouge();
    }

    void PerformConversation()
    {
        // The press counter rises before the permission check below, so presses that are then
        // dropped also count toward the achievement at exactly 20.
        if (ZPlayerPrefs.HasKey("BuddyButtonCount"))
        {
            ZPlayerPrefs.SetInt("BuddyButtonCount", ZPlayerPrefs.GetInt("BuddyButtonCount") + 1);
        }
        else
        {
            ZPlayerPrefs.SetInt("BuddyButtonCount", 1);
        }

        if (ZPlayerPrefs.GetInt("BuddyButtonCount") == 20)
        {
            SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.MY_BUTTON);
        }

        // With forceAllowBuddy off, the press ends here when the button is locked or pausing is
        // not allowed.
        if (!forceAllowBuddy)
        {
            if (!canPerformBuddy || !PauseController_2D.canPause)
            {
                return;
            }
        }

        // A TraversalDialouge value of 3 outranks both the first conversation and the location,
        // drawing from NIGHT.
        if (ZPlayerPrefs.GetInt("TraversalDialouge") == 3)
        {
            GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(NIGHT));
        }
        else
        {
            // The first conversation starts right away and returns, skipping ParsePlayerPrefs and
            // the location lists.
            if (!hadFirstConversation)
            {      
                GetComponent<NPC>().ReplaceDialouge(FirstConversation.dialogue);
                hadFirstConversation = true;
                
                ZPlayerPrefs.SetInt("FirstBuddyButton", 1);
                GetComponent<NPC>().InitiateDialouge(false);
                return;
            }

            // Every Location value has a case: NONE draws from the rotating default pool, while
            // the others consume their own list.
            switch (currentLocation)
            {
                case BuddyButtonRegion.Location.CAULDRON_AREA:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(CAULDRON_AREA));
                    break;
                case BuddyButtonRegion.Location.GRIN_HOUSE:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(GRIN_HOUSE));
                    break;
                case BuddyButtonRegion.Location.GWANDMA_HOUSE:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(GWANDMA_HOUSE));
                    break;
                case BuddyButtonRegion.Location.NEAR_POND:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(NEAR_POND));
                    break;
                case BuddyButtonRegion.Location.NONE:
                    GetComponent<NPC>().ReplaceDialouge(grabDefaultDialouge());
                    break;
                case BuddyButtonRegion.Location.PHONEY_HOUSE:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(PHONEY_HOUSE));
                    break;
                case BuddyButtonRegion.Location.PLAYER_HOUSE:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(PLAYER_HOUSE));
                    break;
                case BuddyButtonRegion.Location.RUDY_AREA:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(RUDY_AREA));
                    break;
                case BuddyButtonRegion.Location.SEWER:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(SEWER));
                    break;
                case BuddyButtonRegion.Location.SHED:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(SHED));
                    break;
                case BuddyButtonRegion.Location.SPOOKY_FOREST:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(SPOOKY_FOREST));
                    break;
                case BuddyButtonRegion.Location.TAVERN:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(TAVERN));
                    break;
                case BuddyButtonRegion.Location.WISHING_WELL:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(WISHING_WELL));
                    break;
                case BuddyButtonRegion.Location.SHED_INSIDE:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(SHED_INSIDE));
                    break;
                case BuddyButtonRegion.Location.UNDER_STUMP:
                    GetComponent<NPC>().ReplaceDialouge(grabSpecificDialouge(UNDER_STUMP));
                    break;
            }
        }

        // ParsePlayerPrefs runs on the newly set messages before the dialogue starts.
        GetComponent<NPC>().ParsePlayerPrefs();
        GetComponent<NPC>().InitiateDialouge(false);
    }

    void Update()
    {
        // && binds tighter than ||, so with forceAllowBuddy a B press only needs the message-box
        // check below; otherwise the unlock, pause, NPC and player states must all allow it.
        if (Input.GetKeyDown(KeyCode.B) && forceAllowBuddy ||
            (Input.GetKeyDown(KeyCode.B) && 
            canPerformBuddy && 
            !GetComponent<NPC>().initiated &&
            PauseController_2D.canPause && 
            !PauseController_2D.paused &&
            Player2D.player.interactEnabled &&
            !Player2D.player.Frozen()))
            {
                // Blocks a new conversation while the NPC currently speaking in the shared message
                // box is still mid-dialogue.
                if ((GetComponent<NPC>().GetNPCMessageBox().GetSpeakingNPC() == null ||
               (GetComponent<NPC>().GetNPCMessageBox().GetSpeakingNPC() != null && !GetComponent<NPC>().GetNPCMessageBox().GetSpeakingNPC().initiated)))
               {
                   Player2D.player.FreezePlayer();
                   PerformConversation();
               }
            }
    }
    /// <summary>
    /// Fisher-Yates shuffle: Random.Range with ints excludes its upper bound, so with 3 chains i=0
    /// swaps with index 0 to 2 and i=1 swaps with index 1 to 2.
    /// </summary>
    void ShuffleDialouge()
    {
        int numCards = DEFAULT.Count;
        for(int i = 0; i < numCards - 1; ++i)
        {
            int j = UnityEngine.Random.Range(i, numCards);
            NpcDialougeChain temp = DEFAULT[i];
            DEFAULT[i] = DEFAULT[j];
            DEFAULT[j] = temp;
        }
    }

    /// <summary>
    /// Treats DEFAULT as a circular queue: [A,B,C] returns A and leaves [B,C,A], so the defaults
    /// repeat in shuffled order; an empty DEFAULT throws.
    /// </summary>
    List<NPCMessage> grabDefaultDialouge()
    {
        NpcDialougeChain currentChain = DEFAULT[0];
        DEFAULT.Add(currentChain);
        DEFAULT.RemoveAt(0);
        return currentChain.dialogue;
    }

    /// <summary>
    /// Location chains are consumed: each one plays once while this component lives, and once a
    /// list is empty the default rotation takes over.
    /// </summary>
    List<NPCMessage> grabSpecificDialouge(List<NpcDialougeChain> chain)
    {
        if (chain.Count == 0)
        {
            return grabDefaultDialouge();
        }
        NpcDialougeChain currentChain = chain[0];
        chain.RemoveAt(0);
        return currentChain.dialogue;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // Runs every physics step while overlapping, so the region currently touched overwrites
        // any earlier one; a tagged object must carry a BuddyButtonRegion.
        if (other.gameObject.tag == "BuddyRegion")
        {
            currentLocation = other.gameObject.GetComponent<BuddyButtonRegion>().myLocation;
        }   
    }

    /// <summary>
    /// Flattens FirstConversation and every list in field order; location lists shrink as they are
    /// used, so a later call returns fewer chains.
    /// </summary>
    public List<NpcDialougeChain> GetAllBuddyButtonChains()
    {
        List<NpcDialougeChain> allChains = new List<NpcDialougeChain>();
        allChains.Add(FirstConversation);
        allChains.AddRange(DEFAULT);
        allChains.AddRange(PLAYER_HOUSE);
        allChains.AddRange(SHED);
        allChains.AddRange(WISHING_WELL);
        allChains.AddRange(NEAR_POND);
        allChains.AddRange(TAVERN);
        allChains.AddRange(RUDY_AREA);
        allChains.AddRange(GWANDMA_HOUSE);
        allChains.AddRange(SEWER);
        allChains.AddRange(CAULDRON_AREA);
        allChains.AddRange(GRIN_HOUSE);
        allChains.AddRange(PHONEY_HOUSE);
        allChains.AddRange(SPOOKY_FOREST);
        allChains.AddRange(NIGHT);
        allChains.AddRange(SHED_INSIDE);
        allChains.AddRange(UNDER_STUMP);

        return allChains;
    }

    public List<NPCMessage> GetSeasonReplies()
    {
        return SeasonReplies;
    }

    private void Localize()
    {
        // The season replies and all chains are localized in separate calls, both with 3 and the
        // Buddy Button key.
        LocalizationManager.Localize(ref SeasonReplies, 3, "Buddy Button", "Season Replies");
        List<NpcDialougeChain> allButtonChains = GetAllBuddyButtonChains();
        LocalizationManager.Localize(ref allButtonChains, 3, "Buddy Button");
    }
}
