/*
 * Shows a two-option prompt on its first two child TextMeshes, moves a ">" marker with W/S or the
 * arrow keys and returns the choice on Space. Setup must run first to link the
 * Event_PromptDecision and fill the labels. Select passes the index back as a Choice, and Close
 * blanks the text and deactivates the object, which also stops Update from polling keys.
 */
using UnityEngine;

public class Player2DDecisionBox : MonoBehaviour
{
    /// <summary>
    /// 0 for the first option and 1 for the second; MoveUp and MoveDown keep it in that range.
    /// </summary>
    int currentSelection;
    string optionA;
    string optionB;
    [SerializeField] AudioClip moveSound;
    [SerializeField] AudioClip useSound;
    [SerializeField] AudioSource inventoryAudioSource;
    string yesString;
    string noString;

    Event_PromptDecision decisionPrompter;

    void Start()
    {
        inventoryAudioSource.volume = SoundVolumeManager.UIVolume;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W) || (Input.GetKeyDown(KeyCode.UpArrow)))
        {
            MoveUp();
        }
        else if (Input.GetKeyDown(KeyCode.S) || (Input.GetKeyDown(KeyCode.DownArrow)))
        {
            MoveDown();
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            Select();
        }
    }

    public void Setup(DecisionType dt, Event_PromptDecision epd)
    {
        decisionPrompter = epd;
        currentSelection = 0;

        // Only YES_NO fills the labels, from the first two entries of the UI Decision text list;
        // other types keep the previous strings.
        if (dt == DecisionType.YES_NO)
        {
            optionA = LocalizationManager.GetTextList(UnityEngine.SystemLanguage.Afrikaans, "UI", "Decision")[0];
            optionB = LocalizationManager.GetTextList(UnityEngine.SystemLanguage.Afrikaans, "UI", "Decision")[1];
        }

        transform.GetChild(0).GetComponent<TextMesh>().text = ">" + optionA;
        transform.GetChild(1).GetComponent<TextMesh>().text = " " + optionB;

        // Both labels share the box's sorting layer and draw one order above it.
        transform.GetChild(0).GetComponent<Renderer>().sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
        transform.GetChild(1).GetComponent<Renderer>().sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;

        transform.GetChild(0).GetComponent<Renderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + 1;
        transform.GetChild(1).GetComponent<Renderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + 1;

    }

    void MoveDown()
    {
        if (currentSelection == 0)
        {
            currentSelection++;
            transform.GetChild(0).GetComponent<TextMesh>().text = " " + optionA;
            transform.GetChild(1).GetComponent<TextMesh>().text = ">" + optionB;
            inventoryAudioSource.PlayOneShot(moveSound);
        }
    }

    void MoveUp()
    {
        if (currentSelection == 1)
        {
            currentSelection--;
            transform.GetChild(0).GetComponent<TextMesh>().text = ">" + optionA;
            transform.GetChild(1).GetComponent<TextMesh>().text = " " + optionB;
            inventoryAudioSource.PlayOneShot(moveSound);
        }
    }

    void Select()
    {
        inventoryAudioSource.PlayOneShot(useSound);
        // The index is cast straight to Choice, so 0 and 1 must match that enum's first two
        // values.
        decisionPrompter.SubmitResponse((Choice) currentSelection);
        Close();
    }

    void Close()
    {
        foreach(Transform child in transform)
        {
            // Every child of the box must carry a TextMesh.
            child.GetComponent<TextMesh>().text = string.Empty;
        }
        gameObject.SetActive(false);
    }
}
