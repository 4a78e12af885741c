/*
 * Base text-entry box. OnEnable finds the text, portrait and cursor children and clears the input.
 * Update gathers typed characters, handles held backspace, blinks the cursor and calls SubmitInput
 * on Enter. Subclasses override SubmitInput to give the listener a response index and then call
 * the base version. The base version has the listener's NPC reparse prefs and resume reading its
 * message box, then removes this component and hides the box. UpdateText re-wraps the whole input
 * after each edit, and UpdateBlinker lays the cursor out from that wrapped text, so they run in
 * that order.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputBox : MonoBehaviour
{
    protected int maxLetters = 26;
    [SerializeField]
    protected int maxTotal;
    float blinkTime = 0.25f;
    TextMesh text;
    TextMesh blinker;
    GameObject portrait;
    /// <summary>
    /// Raw, unwrapped typed text; newText holds the wrapped form shown on screen.
    /// </summary>
    protected string currentInput;
    float blinkTimer;

    bool holdingBackSpace;
    float backSpaceTime = 0.4f;
    float backSpaceTimer;

    string newText;

    /// <summary>
    /// Event that opened this box. Subclasses report their response index to it, and SubmitInput
    /// reaches its NPC through it.
    /// </summary>
    public Event_OpenInputBox listener;

    private void OnEnable()
    {
        if(maxTotal == 0)
        {
            // With the default 26 letters per row this gives 26 * 3 + 2 = 80 characters.
            maxTotal = maxLetters * 3 + 2;
        }

        SetupBox();
    }

    protected void SetupBox()
    {
        // Expects child 0 to hold the text at its child 1 and the portrait at its child 2, with
        // the cursor as the text's first child.
        text = transform.GetChild(0).GetChild(1).GetComponent<TextMesh>();
        portrait = transform.GetChild(0).GetChild(2).gameObject;
        blinker = text.transform.GetChild(0).GetComponent<TextMesh>();
        blinker.gameObject.SetActive(true);
        blinkTimer = blinkTime;
        currentInput = string.Empty;
        text.text = string.Empty;
        blinker.text = "|";

        UpdateText();
        UpdateBlinker();
    }

    private void Update()
    {
        // Disable input if game is paused
        if(PauseController_2D.paused)
        {
            return;
        }

        // If player is holding down backspace
        // set that bool
        // Every time 'backSpaceTimer' hits zero backspace
        // reset timer to 'backSpaceTime'
        // That simulates an initial delay before repeated backspaces
        if (Input.GetKey(KeyCode.Backspace))
        {
            if (!holdingBackSpace)
            {
                backSpaceTimer = backSpaceTime;
            }
            holdingBackSpace = true;
            backSpaceTimer -= Time.deltaTime;
            if(backSpaceTimer <= 0f)
            {
                BackSpace();
                // Repeat rate once the 0.4 s delay has run out. The single deletion on the first
                // press comes from the GetKeyDown branch below.
                backSpaceTimer = 0.025f;
            }
        }
        else
        {
            holdingBackSpace = false;
        }

        // Enter only submits when CheckInput passes, so blank or whitespace-only input is not
        // submitted.
        if((Input.GetKeyDown(KeyCode.Return) && CheckInput()) ||
            (Input.GetKeyDown(KeyCode.KeypadEnter) && CheckInput()))
        {
            SubmitInput();
        }
        else if(Input.GetKeyDown(KeyCode.Backspace))
        {
            BackSpace();
        }
        // Do not accept typed input if player presses both ctrl + enter
        else if((Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.Return)) ||
            (Input.GetKey(KeyCode.RightControl) && Input.GetKey(KeyCode.Return)) ||
            (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.KeypadEnter)) ||
            (Input.GetKey(KeyCode.RightControl) && Input.GetKey(KeyCode.KeypadEnter)))
        {
            //Do not accept input
        }
        else if (Input.inputString.Length > 0 && currentInput.Length < maxTotal && !Input.GetKey(KeyCode.Backspace))
        {
            portrait.GetComponent<Animator>().SetTrigger("friendo_talking");
            currentInput += Input.inputString;
            UpdateText();
            UpdateBlinker();
        }

        // The cursor toggles visibility every 0.25 s, independent of typing.
        blinkTimer -= Time.deltaTime;
        if(blinkTimer <= 0f)
        {
            blinkTimer = blinkTime;
            if(blinker.gameObject.activeInHierarchy)
            {
                blinker.gameObject.SetActive(false);
            }
            else
            {
                blinker.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Subclasses set the listener's response before calling this. Destroying this component and
    /// deactivating its object ends all input handling for the box.
    /// </summary>
    public virtual void SubmitInput()
    {
        listener.GetComponent<NPC>().ParsePlayerPrefs();
        if (listener != null)
        {
            listener.GetComponent<NPC>().GetNPCMessageBox().Read();
        }
        Destroy(this);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Accepts any input with at least one non-whitespace character.
    /// </summary>
    public virtual bool CheckInput()
    {
        // char checking
        if (currentInput.Trim().Length > 0)
            return true;
        else
            return false;
    }

    void BackSpace()
    {
        if(currentInput.Length > 0)
        {
            currentInput = currentInput.Remove(currentInput.Length - 1);
            UpdateText();
            UpdateBlinker();
        }
    }

    /// <summary>
    /// Rebuilds the wrapped text from scratch on every edit. When a row passes maxLetters
    /// characters (the 27th with the default), the row's last word moves to a new line if it is
    /// under 8 characters. Otherwise the line breaks right there.
    /// </summary>
    void UpdateText()
    {
        int lettersInRow = 0;
        newText = string.Empty;
        print(currentInput);

        foreach(char c in currentInput)
        {
            lettersInRow++;
            newText = newText + c;

            // Line Return
            if (lettersInRow > maxLetters)
            {
                // Split() with no arguments splits on any whitespace, including newlines inserted
                // earlier, so the last element is the word currently being typed.
                string[] spaceSplitText = newText.Split();

                // Check it's not the hyphenated word that gets cut off time to time
                if (spaceSplitText[spaceSplitText.Length - 1].Length < 8)
                {
                    // Grab all letters til the last space
                    newText = newText.Substring(0, newText.Length - spaceSplitText[spaceSplitText.Length - 1].Length);
                    // Return (word didn't fit in line)
                    newText += "\n";
                    // Add word that got separated by Return
                    newText += spaceSplitText[spaceSplitText.Length - 1];
                }
                else // Word too long to wrap, break the line here
                {
                    newText += "\n";
                }

                // The counter restarts at zero even when a carried word already sits on the new
                // row. The next wrap therefore comes after another 27 characters, whatever the
                // carried word's length.
                lettersInRow = 0;
            }
        }

        text.text = newText;
    }

    public void SetInputBoxEvent(Event_OpenInputBox eventListener)
    {
        listener = eventListener;
    }

    /// <summary>
    /// Places the cursor after the last character by echoing newText as spaces while keeping its
    /// newlines, then appending "|". For "ab\ncd" the cursor text is "  \n  |".
    /// </summary>
    void UpdateBlinker()
    {
        string newBlinker = string.Empty;
        if(newText.Length > 0)
        {
            for(int i = 0; i < newText.Length; i++)
            {
                if(newText[i] == '\n')
                {
                    newBlinker += '\n';
                }
                else
                {
                    newBlinker += " ";
                }
            }
        }
        newBlinker += "|";
        blinker.text = newBlinker;
    }
}
