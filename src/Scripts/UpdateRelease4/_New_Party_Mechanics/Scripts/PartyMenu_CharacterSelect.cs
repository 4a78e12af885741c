/*
 * Runs the entry panel of the party menu. It cycles through party members, who are the children of
 * PartyManager.manager, and shows each one's name, portrait, FP, health and shield bar, and
 * equipment name. Enabling the panel pauses game events and starts at member 0. Left and right
 * wrap around the party, confirm opens PartyMenu_CharacterOptions for the current member, and
 * Escape or Tab closes the whole menu and resumes. Equipment names longer than maxLength scroll
 * one character every scrollTime seconds. The static CanInteract and CanBack flags also gate input
 * in the options panel.
 */
using UnityEngine;

public class PartyMenu_CharacterSelect : MonoBehaviour 
{
    private int partyMemberCount;
    private int currentPartyMember;

    private Transform nameText;
    private Transform characterPortrait;
    private Transform friendshipText;
    private Transform healthBar;
    private Transform equipmentText;
    private Transform arrows;

    /// <summary>
    /// Scroll state for long equipment names: step interval in seconds, window width in characters,
    /// and the current window start.
    /// </summary>
    private float scrollTime = 0.5f;
    private float scrollTimer;
    private int maxLength = 11;
    private int scrollIndex;
    private string equipmentName;

    /// <summary>
    /// Shared input gates, set to true in Awake and read by both this panel and the options panel.
    /// </summary>
    public static bool CanInteract;
    public static bool CanBack;
    public static bool canOverridePause;

    private void Awake()
    {
        arrows = transform.GetChild(0);
        nameText = transform.GetChild(1);
        characterPortrait = transform.GetChild(2);
        characterPortrait.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        friendshipText = transform.GetChild(3);
        healthBar = transform.GetChild(4);
        equipmentText = transform.GetChild(5);
        CanInteract = true;
        CanBack = true;
        // Hides the parent menu as soon as this child wakes, so the party menu starts closed.
        transform.parent.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        partyMemberCount = PartyManager.manager.GetPartyCount();
        currentPartyMember = 0;
        
        Pause();
        
        // The swap arrows are shown only when there is more than one member to swap between.
        if (partyMemberCount > 1)
        {
            arrows.gameObject.SetActive(true);
        }
        else
        {
            arrows.gameObject.SetActive(false);
        }
        UpdateCharacterMenu();
    }

    public void Pause()
    {
        PauseController_2D.DisableGameEvents();
        PauseController_2D.paused = true;
    }

    public static void UnPause()
    {
        PauseController_2D.EnableGameEvents();
        PauseController_2D.paused = false;
    }

    private void Update()
    {
        if(!CanInteract)
        {
            return;
        }

        if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SwapCharacterLeft();
        }
        else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            SwapCharacterRight();
        }

        if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E))
        {
            OpenCharacterOptions();
        }

        if(Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (!CanBack)
            {
                return;
            }

            Player2_5D.player.UnfreezePlayer();
            PartyMenuSoundManager.manager.PlayBackSound();
            transform.parent.gameObject.SetActive(false);
            PauseController_2D.EnableGameEvents();
            PauseController_2D.paused = false;
        }
        
        // Only names longer than the window need scrolling. Shorter names stay as
        // UpdateCharacterMenu set them.
        if(equipmentName.Length > maxLength)
            UpdateEquipmentScroll();
    }

    public void SetCharacter(int characterID)
    {
        currentPartyMember = characterID;
        UpdateCharacterMenu();
    }

    private void OpenCharacterOptions()
    {
        PartyMenuSoundManager.manager.PlayConfirmSound();
        transform.parent.GetChild(1).gameObject.SetActive(true);
        transform.parent.GetChild(1).gameObject.GetComponent<PartyMenu_CharacterOptions>().SetCharacter(currentPartyMember);
        gameObject.SetActive(false);
    }

    private void UpdateEquipmentScroll()
    {
        scrollTimer -= Time.deltaTime;
        if(scrollTimer <= 0)
        {
            scrollTimer = scrollTime;
            // Advances one character until the window reaches the end of the name, then wraps to
            // the start. Trace for a 14-character name with width 11: the start index goes 1, 2,
            // 3, and then 3 + 11 >= 14 resets it to 0. Substring therefore never reads past the
            // end of the name.
            if(scrollIndex + maxLength >= equipmentName.Length)
            {
                scrollIndex = 0;
            }
            else
            {
                scrollIndex++;
            }

            equipmentText.GetComponent<TextMesh>().text = equipmentName.Substring(scrollIndex, maxLength);
        }
    }

    /// <summary>
    /// Wraps from the last member to the first. Trace with 3 members: 0 → 1 → 2 → 0.
    /// </summary>
    private void SwapCharacterRight()
    {
        if (partyMemberCount <= 1)
        {
            return;
        }
        if (currentPartyMember == partyMemberCount-1)
        {
            currentPartyMember = 0;
        }
        else
        {
            currentPartyMember++;
        }

        arrows.GetChild(0).GetComponent<Animator>().SetTrigger("move");
        PartyMenuSoundManager.manager.PlayMoveSound();
        UpdateCharacterMenu();
    }

    /// <summary>
    /// Wraps from the first member to the last. Trace with 3 members: 0 → 2 → 1 → 0.
    /// </summary>
    private void SwapCharacterLeft()
    {
        if (partyMemberCount <= 1)
        {
            return;
        }
        if (currentPartyMember == 0)
        {
            currentPartyMember = partyMemberCount - 1;
        }
        else
        {
            currentPartyMember--;
        }
        arrows.GetChild(1).GetComponent<Animator>().SetTrigger("move");
        PartyMenuSoundManager.manager.PlayMoveSound();
        UpdateCharacterMenu();
    }

    private void UpdateCharacterMenu()
    {
        // Restarts the scroll, so a newly shown equipment name begins at its first character after
        // a full interval.
        scrollTimer = scrollTime;
        scrollIndex = 0;

        if (PartyManager.manager.transform.GetChild(currentPartyMember).gameObject.name.ToLower().Equals("friendo"))
        {
            nameText.GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Name");
        }
        else
        {
            nameText.GetComponent<TextMesh>().text = PartyManager.manager.transform.GetChild(currentPartyMember).GetComponent<PartyMember>().gameObject.name;
        }

        characterPortrait.GetComponent<CharacterSpriteInterpolater>().Setup();
        characterPortrait.GetComponent<SpriteRenderer>().sprite = PartyManager.manager.transform.GetChild(currentPartyMember).GetComponent<PartyMember>().GetPortrait();
        // The portrait's interpolation value is current health over max health. Trace: 30 of 60
        // gives 0.5.
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1.0f);
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().SetInterpolation((float)PartyManager.manager.transform.GetChild(currentPartyMember).GetComponent<PartyMember>().GetCurrentHealth() / (float)PartyManager.manager.transform.GetChild(currentPartyMember).GetComponent<PartyMember>().GetMaxHealth());
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();

        PartyMember currentMember = PartyManager.manager.transform.GetChild(currentPartyMember).GetComponent<PartyMember>();

        // The FP label shows current health.
        friendshipText.GetComponent<TextMesh>().text = currentMember.GetCurrentHealth().ToString() + " FP";
        UpdateHealthBar(currentMember);

        EquipmentManager.EquipmentList currentEquip = PartyManager.manager.transform.GetChild(currentPartyMember).GetComponent<PartyMember>().GetCurrentEquipment();
        equipmentName = EquipmentManager.GetEquipmentName(currentEquip).ToUpper();
        // Long names start out truncated to the first maxLength characters, and Update scrolls
        // them from there.
        if(equipmentName.Length > maxLength)
        {
            equipmentText.GetComponent<TextMesh>().text = equipmentName.Substring(0, maxLength);
        }
        else
        {
            equipmentText.GetComponent<TextMesh>().text = equipmentName;
        }
    }

    private Color healthyColor;
    private Color badColor;
    /// <summary>
    /// Child 1 of the health bar is a shield overlay, shown only while the member has the
    /// Emotional_Barrier modifier and scaled by shield over max health. Child 0 is the fill, scaled
    /// by current over max health and tinted from grey toward the favourite colour by the same
    /// ratio. Trace: 45 of 60 gives a scale of 0.75, 75% of the way to the favourite colour.
    /// </summary>
    private void UpdateHealthBar(PartyMember selectedMember)
    {
        if (selectedMember.HasModifier(Modifier.MODIFIER.Emotional_Barrier))
        {
            MonoBehaviour.print("HAS MOD");
            Transform barShield = healthBar.transform.GetChild(1);
            barShield.gameObject.SetActive(true);
            float shieldPercentage = ((float)selectedMember.GetShield() / (float)selectedMember.GetMaxHealth());
            barShield.transform.localScale = new Vector3(shieldPercentage, 1, 1);
        }
        else
        {
            healthBar.transform.GetChild(1).gameObject.SetActive(false);
        }
        healthyColor = EnvironmentSpriteFactory.GetFavoriteColor();
        badColor = Color.gray;

        float percentage = ((float)selectedMember.GetCurrentHealth() / (float)selectedMember.GetMaxHealth());
        healthBar.transform.GetChild(0).localScale = new Vector3(percentage, 1, 1);
        healthBar.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(badColor, healthyColor, (float)selectedMember.GetCurrentHealth() / (float)selectedMember.GetMaxHealth());
    }
}
