/*
 * Shows a character's modifiers as a row of colored icons in the party menu and describes the one
 * under the cursor. SetCharacter rebuilds the row through UpdateModifierList, which creates one
 * icon per modifier with CreateIcon and fills the description; Update then moves the cursor left
 * or right. currentSelection indexes both the icon row and the character's modifier list, so the
 * two must stay in the same order. Three icons show at a time, and scrolling shifts the row and
 * swaps which icons are active. Escape or Tab hands control back to the stats view.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyMenu_ModifierDescription : MonoBehaviour
{
    /// <summary>
    /// Marker moved onto the selected icon's position.
    /// </summary>
    Transform selectIcon;
    Transform statusEffects;
    Transform description_flavorText;
    Transform description_effectText;

    Transform arrows;

    /// <summary>
    /// Label shown instead of the row when the character has no modifiers.
    /// </summary>
    Transform noneText;

    int currentSelection;


    int characterID;


    Color buffColor;
    Color debuffColor;

    /// <summary>
    /// Local-space distance per flavor text line, used to put the effect text below it.
    /// </summary>
    float descriptionLineOffset = 6;
    /// <summary>
    /// Spacing between icons, and the distance the row shifts per scroll step.
    /// </summary>
    float horizontalOffset = 0.9f;
    int lineCount = 0;

    /// <summary>
    /// Set when there are no modifiers; Update then ignores the arrow keys.
    /// </summary>
    bool isEmpty = false;

    /// <summary>
    /// Children must be ordered: none label, select marker, icon row, description (flavor, effect),
    /// then arrows (left, right).
    /// </summary>
    private void Awake()
    {
        noneText = transform.GetChild(0);

        selectIcon = transform.GetChild(1);
        statusEffects = transform.GetChild(2);

        description_flavorText = transform.GetChild(3).GetChild(0);
        description_effectText = transform.GetChild(3).GetChild(1);

        arrows = transform.GetChild(4);


        currentSelection = 0;

        buffColor = new Color(0.4669f, 1f, 0.613f);
        debuffColor = new Color(1f, 0.3915f, 0.4713f);


    }

    void OnEnable()
    {
        description_flavorText.GetComponent<TextMesh>().text = string.Empty;
        description_effectText.GetComponent<TextMesh>().text = string.Empty;

        // Puts the row back at x = 0, undoing horizontal scroll offsets from a previous visit.
        Vector3 temp = statusEffects.transform.localPosition;
        temp.x = 0;
        statusEffects.transform.localPosition = temp;

     
    }

    void Update()
    {

        // Checked before isEmpty so the menu can be closed even when there are no modifiers.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab))
        {
            CloseStatusEffectMenu();
        }

        if (isEmpty) return;

        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {

            MoveLeft();

        }
        else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveRight();
        }
    }


    void MoveRight()
    {
        if (currentSelection == statusEffects.childCount - 1)
            return;

        currentSelection++;
        // Moving onto a hidden icon scrolls the row; for example, going from 2 to 3 shifts it left
        // by horizontalOffset, hides icon 0 and shows icon 3.
        if (currentSelection >= 3 && statusEffects.GetChild(currentSelection).gameObject.activeInHierarchy == false)
        {
            statusEffects.transform.localPosition -= new Vector3(horizontalOffset, 0, 0);

            statusEffects.GetChild(currentSelection - 3).gameObject.SetActive(false);
            statusEffects.GetChild(currentSelection).gameObject.SetActive(true);

            arrows.GetChild(0).gameObject.SetActive(true);
        }



        // Runs after the shift so the marker lands on the icon's new world position.
        Highlight(currentSelection);

        if (currentSelection == statusEffects.childCount - 1)
        {
            arrows.GetChild(1).gameObject.SetActive(false);
        }

        UpdateDescription();
    }

    void MoveLeft()
    {
        if (currentSelection == 0) return;

        currentSelection--;
        // For a hidden icon to the left: show it, hide the one three to the right and shift the
        // row right.
        if (statusEffects.GetChild(currentSelection).gameObject.activeInHierarchy == false)
        {
            statusEffects.GetChild(currentSelection + 3).gameObject.SetActive(false);
            statusEffects.GetChild(currentSelection).gameObject.SetActive(true);

            statusEffects.transform.localPosition += new Vector3(horizontalOffset, 0, 0);


            arrows.GetChild(1).gameObject.SetActive(true);
        }

        Highlight(currentSelection);

        if (currentSelection == 0)
        {
            arrows.GetChild(0).gameObject.SetActive(false);
        }

        UpdateDescription();
    }

    void Highlight(int index)
    {
        selectIcon.transform.position = statusEffects.GetChild(index).transform.position;
        
    }


    /// <summary>
    /// Describes modifier currentSelection: its flavor text wrapped at 23 characters with [NAME]
    /// replaced by the character object's name, then its effect text below.
    /// </summary>
    void UpdateDescription()
    {
        Modifier.MODIFIER modifier =
            PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetModifiers()[currentSelection].modifier;


        // The placeholder is replaced after wrapping, so line lengths are measured with the six
        // characters of [NAME] rather than the name's own length.
        description_flavorText.GetComponent<TextMesh>().text =
            FixedLines(ModifierDescriptionManager.GetModifierFlavorText(modifier), 23).Replace("[NAME]", PartyManager.manager.transform.GetChild(characterID).name);

        // Uses lineCount from the flavor text, so this must come before the effect text is
        // wrapped.
        description_effectText.transform.localPosition = description_flavorText.transform.localPosition - new Vector3(0, lineCount * descriptionLineOffset, 0);

        description_effectText.GetComponent<TextMesh>().text =
            FixedLines(ModifierDescriptionManager.GetModifierEffectText(modifier), 23);
    }

    /// <summary>
    /// Same wrapping as the equipment menu: a word that would reach maxLine moves to a new line,
    /// and lineCount records the total.
    /// </summary>
    string FixedLines(string text, int maxLine = 23)
    {
        string[] words = text.Split();

        string newString = string.Empty;

        int tempCount = 0;
        lineCount = 1;
        foreach (string word in words)
        {
            tempCount += word.Length;
            if (tempCount >= maxLine)
            {
                newString += "\n";
                tempCount = word.Length;
                lineCount++;
            }



            newString += word;
            newString += " ";
            tempCount++;
        }

        return newString;

    }

    /// <summary>
    /// Builds a sprite object for one modifier: first icon frame, Overlay layer at order 201, scale
    /// 0.73, tinted with buffColor for BUFF and debuffColor for every other type.
    /// </summary>
    GameObject CreateIcon(Modifier.MODIFIER mod)
    {
        GameObject icon = new GameObject();
        icon.AddComponent<SpriteRenderer>();
        icon.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
        icon.GetComponent<SpriteRenderer>().sortingOrder = 201;

        icon.GetComponent<SpriteRenderer>().sprite = ModifierList.FetchBuff(mod).GetIcon(0);
        icon.transform.localScale = new Vector3(0.73f, 0.73f, 0.73f);

        Modifier.MODIFIER_TYPE type = ModifierList.FetchBuff(mod).buffType;

        if (type == Modifier.MODIFIER_TYPE.BUFF)
            icon.GetComponent<SpriteRenderer>().color = buffColor;
        else
            icon.GetComponent<SpriteRenderer>().color = debuffColor;

        return icon;
    }

    /// <summary>
    /// Public entry point; places the marker on the first icon unless the list is empty.
    /// </summary>
    public void SetCharacter(int id)
    {
        characterID = id;

        UpdateModifierList();

        if (isEmpty == false)
        {
            currentSelection = 0;

            selectIcon.transform.position = statusEffects.GetChild(currentSelection).transform.position;
        }

    }

    /// <summary>
    /// Destroys the existing icons, then either shows the none label or builds one icon per
    /// modifier.
    /// </summary>
    void UpdateModifierList()
    {
        foreach (Transform child in statusEffects.transform)
        {
            Destroy(child.gameObject);
        }


        if (PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetModifiers().Count == 0)
        {
            selectIcon.gameObject.SetActive(false);
            noneText.gameObject.SetActive(true);
            isEmpty = true;

            return;
        }

        selectIcon.gameObject.SetActive(true);
        noneText.gameObject.SetActive(false);
        isEmpty = false;

        List<Modifier> modifiers = PartyManager.manager.transform.GetChild(characterID).GetComponent<PartyMember>().GetModifiers();

        // Starts one step left, so with the default offset the icons sit at -0.9, 0, 0.9 and
        // onward; from the fourth on they start hidden.
        float offset = -(horizontalOffset);
        int count = 0;
        foreach (Modifier mod in modifiers)
        {
            GameObject newModTag = CreateIcon(mod.modifier);
            newModTag.transform.parent = statusEffects;

            newModTag.transform.localPosition = new Vector3(offset, 0, 0);
            // Zero local rotation lines the icons up with the row's own rotation.
            newModTag.transform.localEulerAngles = Vector3.zero;
            offset += horizontalOffset;

            count++;
            if (count > 3) newModTag.gameObject.SetActive(false);
        }

        currentSelection = 0;
        UpdateDescription();

        // Shows the right arrow when icons past the third are hidden.
        if (count > 3)
        {
            arrows.GetChild(1).gameObject.SetActive(true);
        }


    }


    /// <summary>
    /// Re-enables the stats view component at sibling 3, deactivates this menu, then highlights
    /// entry 1 and clears entry 0 there.
    /// </summary>
    void CloseStatusEffectMenu()
    {
        transform.parent.GetChild(3).GetComponent<PartyMenu_ViewStats>().enabled = true;
        gameObject.SetActive(false);

        transform.parent.GetChild(3).GetComponent<PartyMenu_ViewStats>().Highlight(1);
        transform.parent.GetChild(3).GetComponent<PartyMenu_ViewStats>().DeHighlight(0);
    }


}
