/*
 * Shows one party member's name, portrait, FP figures, health and shield bars and move list, and
 * lets the player browse the moves. SetCharacter pulls all of this from the member object under
 * PartyManager's transform, and arrow input moves a wrapping cursor that refreshes the move
 * description. Submenus are opened by disabling only this component, so the panel stays visible
 * but stops reading input. When a submenu re-enables it, OnEnable resets the cursor and redraws
 * the portrait. Escape or Tab goes back to the character options at the parent's child 1.
 */
using UnityEngine;

public class PartyMenu_ViewStats : MonoBehaviour
{
    private Transform characterNameText;
    private Transform characterPortrait;

    private Transform maxFPText;
    private Transform currentFPText;

    private Transform healthBar;

    private Transform moves;

    private Color selected;
    private Color normal;

    private int characterID;
    private int currentSelection;

    private Transform moveDescriptionText;
    private Transform cooldownText;

    private string basicDescription;
    private string specialDescription;

    private Color healthyColor;
    private Color badColor;

    private void Awake()
    {
        characterNameText = transform.GetChild(0);
        characterPortrait = transform.GetChild(1);
        characterPortrait.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        maxFPText = transform.GetChild(2).GetChild(0);
        currentFPText = transform.GetChild(2).GetChild(1);

        healthBar = transform.GetChild(2).GetChild(2);

        moves = transform.GetChild(3);

        moveDescriptionText = transform.GetChild(4).GetChild(1);
        cooldownText = transform.GetChild(4).GetChild(2);

        normal = Color.white;
        selected = new Color(0.0745f, 0.0745f, 0.0745f);

        // OnEnable and SetCharacter use this component without null checks, so it is added when
        // the portrait lacks one.
        if (characterPortrait.GetComponent<CharacterSpriteInterpolater>() == null)
        {
            characterPortrait.gameObject.AddComponent<CharacterSpriteInterpolater>();
        }

        //Prolly not the Right Way to do this, but space the character name text 
        characterNameText.GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;
        // With a left anchor, the name's left edge sits at x = -1.5 in local space, so longer
        // names grow to the right.
        characterNameText.transform.localPosition = new Vector3(-1.5f, characterNameText.transform.localPosition.y, characterNameText.transform.localPosition.z);
    }

    /// <summary>
    /// Runs on every re-enable from a submenu as well as on activation. It resets the cursor to
    /// entry 0 and redraws the portrait for characterID using the current/max health ratio, e.g. 30
    /// of 40 health gives 0.75.
    /// </summary>
    private void OnEnable()
    {
        if (currentSelection != 0)
        {
            DeHighlight(currentSelection);
        }
        currentSelection = 0;
        Highlight(currentSelection);

        //Update Sprite
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().Setup();
        characterPortrait.GetComponent<SpriteRenderer>().sprite = PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetPortrait();
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1.0f);
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(((float)PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetCurrentHealth() / (float)PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetMaxHealth()));
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
    }

    /// <summary>
    /// Input is read only while this component is enabled, so an open submenu takes over the keys.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab))
        {
            PartyMenuSoundManager.manager.PlayBackSound();
            OpenCharacterOptions();
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            MoveUp();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
        {
            MoveDown();
        }
    }

    private void UpdateMoveDescription()
    {
        // Same split as the move-description panel: entry 0 shows the basic move with cooldown 0,
        // and other entries show the special move with the saved "<id>_cooldown" value, created as
        // 0 if missing.
        if (currentSelection == 0)
        {
            moveDescriptionText.GetComponent<TextMesh>().text = FixedLines(basicDescription);
            cooldownText.GetChild(0).GetComponent<TextMesh>().text = "COOLDOWN:" + "0";
        }
        else
        {
            moveDescriptionText.GetComponent<TextMesh>().text = FixedLines(specialDescription);
            if (!ZPlayerPrefs.HasKey(characterID.ToString() + "_cooldown"))
            {
                ZPlayerPrefs.SetInt(characterID.ToString() + "_cooldown", 0);
            }
            print("Cooldown is " + ZPlayerPrefs.GetInt(characterID.ToString() + "_cooldown").ToString());
            cooldownText.GetChild(0).GetComponent<TextMesh>().text = "COOLDOWN:" + ZPlayerPrefs.GetInt(characterID.ToString() + "_cooldown").ToString();
        }
    }

    /// <summary>
    /// Wraps on whitespace at maxLine characters, with lineLength including each word's trailing
    /// space. Words "AAAAAAAAAA BBBBBBBBBB CC" give 11 then 22, and CC would make 24, so CC starts
    /// line two. The result keeps a trailing space after every word.
    /// </summary>
    private string FixedLines(string text, int maxLine = 23)
    {
        string[] words = text.Split();
        string formattedText = string.Empty;
        int lineLength = 0;

        foreach (string word in words)
        {
            lineLength += word.Length;

            if (lineLength >= maxLine)
            {
                formattedText += "\n";
                lineLength = word.Length;
            }

            formattedText += word;
            formattedText += " ";
            lineLength += 1;
        }

        return formattedText;
    }

    /// <summary>
    /// Entry 0 opens the moves panel and entry 1 opens the modifier panel; the confirm sound plays
    /// for either.
    /// </summary>
    private void Select()
    {
        if (currentSelection == 0)
        {
            //Open Moves Menu
            OpenMovesMenu();
        }
        if (currentSelection == 1)
        {
            //Open Status Menu
            OpenStatusMenu();
        }

        PartyMenuSoundManager.manager.PlayConfirmSound();
    }

    private void MoveDown()
    {
        DeHighlight(currentSelection);

        // Wraps past either end of the move list, and each step redraws the description for the
        // new entry.
        if (currentSelection >= moves.childCount - 1)
        {
            currentSelection = 0;
        }
        else
        {
            currentSelection++;
        }

        Highlight(currentSelection);

        PartyMenuSoundManager.manager.PlayMoveSound();

        UpdateMoveDescription();
    }

    private void MoveUp()
    {
        DeHighlight(currentSelection);

        if (currentSelection <= 0)
        {
            currentSelection = moves.childCount - 1;
        }
        else
        {
            currentSelection--;
        }

        Highlight(currentSelection);

        PartyMenuSoundManager.manager.PlayMoveSound();

        UpdateMoveDescription();
    }

    /// <summary>
    /// Unlike DeHighlight, this also moves the cursor, so outside callers can set which entry is
    /// current.
    /// </summary>
    public void Highlight(int index)
    {
        currentSelection = index;
        moves.GetChild(index).GetComponent<TextMesh>().color = selected;
        moves.GetChild(index).GetChild(0).gameObject.SetActive(true);
    }

    public void DeHighlight(int index)
    {
        moves.GetChild(index).GetComponent<TextMesh>().color = normal;
        moves.GetChild(index).GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Member 0 shows the saved player name instead of its object name, with the title on a second
    /// line. The method then fills stats and bars, the move names (highlight width = name length ×
    /// 3.25, e.g. 5 letters gives 16.25) and the descriptions. Finally it redraws the portrait with
    /// the same steps as OnEnable.
    /// </summary>
    public void SetCharacter(int id)
    {
        characterID = id;

        string name = PartyManager.manager.transform.GetChild(characterID).name.ToUpper();
        string titleName = PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetTitleName();
        if (characterID == 0)
        {
            characterNameText.GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Name") + "\n" + titleName;
        }
        else
        {
            characterNameText.GetComponent<TextMesh>().text = name + "\n" + titleName;
        }
        characterPortrait.GetComponent<SpriteRenderer>().sprite = PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetPortrait();

        //Set Stats
        UpdateStats(PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>());

        characterID = id;

        string name2 = PartyManager.manager.transform.GetChild(characterID).name;

        //Set Basic Move name
        moves.GetChild(0).GetComponent<TextMesh>().text = (MoveDescriptionManager.GetBasicMoveName(name2.ToLower())).ToUpper();
        Vector3 scale = moves.GetChild(0).GetChild(0).transform.localScale;
        scale.x = moves.GetChild(0).GetComponent<TextMesh>().text.Length * 3.25f;
        moves.GetChild(0).GetChild(0).transform.localScale = scale;

        //Set Special Move name
        moves.GetChild(1).GetComponent<TextMesh>().text = (MoveDescriptionManager.GetSpecialMoveName(name2.ToLower())).ToUpper();
        Vector3 scale2 = moves.GetChild(1).GetChild(0).transform.localScale;
        scale2.x = moves.GetChild(1).GetComponent<TextMesh>().text.Length * 3.25f;
        moves.GetChild(1).GetChild(0).transform.localScale = scale2;

        basicDescription = MoveDescriptionManager.GetBasicMoveDescription(name2.ToLower());
        specialDescription = MoveDescriptionManager.GetSpecialMoveDescription(name2.ToLower());

        UpdateMoveDescription();

        //Update Sprite
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().Setup();
        characterPortrait.GetComponent<SpriteRenderer>().sprite = PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetPortrait();
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1.0f);
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(((float)PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetCurrentHealth() / (float)PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetMaxHealth()));
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
    }

    /// <summary>
    /// Activates the sibling panel before calling SetCharacter so its Awake has run and its child
    /// references exist; the panel's OnEnable also plays the confirm sound. Only this component is
    /// disabled, so the stats stay visible behind it.
    /// </summary>
    private void OpenMovesMenu()
    {
        //Open Description Menu
        transform.parent.GetChild(4).gameObject.SetActive(true);
        transform.parent.GetChild(4).GetComponent<PartyMenu_MoveDescription>().SetCharacter(characterID);
        //Deactivate this Menu
        DeHighlight(currentSelection);
        enabled = false;
    }

    /// <summary>
    /// Same hand-off as OpenMovesMenu, to the modifier panel at the parent's child 5.
    /// </summary>
    private void OpenStatusMenu()
    {
        //Open Description Menu
        transform.parent.GetChild(5).gameObject.SetActive(true);
        transform.parent.GetChild(5).GetComponent<PartyMenu_ModifierDescription>().SetCharacter(characterID);
        //Deactivate this Menu
        DeHighlight(currentSelection);
        enabled = false;
    }

    /// <summary>
    /// After passing the character, it clears entry 0 and highlights entry 1 of the options menu
    /// before this panel hides itself.
    /// </summary>
    private void OpenCharacterOptions()
    {
        //Open Character Options Menu
        transform.parent.GetChild(1).gameObject.SetActive(true);
        transform.parent.GetChild(1).gameObject.GetComponent<PartyMenu_CharacterOptions>().SetCharacter(characterID);
        transform.parent.GetChild(1).gameObject.GetComponent<PartyMenu_CharacterOptions>().DeHighlight(0);
        transform.parent.GetChild(1).gameObject.GetComponent<PartyMenu_CharacterOptions>().Highlight(1);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// FP here is the member's health: the max and current values go into the text, then the bars
    /// and portrait follow.
    /// </summary>
    private void UpdateStats(PartyMember selectedMember)
    {
        maxFPText.GetComponent<TextMesh>().text = "MAX FP: " + selectedMember.GetMaxHealth();
        currentFPText.GetComponent<TextMesh>().text = "CUR FP: " + selectedMember.GetCurrentHealth();

        UpdateHealthBar(selectedMember);
    }

    private void UpdateHealthBar(PartyMember selectedMember)
    {
        healthyColor = EnvironmentSpriteFactory.GetFavoriteColor();
        badColor = Color.gray;

        // The shield bar (child 1) shows only with the Emotional_Barrier modifier and is scaled by
        // shield over max health, so shield 5 with max 20 gives 0.25.
        if (selectedMember.HasModifier(Modifier.MODIFIER.Emotional_Barrier))
        {
            Transform shieldBar = healthBar.transform.GetChild(1);
            shieldBar.gameObject.SetActive(true);
            float shieldBarScale = ((float)(selectedMember.GetShield()) / (float)selectedMember.GetMaxHealth());
            shieldBar.transform.localScale = new Vector3(shieldBarScale, 1.0f, 1.0f);
        }
        else
        {
            healthBar.transform.GetChild(1).gameObject.SetActive(false);
        }

        // The health bar (child 0) scales and tints by current/max health: at 15 of 20 it is 0.75
        // wide and 75% of the way from gray to the favourite colour.
        float healthBarScale = ((float)(selectedMember.GetCurrentHealth()) / (float)selectedMember.GetMaxHealth());
        healthBar.transform.GetChild(0).localScale = new Vector3(healthBarScale, 1.0f, 1.0f);

        healthBar.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(badColor, healthyColor, (float)selectedMember.GetCurrentHealth() / (float)selectedMember.GetMaxHealth());

        // The portrait is driven by the same ratio, starting from 1.0.
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1.0f);
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().SetInterpolation((float)selectedMember.GetCurrentHealth() / (float)selectedMember.GetMaxHealth());
        characterPortrait.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
    }
}
