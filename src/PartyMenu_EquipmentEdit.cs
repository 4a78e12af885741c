/*
 * Runs the party menu's equipment screen for one character: it shows what the character has
 * equipped, lists the party's equipment as selectable tags, and equips the chosen one.
 * SetCharacter or OnEnable rebuilds both panels through UpdateEquipped and UpdateEquipmentList.
 * Update then reads keys, moves the cursor with MoveUp and MoveDown, and calls EquipSelected.
 * Highlight and DeHighlight share currentSelection, highlightedIndex and the name scroll state
 * with the per-frame marquee methods, which scroll names too long for their text fields. The list
 * shows eight tags at a time; it scrolls by shifting the list transform and swapping which tags
 * are active.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyMenu_EquipmentEdit : MonoBehaviour
{
    /// <summary>
    /// Instantiated once per list entry and once for the EMPTY label; Highlight and DeHighlight
    /// expect it to carry a TextMesh, an EquipmentItem and a first child used as the selection
    /// marker.
    /// </summary>
    [SerializeField] GameObject equipmentTagPrefab;

    Transform nameTag;
    Transform equipmentList;
    Transform currentEquippedText;
    Transform currentEffectText;

    Transform description_FlavorText;
    Transform description_EffectText;

    Transform arrows;

    /// <summary>
    /// Index of the character's child under the PartyManager object; every PartyMember lookup here
    /// goes through it.
    /// </summary>
    int characterID;
    /// <summary>
    /// Index of the cursor within equipmentList's children; the move methods, UpdateDescription and
    /// EquipSelected all read it.
    /// </summary>
    int currentSelection = 0;

    Color normal;
    Color selected;

    /// <summary>
    /// Start of the 9-character window shown in the Equipped panel when the equipped name is longer
    /// than nine characters.
    /// </summary>
    int currentEquipmentSubstringIndex = 0;
    string currentEquipmentName;
    float currentEquipmentScrollTimer = 0;
    /// <summary>
    /// Seconds between each one-character step of both name marquees.
    /// </summary>
    float scrollTime = 0.3f;

    /// <summary>
    /// Start of the 12-character window for the highlighted tag's name.
    /// </summary>
    int highlightedEquipmentSubstringIndex = 0;
    string highlightedEquipmentName;
    float highlightedEquipmentScrollTimer = 0;

    /// <summary>
    /// EMPTY label created when the list has no entries; kept so the next rebuild can destroy it.
    /// </summary>
    GameObject emptyText;

    [SerializeField] float equipmentSpacing = 0.15f;


    /// <summary>
    /// World-space distance per wrapped line of flavor text, used to place the effect text below
    /// it.
    /// </summary>
    [SerializeField] float descriptionLineOffset;

    /// <summary>
    /// Line count of the last string wrapped by FixedLines, read right after the flavor text is
    /// wrapped.
    /// </summary>
    int lineCount = 0;

    /// <summary>
    /// Tag that Update colors every frame; Update clamps it when the list gets shorter.
    /// </summary>
    int highlightedIndex = 0;


    /// <summary>
    /// Caches panel parts by child index, so the children must be ordered: name tag, equipped panel
    /// (name, effect), list, description (flavor, effect), then arrows whose first child marks
    /// hidden tags above and second hidden tags below.
    /// </summary>
    void Awake()
    {
        nameTag = transform.GetChild(0);
        currentEquippedText = transform.GetChild(1).GetChild(0);
        currentEffectText = transform.GetChild(1).GetChild(1);

        equipmentList = transform.GetChild(2);

        description_FlavorText = transform.GetChild(3).GetChild(0);
        description_EffectText = transform.GetChild(3).GetChild(1);

        arrows = transform.GetChild(4);

        normal = Color.white;
        selected = new Color(0.0745f, 0.0745f, 0.0745f, 1);
    }


    void Update()
    {

        // If player can't interact with menu, ignore all input
        if (PartyMenu_CharacterSelect.CanInteract == false)
            return;

        // Return to previous menu
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab))
        {
            // Checked only after the key press, so another menu can block leaving this one while
            // input stays enabled.
            if (PartyMenu_CharacterSelect.CanBack == false)
                return;

            PartyMenuSoundManager.manager.PlayBackSound();
            OpenCharacterOptions();
        }


        // At least one tag exists in exactly these cases: spare party equipment, or an equipped
        // item that adds the None tag. Without a tag, the GetChild calls below would have no child
        // to return.
        if (PartyManager.GetPartyEquipment(false).Count > 0 ||
            PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetCurrentEquipment() != EquipmentManager.EquipmentList.None)
        {
            // Clamp selection in list range
            if (highlightedIndex >= equipmentList.childCount)
            {
                // Clamps after a rebuild shrinks the list; for example, highlightedIndex 5 with
                // four tags becomes 3.
                highlightedIndex = equipmentList.childCount - 1;
            }

            // Keep text selected
            equipmentList.transform.GetChild(highlightedIndex).GetComponent<TextMesh>().color = selected;
            // Re-applied each frame, which also marks tag 0 after EquipSelected rebuilds the list
            // without calling Highlight when the cursor was at the top.
            equipmentList.transform.GetChild(highlightedIndex).GetChild(0).gameObject.SetActive(true);

            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                MoveUp();

            }
            else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {

                MoveDown();

            }


            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)
                || Input.GetKeyDown(KeyCode.E))
            {
                EquipSelected();
            }


            // Both marquees advance every frame while the list is active; each returns at once
            // when its name fits.
            UpdateCurrentEquipmentSubstring();
            UpdateHighlightedEquipmentSubstring();
        }
    }

    void UpdateCurrentEquipmentSubstring()
    {
        // Names of nine characters or fewer fit the Equipped field and never scroll.
        if (currentEquipmentName.Length <= 9) return;

        currentEquipmentScrollTimer -= Time.deltaTime;

        if (currentEquipmentScrollTimer <= 0)
        {
            // The window wraps once it shows the last nine characters: a 12-character name shows
            // starts 0, 1, 2, 3, then returns to 0, one step every scrollTime.
            if (currentEquipmentSubstringIndex + 9 >= currentEquipmentName.Length)
                currentEquipmentSubstringIndex = 0;
            else
                currentEquipmentSubstringIndex++;

            // The text is rebuilt from the prefix at each step because the field holds the label
            // and the window together.
            currentEquippedText.GetComponent<TextMesh>().text = "Equipped:\n";
            currentEquippedText.GetComponent<TextMesh>().text += currentEquipmentName.Substring(currentEquipmentSubstringIndex, 9).ToUpper();

            currentEquipmentScrollTimer = scrollTime;
        }
    }

    void UpdateHighlightedEquipmentSubstring()
    {
        // Null until Highlight first runs; names of up to 12 characters fit a tag and are left
        // alone.
        if (highlightedEquipmentName == null || highlightedEquipmentName.Length <= 12) return;

        highlightedEquipmentScrollTimer -= Time.deltaTime;

        if (highlightedEquipmentScrollTimer <= 0)
        {
            if (highlightedEquipmentSubstringIndex + 12 >= highlightedEquipmentName.Length)
                highlightedEquipmentSubstringIndex = 0;
            else
                highlightedEquipmentSubstringIndex++;

            // Writes into the tag at currentSelection, replacing its text with the current
            // 12-character window.
            equipmentList.transform.GetChild(currentSelection).GetComponent<TextMesh>().text = highlightedEquipmentName.Substring(highlightedEquipmentSubstringIndex, 12);

            highlightedEquipmentScrollTimer = scrollTime;
        }
    }


    /// <summary>
    /// Each time the menu opens, the cursor and both marquees start over before the panels are
    /// rebuilt for characterID.
    /// </summary>
    void OnEnable()
    {
        highlightedIndex = 0;
        currentSelection = 0;

        currentEquipmentSubstringIndex = 0;
        currentEquipmentScrollTimer = scrollTime;

        highlightedEquipmentSubstringIndex = 0;
        highlightedEquipmentScrollTimer = scrollTime;

        UpdateEquipped();
        UpdateEquipmentList();

        // Same guard as in Update: highlight only when at least one tag exists.
        if (PartyManager.GetPartyEquipment(false).Count > 0 ||
            PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetCurrentEquipment() != EquipmentManager.EquipmentList.None)
        {
            Highlight(currentSelection);
        }

    }


    /// <summary>
    /// Fills the Equipped panel from the character's current item and restarts its marquee at the
    /// first nine characters.
    /// </summary>
    void UpdateEquipped()
    {
        EquipmentManager.EquipmentList currentEquipment =
            PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetCurrentEquipment();

        currentEffectText.GetComponent<TextMesh>().text = string.Empty;
        currentEquippedText.GetComponent<TextMesh>().text = "Equipped:\n";

        currentEquipmentSubstringIndex = 0;
        currentEquipmentScrollTimer = scrollTime;

        if (currentEquipment == EquipmentManager.EquipmentList.None)
        {
            currentEquippedText.GetComponent<TextMesh>().text += "NONE";

            // Stored so the marquee has a name; four characters never trigger scrolling.
            currentEquipmentName = "NONE";
        }
        else
        {
            currentEquipmentName = EquipmentManager.GetEquipmentName(currentEquipment).ToUpper();

            // Shows only the first nine characters now; UpdateCurrentEquipmentSubstring scrolls
            // the rest later.
            if (EquipmentManager.GetEquipmentName(currentEquipment).Length > 9)
            {
                currentEquippedText.GetComponent<TextMesh>().text += EquipmentManager.GetEquipmentName(currentEquipment).Substring(0, 9).ToUpper();
            }
            else
            {
                currentEquippedText.GetComponent<TextMesh>().text += EquipmentManager.GetEquipmentName(currentEquipment).ToUpper();
            }

            // Effect text is wrapped at 30 characters; with no item, the field stays empty.
            currentEffectText.GetComponent<TextMesh>().text = FixedLines(EquipmentManager.GetEquipmentEffect(currentEquipment).ToUpper(), 30);
        }
    }


    /// <summary>
    /// Rebuilds the tags from the party's equipment list, then adds a None tag when the character
    /// has something equipped, then the EMPTY label if neither produced a tag.
    /// </summary>
    void UpdateEquipmentList()
    {
        // Get list of equipment
        List<EquipmentManager.EquipmentList> partyEquipment = PartyManager.GetPartyEquipment(false);

        // Resets the list to its start position, undoing the offsets that MoveDown and MoveUp
        // added while scrolling.
        equipmentList.transform.localPosition = new Vector3(-2.574f, 1.04f, 0);


        // Clear list
        while (equipmentList.transform.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so each child is also detached to drop
            // childCount now. Without this, the loop would never end and new tags would follow the
            // old ones in index.
            Destroy(equipmentList.transform.GetChild(0).gameObject);
            equipmentList.transform.GetChild(0).parent = null;
        }
        if (emptyText != null) Destroy(emptyText);


        // Re-add equipment tags
        float heightPos = 0;
        // Counts the tags made; from the ninth on they start hidden so only eight show, e.g. ten
        // items leave tags 8 and 9 inactive.
        int count = 0;
        foreach (EquipmentManager.EquipmentList equipment in partyEquipment)
        {
            GameObject newTag = Instantiate(equipmentTagPrefab, equipmentList.transform);

            newTag.transform.localPosition = new Vector3(0, heightPos, 0);

            newTag.GetComponent<EquipmentItem>().SetEquipment(equipment);

            // Each tag sits equipmentSpacing below the previous one, so tag n is at -n ×
            // equipmentSpacing.
            heightPos -= equipmentSpacing;
            count++;

            if (count > 8)
                newTag.gameObject.SetActive(false);
        }


        // Add None option
        if (PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetCurrentEquipment()
            != EquipmentManager.EquipmentList.None)
        {
            // The None tag lets the character unequip; it follows the same spacing and eight-tag
            // limit.
            GameObject newTag = Instantiate(equipmentTagPrefab, equipmentList.transform);
            newTag.transform.localPosition = new Vector3(0, heightPos, 0);
            newTag.GetComponent<EquipmentItem>().SetEquipment(EquipmentManager.EquipmentList.None);

            heightPos -= equipmentSpacing;
            count++;

            if (count > 8)
                newTag.gameObject.SetActive(false);
        }

        if (count == 0)
        {
            // Made from the tag prefab for its text, with EquipmentItem removed, and moved under
            // the menu root so equipmentList keeps zero children.
            emptyText = Instantiate(equipmentTagPrefab, equipmentList.transform);
            emptyText.transform.localPosition = new Vector3(0, -1.5f, 0);
            Destroy(emptyText.GetComponent<EquipmentItem>());

            emptyText.GetComponent<TextMesh>().text = "EMPTY";
            emptyText.transform.parent = transform;
        }

        // Shows the down arrow when tags below the eighth are hidden.
        if (count > 8)
        {
            arrows.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Public entry point that chooses the character, sets the name tag and rebuilds both panels.
    /// </summary>
    public void SetCharacter(int characterID)
    {
        currentSelection = 0; 
        this.characterID = characterID;

        // One character object name shows the saved player name instead, another gets a fixed
        // shortened label, and all others show their object name in upper case.
        if (PartyManager.manager.transform.GetChild(characterID).gameObject.name.ToLower().Equals("friendo"))
        {
            nameTag.transform.GetChild(0).gameObject.GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Name").ToUpper();
        }
        else if (PartyManager.manager.transform.GetChild(characterID).gameObject.name.ToLower() == "dejo bravisa")
        {
            nameTag.transform.GetChild(0).gameObject.GetComponent<TextMesh>().text = "DEJO BRAV-";
        }
        else
        {
            nameTag.transform.GetChild(0).gameObject.GetComponent<TextMesh>().text = PartyManager.manager.transform.GetChild(characterID).gameObject.name.ToUpper();
        }

        UpdateEquipped();
        UpdateEquipmentList();
        // Hides the up arrow, since the rebuilt list starts scrolled to the top.
        arrows.transform.GetChild(0).gameObject.SetActive(false);
    }


    /// <summary>
    /// Moves the cursor one tag down; ignoreSound lets EquipSelected replay moves silently.
    /// </summary>
    void MoveDown(bool ignoreSound = false)
    {
        // Stops at the last tag.
        if (currentSelection == equipmentList.childCount - 1)
            return;

        DeHighlight(currentSelection);

        currentSelection++;
        // Moving onto a hidden tag scrolls by one step. For example, going from 7 to 8 shows tag
        // 8, hides tag 0 and raises the list by equipmentSpacing, so the eight visible tags stay
        // in the same slots.
        if (currentSelection >= 8 && equipmentList.transform.GetChild(currentSelection).gameObject.activeInHierarchy == false)
        {
            equipmentList.transform.GetChild(currentSelection).gameObject.SetActive(true);
            equipmentList.transform.GetChild(currentSelection - 8).gameObject.SetActive(false);

            equipmentList.transform.localPosition += new Vector3(0, equipmentSpacing, 0);

            // Shows the up arrow, since a tag above is now hidden.
            arrows.transform.GetChild(0).gameObject.SetActive(true);
        }

        if (!ignoreSound) PartyMenuSoundManager.manager.PlayMoveSound();


        Highlight(currentSelection);

        // At the last tag nothing remains below, so the down arrow goes away.
        if (currentSelection == equipmentList.transform.childCount - 1)
        {
            arrows.transform.GetChild(1).gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Mirror of MoveDown for moving the cursor one tag up.
    /// </summary>
    void MoveUp(bool ignoreSound = false)
    {
        if (currentSelection == 0)
            return;

        DeHighlight(currentSelection);

        currentSelection--;
        // A hidden tag above means the window starts below it: show that tag, hide the tag eight
        // further down and lower the list by one step.
        if (equipmentList.transform.GetChild(currentSelection).gameObject.activeInHierarchy == false)
        {
            equipmentList.transform.GetChild(currentSelection).gameObject.SetActive(true);
            equipmentList.transform.GetChild(currentSelection + 8).gameObject.SetActive(false);

            equipmentList.transform.localPosition -= new Vector3(0, equipmentSpacing, 0);

            arrows.transform.GetChild(1).gameObject.SetActive(true);
        }

        if (!ignoreSound) PartyMenuSoundManager.manager.PlayMoveSound();


        Highlight(currentSelection);

        // At the top no tags are hidden above, so the up arrow hides.
        if (currentSelection == 0)
        {
            arrows.transform.GetChild(0).gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Shows the flavor and effect text of the tag at currentSelection, each wrapped at 28
    /// characters.
    /// </summary>
    void UpdateDescription()
    {
        EquipmentManager.EquipmentList equipment = equipmentList.GetChild(currentSelection).GetComponent<EquipmentItem>().GetEquipment();


        description_FlavorText.GetComponent<TextMesh>().text = FixedLines(EquipmentManager.GetEquipmentFlavorText(equipment), 28);

        // Must run between the two FixedLines calls while lineCount still holds the flavor text's
        // line count; for example, 3 lines push the effect text down 3 × descriptionLineOffset.
        description_EffectText.transform.position = description_FlavorText.transform.position - new Vector3(0, lineCount * descriptionLineOffset, 0);

        description_EffectText.GetComponent<TextMesh>().text = FixedLines(EquipmentManager.GetEquipmentEffect(equipment).ToUpper(), 28);
    }

    /// <summary>
    /// Word-wraps text by inserting line breaks and stores the number of lines in lineCount.
    /// </summary>
    string FixedLines(string text, int maxLine = 20)
    {
        // Split with no arguments splits on whitespace, so line breaks already in the text are
        // dropped as separators.
        string[] words = text.Split();


        string newString = string.Empty;

        lineCount = 1;
        // Characters on the current line, with each word counting its trailing space.
        int tempCount = 0;
        foreach (string word in words)
        {
            tempCount += word.Length;
            // A word that would bring the line to maxLine or more starts a new line. For example,
            // maxLine 10 with "ABC DEFG HIJ" yields "ABC DEFG " and then "HIJ " on line two.
            if (tempCount >= maxLine)
            {
                newString += "\n";
                tempCount = word.Length;
                lineCount++;
            }


            // Every word, including the last, is followed by a space.
            newString += word;
            newString += " ";
            tempCount++;
        }

        return newString;

    }

    /// <summary>
    /// Marks tag index as selected, restarts the name marquee for its item and refreshes the
    /// description.
    /// </summary>
    void Highlight(int index)
    {
        highlightedIndex = index;

        highlightedEquipmentName = EquipmentManager.GetEquipmentName(equipmentList.transform.GetChild(index).GetComponent<EquipmentItem>().GetEquipment());

        highlightedEquipmentSubstringIndex = 0;
        highlightedEquipmentScrollTimer = scrollTime;

        // UpdateDescription reads currentSelection rather than index, so every caller sets
        // currentSelection first.
        UpdateDescription();


        equipmentList.transform.GetChild(index).GetComponent<TextMesh>().color = new Color(0.098f, 0.098f, 0.098f);
        equipmentList.transform.GetChild(index).GetChild(0).gameObject.SetActive(true);

    }

    /// <summary>
    /// Restores a tag's normal look and cuts its name back to the first 12 characters, so a
    /// half-scrolled marquee window does not remain.
    /// </summary>
    void DeHighlight(int index)
    {
        // Clamped because the index may point past the end of a list that a rebuild made shorter.
        if (index >= equipmentList.transform.childCount) index = equipmentList.transform.childCount - 1;

        if (EquipmentManager.GetEquipmentName(equipmentList.transform.GetChild(index).GetComponent<EquipmentItem>().GetEquipment()).Length > 12)
        {
            equipmentList.transform.GetChild(index).GetComponent<TextMesh>().text =
                EquipmentManager.GetEquipmentName(equipmentList.transform.GetChild(index).GetComponent<EquipmentItem>().GetEquipment()).Substring(0, 12);
        }

        equipmentList.transform.GetChild(index).GetComponent<TextMesh>().color = normal;
        equipmentList.transform.GetChild(index).GetChild(0).gameObject.SetActive(false);
    }


    /// <summary>
    /// Equips the selected tag's item, rebuilds both panels, restores the cursor, then saves.
    /// </summary>
    void EquipSelected()
    {
        // Read before Equip so its text can be shown afterwards.
        EquipmentManager.EquipmentList prevEquipment =
            PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetCurrentEquipment();

        EquipmentManager.EquipmentList equipment = equipmentList.GetChild(currentSelection).GetComponent<EquipmentItem>().GetEquipment();

        PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().Equip(equipment);

        UpdateEquipped();


        // Store list selection so we can re-add it later
        int listSelection = currentSelection;

        // The rebuild leaves the list at the top with the first eight tags visible, so the cursor
        // is reset to match.
        currentSelection = 0;
        highlightedIndex = 0;

        UpdateEquipmentList();

        // Replaying silent MoveDown calls restores the previous cursor position and scroll state;
        // if the list got shorter, MoveDown stops at the last tag.
        for (int i = 0; i < listSelection; i++)
            MoveDown(true);


        highlightedEquipmentScrollTimer = scrollTime;
        highlightedEquipmentSubstringIndex = 0;
        // The marquee and description now show the previously equipped item rather than the tag
        // under the cursor.
        highlightedEquipmentName = EquipmentManager.GetEquipmentName(prevEquipment);

        description_FlavorText.GetComponent<TextMesh>().text = FixedLines(EquipmentManager.GetEquipmentFlavorText(prevEquipment), 28);

        description_EffectText.transform.position = description_FlavorText.transform.position - new Vector3(0, lineCount * descriptionLineOffset, 0);

        description_EffectText.GetComponent<TextMesh>().text = FixedLines(EquipmentManager.GetEquipmentEffect(prevEquipment).ToUpper(), 28);

        PartyMenuSoundManager.manager.PlayConfirmSound();

        // Runs on every confirm, including selection of the None tag.
        PartyManager.manager.SaveEquipment();
    }

    /// <summary>
    /// Name of the item the current character has equipped, looked up fresh on each call.
    /// </summary>
    public string GetCurrentEquipmentName()
    {
        EquipmentManager.EquipmentList currentEquipment =
            PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetCurrentEquipment();

        return EquipmentManager.GetEquipmentName(currentEquipment);
    }


    /// <summary>
    /// Returns to the character options menu at sibling index 1. It is activated before
    /// SetCharacter so its Awake has run, and this menu then deactivates itself.
    /// </summary>
    void OpenCharacterOptions()
    {
        transform.parent.GetChild(1).gameObject.SetActive(true);
        transform.parent.GetChild(1).gameObject.GetComponent<PartyMenu_CharacterOptions>().SetCharacter(characterID);
        gameObject.SetActive(false);
    }
}
