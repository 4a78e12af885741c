/*
 * Runs the per-character options submenu of the party menu, which sits between the character
 * select panel and the equipment, stats, talk and compliment actions. The select panel enables
 * this object, which runs OnEnable and reorders the compliment entry for the current compliment
 * count, and then calls SetCharacter. SetCharacter chooses one of two option lists and highlights
 * its first entry. Update turns keys into cursor moves or a Select, gated by static flags on
 * PartyMenu_CharacterSelect. Select acts on the lower-cased label text, and most of its actions
 * hand control to a sibling panel under the same parent, found by child index.
 */
using UnityEngine;

public class PartyMenu_CharacterOptions : MonoBehaviour 
{
    private Transform nameTag;
    private Transform arrow;
    /// <summary>
    /// Two alternative option lists, and `options` points at whichever one SetCharacter made
    /// active, so Highlight, DeHighlight and Select index into it.
    /// </summary>
    private Transform normalOptions;
    private Transform friendoOptions;
    private Transform options;
    private Color normal;
    /// <summary>
    /// Label colours: `normal` is white and `selected` is a dark grey set in Awake.
    /// </summary>
    private Color selected;

    /// <summary>
    /// Index into `options` of the highlighted entry, reset to 0 by SetCharacter.
    /// </summary>
    private int currentSelection;
    /// <summary>
    /// Party member index, meaning a child index under PartyManager.manager, that is passed on to
    /// whichever panel opens next.
    /// </summary>
    private int characterID;

    private void Awake()
    {
        nameTag = transform.GetChild(0).GetChild(0);
        arrow = transform.GetChild(1);
        normalOptions = transform.GetChild(2);
        friendoOptions = transform.GetChild(3);
        normal = Color.white;
        selected = new Color(0.0745f, 0.0745f, 0.0745f);
    }

    private void OnEnable()
    {
        // With compliments available, the compliment entry is restored if it was hidden, and its
        // label gets the count. With none, the entry is hidden and moved to the end. Trace for the
        // friendo list [A, B, Compliment, Back] with no compliments: Compliment is hidden, Back is
        // shown and Compliment is made last, giving [A, B, Back, Compliment]. When compliments
        // return, child 2 reads "back", so Back moves down, Compliment is shown and Back is made
        // last again.
        if(PartyManager.manager.GetComplimentCount() > 0)
        {
            if(friendoOptions.GetChild(2).GetComponent<TextMesh>().text.ToLower().Contains("back"))
            {
                friendoOptions.GetChild(2).transform.localPosition = new Vector3(-0.018f, -0.9f, 0.085f);
                friendoOptions.GetChild(3).gameObject.SetActive(true);
                friendoOptions.GetChild(2).SetAsLastSibling();
            }

            if (normalOptions.GetChild(3).GetComponent<TextMesh>().text.ToLower().Contains("back"))
            {
                normalOptions.GetChild(3).transform.localPosition = new Vector3(-0.018f, -1.25f, 0.085f);
                normalOptions.GetChild(4).gameObject.SetActive(true);
                normalOptions.GetChild(3).SetAsLastSibling();
            }

            // Rewrites every label containing "compliment", for example to
            // "GIVE\nCOMPLIMENT\n[3]". The new text still contains "compliment", so the check
            // keeps matching each time the menu opens.
            foreach (Transform child in friendoOptions)
            {
                if(child.GetComponent<TextMesh>().text.ToLower().Contains("compliment"))
                {
                    child.GetComponent<TextMesh>().text = "GIVE\nCOMPLIMENT\n[" + PartyManager.manager.GetComplimentCount().ToString() + "]";
                }
            }
            foreach (Transform child in normalOptions)
            {
                if (child.GetComponent<TextMesh>().text.ToLower().Contains("compliment"))
                {
                    child.GetComponent<TextMesh>().text = "GIVE\nCOMPLIMENT\n[" + PartyManager.manager.GetComplimentCount().ToString() + "]";
                }
            }
        }
        else //disable compliment option so can't be chosen
        {
            if (friendoOptions.GetChild(2).GetComponent<TextMesh>().text.ToLower().Contains("compliment"))
            {
                friendoOptions.GetChild(2).gameObject.SetActive(false);
                friendoOptions.GetChild(3).gameObject.SetActive(true);
                friendoOptions.GetChild(2).SetAsLastSibling();
                // This GetChild(2) is now the Back entry, because the SetAsLastSibling call above
                // moved the compliment entry to the end. Back takes the freed slot higher up.
                friendoOptions.GetChild(2).transform.localPosition = new Vector3(-0.018f, 0.21f, 0.085f);
            }
            if (normalOptions.GetChild(3).GetComponent<TextMesh>().text.ToLower().Contains("compliment"))
            {
                normalOptions.GetChild(3).gameObject.SetActive(false);
                normalOptions.GetChild(4).gameObject.SetActive(true);
                normalOptions.GetChild(3).SetAsLastSibling();
                normalOptions.GetChild(3).transform.localPosition = new Vector3(-0.018f, -0.28f, 0.085f);
            }
        }
    }

    private void Update()
    {
        // Selecting needs only CanInteract. Moving the cursor and backing out also need CanBack.
        if (!PartyMenu_CharacterSelect.CanInteract)
        {
            return;
        }

        if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E))
        {
            Select();
        }
        if (!PartyMenu_CharacterSelect.CanBack)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            MoveUp();
        }
        else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            MoveDown();
        }
        
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab))
        {
            if (!PartyMenu_CharacterSelect.CanBack)
            {
                return;
            }
            PartyMenuSoundManager.manager.PlayBackSound();
            OpenCharacterSelection();
        }
    }

    public void SetCharacter(int characterID)
    {
        this.characterID = characterID;
        // The party member named "friendo" gets the friendo option list and shows the stored
        // player name. Every other member gets the normal list and shows its own object name
        // upper-cased, except "dejo bravisa", which gets a fixed label.
        if (PartyManager.manager.transform.GetChild(characterID).gameObject.name.ToLower().Equals("friendo"))
        {
            nameTag.gameObject.GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Name").ToUpper();
            friendoOptions.gameObject.SetActive(true);
            normalOptions.gameObject.SetActive(false);
            options = friendoOptions;
        }
        else
        {
            if (PartyManager.manager.transform.GetChild(characterID).gameObject.name.ToLower() == "dejo bravisa")
            {
                nameTag.gameObject.GetComponent<TextMesh>().text = "DEJO BRAV-";
            }
            else
            {
                nameTag.gameObject.GetComponent<TextMesh>().text = PartyManager.manager.transform.GetChild(characterID).gameObject.name.ToUpper();
            }
            friendoOptions.gameObject.SetActive(false);
            normalOptions.gameObject.SetActive(true);
            options = normalOptions;
        }
        // The selection always restarts at the first entry when the character changes.
        currentSelection = 0;
        Highlight(currentSelection);
    }

    private void MoveDown()
    {
        // Steps down one entry. If that entry is inactive, for example the hidden compliment entry
        // moved to the end, the step is undone with no move sound, so the cursor stops on the last
        // visible entry.
        if(currentSelection < options.childCount - 1)
        {
            DeHighlight(currentSelection);
            ++currentSelection;
            if(friendoOptions.gameObject.activeInHierarchy)
            {
                if(!friendoOptions.transform.GetChild(currentSelection).gameObject.activeInHierarchy)
                {
                    currentSelection--;
                    Highlight(currentSelection);
                    return;
                }
            }
            else if(normalOptions.gameObject.activeInHierarchy)
            {
                if (!normalOptions.transform.GetChild(currentSelection).gameObject.activeInHierarchy)
                {
                    currentSelection--;
                    Highlight(currentSelection);
                    return;
                }
            }

            PartyMenuSoundManager.manager.PlayMoveSound();
            Highlight(currentSelection);
        }
    }
    private void MoveUp()
    {
        // Mirrors MoveDown: steps up one entry, and undoes the step if the entry reached is
        // inactive.
        if (currentSelection > 0)
        {
            DeHighlight(currentSelection);
            --currentSelection;
            if (friendoOptions.gameObject.activeInHierarchy)
            {
                if (!friendoOptions.transform.GetChild(currentSelection).gameObject.activeInHierarchy)
                {
                    currentSelection++;
                    Highlight(currentSelection);
                    return;
                }
            }
            else if (normalOptions.gameObject.activeInHierarchy)
            {
                if (!normalOptions.transform.GetChild(currentSelection).gameObject.activeInHierarchy)
                {
                    currentSelection++;
                    Highlight(currentSelection);
                    return;
                }
            }
            PartyMenuSoundManager.manager.PlayMoveSound();
            Highlight(currentSelection);
        }
    }
    /// <summary>
    /// Besides colouring the label, this turns on the entry's first child and moves the arrow only
    /// vertically, to the entry's world y. It also stores the index as currentSelection.
    /// </summary>
    public void Highlight(int index)
    {
        currentSelection = index;
        options.transform.GetChild(index).GetComponent<TextMesh>().color = selected;
        options.transform.GetChild(index).GetChild(0).gameObject.SetActive(true);

        Vector3 newPosition = arrow.transform.position;
        newPosition.y = options.transform.GetChild(index).transform.position.y;
        arrow.transform.position = newPosition;
    }

    public void DeHighlight(int index)
    {
        // Reverses Highlight's colour and first-child marker. The arrow is left where it is.
        options.transform.GetChild(index).GetComponent<TextMesh>().color = normal;
        options.transform.GetChild(index).GetChild(0).gameObject.SetActive(false);
    }

    private void Select()
    {
        // Actions are matched by keyword in the lower-cased label, and the first keyword that
        // matches wins. Every choice except "back" plays the confirm sound.
        string selected = options.GetChild(currentSelection).GetComponent<TextMesh>().text.ToLower();
        DeHighlight(currentSelection);

        if(!selected.Contains("back"))
            PartyMenuSoundManager.manager.PlayConfirmSound();

        if (selected.Contains("change"))
        {
            OpenEquipmentMenu();
        }
        else if (selected.Contains("stats"))
        {
            OpenStatsMenu();
        }
        else if (selected.Contains("talk"))
        {
            PromptTalk();
        }
        else if (selected.Contains("compliment"))
        {
            GiveCompliment();
        }
        else if (selected.Contains("back"))
        {
            PartyMenuSoundManager.manager.PlayBackSound();
            OpenCharacterSelection();
        }
    }

    private void OpenEquipmentMenu()
    {
        // Parent child 2 holds the equipment editor. It is enabled before SetCharacter is called
        // on it, and this panel is hidden last.
        transform.parent.GetChild(2).gameObject.SetActive(true);
        transform.parent.GetChild(2).GetComponent<PartyMenu_EquipmentEdit>().SetCharacter(characterID);
        gameObject.SetActive(false);
    }

    private void OpenStatsMenu()
    {
        // Parent child 3 holds the stats viewer, opened in the same order as the equipment editor.
        transform.parent.GetChild(3).gameObject.SetActive(true);
        transform.parent.GetChild(3).GetComponent<PartyMenu_ViewStats>().SetCharacter(characterID);
        gameObject.SetActive(false);
    }

    private void GiveCompliment()
    {
        // The select panel is re-enabled before the whole menu is hidden, so it is the panel shown
        // the next time the menu opens. The compliment attempt runs only after the menu is closed.
        transform.parent.GetChild(0).gameObject.SetActive(true);
        transform.gameObject.SetActive(false);
        transform.parent.gameObject.SetActive(false);
        ComplimentController.complimentController.TryCompliment(PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>());
    }

    private void PromptTalk()
    {
        transform.parent.GetChild(0).gameObject.SetActive(true);
        transform.gameObject.SetActive(false);
        transform.parent.gameObject.SetActive(false);
        // The pause flag is cleared only after the select panel has been re-enabled, because that
        // panel's OnEnable calls Pause. The conversation starts only after unpausing.
        PauseController_2D.paused = false;
        PauseController_2D.UnlockPause();
        PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().Talk();
    }

    private void OpenCharacterSelection()
    {
        DeHighlight(currentSelection);
        // Enabling the select panel runs its OnEnable, which resets it to member 0. SetCharacter
        // then puts it back on the member that was being viewed.
        transform.parent.GetChild(0).gameObject.SetActive(true);
        transform.parent.GetChild(0).gameObject.GetComponent<PartyMenu_CharacterSelect>().SetCharacter(characterID);
        gameObject.SetActive(false);
    }
}
