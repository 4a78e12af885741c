/*
 * Shows one party member's basic and special moves as a selectable list with a word-wrapped
 * description and a cooldown. SetCharacter fills the move names, the highlight-bar widths and both
 * description strings. Up/down input moves a wrapping cursor, and each step redraws the text for
 * the chosen entry. Escape or Tab re-enables the stats component at the parent's child 3 and hides
 * this object, handing input back to it.
 */
using UnityEngine;

public class PartyMenu_MoveDescription : MonoBehaviour
{
    private Transform moves;
    private Transform moveDescriptionText;
    private Transform cooldownText;

    private Color selected;
    private Color normal;

    /// <summary>
    /// Index of the member under PartyManager's transform; it also forms the saved cooldown key.
    /// </summary>
    private int characterID;
    private int currentSelection;

    private string basicDescription;
    private string specialDescription;

    private void Awake()
    {
        moves = transform.GetChild(0);
        moveDescriptionText = transform.GetChild(1);
        cooldownText = transform.GetChild(2);

        normal = Color.white;
        selected = new Color(0.0745f, 0.0745f, 0.0745f);
    }

    /// <summary>
    /// Clears any old highlight before resetting to entry 0. The description is not redrawn here,
    /// so the stats panel follows activation with SetCharacter.
    /// </summary>
    private void OnEnable()
    {
        if (currentSelection != 0)
        {
            DeHighlight(currentSelection);
        }
        currentSelection = 0;
        Highlight(currentSelection);

        PartyMenuSoundManager.manager.PlayConfirmSound();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab))
        {
            PartyMenuSoundManager.manager.PlayBackSound();
            Close();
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
        // Entry 0 is the basic move and always shows cooldown 0. Any other index shows the special
        // move with the cooldown saved under "<id>_cooldown", e.g. "2_cooldown" for member 2,
        // which is stored as 0 first if the key is absent.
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
            cooldownText.GetChild(0).GetComponent<TextMesh>().text = "COOLDOWN:" + ZPlayerPrefs.GetInt(characterID.ToString() + "_cooldown").ToString();
        }
    }

    /// <summary>
    /// Greedy word wrap. lineLength counts the current line including one trailing space per word,
    /// and a word that brings it to maxLine or more starts a new line. With maxLine 23, a line of
    /// 20 characters plus a 3-letter word reaches 23 and breaks; each line keeps its trailing
    /// space.
    /// </summary>
    private string FixedLines(string text, int maxLine = 23)
    {
        if (text == null)
        {
            return string.Empty;
        }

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
    /// Re-enabling the stats component runs its OnEnable, which resets its cursor to entry 0 and
    /// redraws the portrait.
    /// </summary>
    private void Close()
    {
        //Reactivate the stat menu
        transform.parent.GetChild(3).GetComponent<PartyMenu_ViewStats>().enabled = true;
        //Deactivate this menu
        gameObject.SetActive(false);
    }

    private void MoveDown()
    {
        DeHighlight(currentSelection);

        // Wraps from the last entry down to 0; MoveUp wraps 0 up to the last entry.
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
    /// Selection shows as a text colour change plus the entry's first child bar turned on;
    /// DeHighlight reverses both.
    /// </summary>
    private void Highlight(int index)
    {
        moves.GetChild(index).GetComponent<TextMesh>().color = selected;
        moves.GetChild(index).GetChild(0).gameObject.SetActive(true);
    }

    private void DeHighlight(int index)
    {
        moves.GetChild(index).GetComponent<TextMesh>().color = normal;
        moves.GetChild(index).GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Move names and descriptions are looked up with the member object's lowercase name and shown
    /// in upper case. Each highlight bar's x scale is the name length times 3.25, e.g. a 6-letter
    /// name gives 19.5.
    /// </summary>
    public void SetCharacter(int id)
    {
        characterID = id;

        string name = PartyManager.manager.transform.GetChild(characterID).name;

        //Set Basic Move name
        moves.GetChild(0).GetComponent<TextMesh>().text = (MoveDescriptionManager.GetBasicMoveName(name.ToLower())).ToUpper();
        Vector3 scale = moves.GetChild(0).GetChild(0).transform.localScale;
        scale.x = moves.GetChild(0).GetComponent<TextMesh>().text.Length * 3.25f;
        moves.GetChild(0).GetChild(0).transform.localScale = scale;

        //Set Special Move name
        moves.GetChild(1).GetComponent<TextMesh>().text = (MoveDescriptionManager.GetSpecialMoveName(name.ToLower())).ToUpper();
        Vector3 scale2 = moves.GetChild(1).GetChild(0).transform.localScale;
        scale2.x = moves.GetChild(1).GetComponent<TextMesh>().text.Length * 3.25f;
        moves.GetChild(1).GetChild(0).transform.localScale = scale2;

        basicDescription = MoveDescriptionManager.GetBasicMoveDescription(name.ToLower());
        specialDescription = MoveDescriptionManager.GetSpecialMoveDescription(name.ToLower());

        UpdateMoveDescription();
    }

    private void OpenMovesMenu()
    {
        //Open Description Menu
        transform.GetChild(4).gameObject.SetActive(true);
        //Deactivate this Menu
        DeHighlight(currentSelection);
        enabled = false;
    }

    private void OpenCharacterOptions()
    {
        //Open Character Options Menu
        transform.parent.GetChild(1).gameObject.SetActive(true);
        transform.parent.GetChild(1).gameObject.GetComponent<PartyMenu_CharacterOptions>().SetCharacter(characterID);

        gameObject.SetActive(false);
    }
}		
