/*
 * Runs one terminal input line: a fixed prompt, either ">" or a shortened working-directory path,
 * that the user types after, or a message typed out automatically. Start picks the prompt from
 * Terminal.currentLine and sets the field's limits. Update keeps the prompt intact, copies the
 * text color from the owning Terminal or TextAdventure, and drives the auto-typing. OnGUI sends
 * the text after the prompt, on Enter, to that owner's history and checkInput. Control goes back
 * to the terminal through Terminal.canChangeLine or the owner's checkInput.
 */
using System.IO;
using UnityEngine;

public class InputController : MonoBehaviour
{
    [SerializeField]
    private string preText;
    [SerializeField]
    private AudioClip textSound;

    private InputFieldFixed m_Field;
    public string input;
    public Terminal m_terminal;
    public TextAdventure m_textAdventure;
    ScrollRectFixed m_scroller;
    public int maxInputLength;
    public int maxHistoryLength;
    [SerializeField]
    private int maxDirectorySize = 20;
    public static bool usingInputField;
    string currentText;
    int currentCaretPosition;
    bool changingCaret;
    public static InputController currentController;
    bool canType;
    bool autoTyping;
    float typeTimer = 0.025f;
    float autoTypeDelay;
    string autoTypeMessage;
    int messageIndex;
    bool doneAutoTyping;
    // Use this for initialization
    void Start()
    {
        currentController = this;
        m_Field = GetComponent<InputFieldFixed>();
        // If Space is held at start-up, for example to speed up printing, canType stays false.
        // Update then keeps resetting the field to the prompt until Space is released, so the held
        // key never lands in the input.
        if(Input.GetKey(KeyCode.Space))
        {
            canType = false;
        }
        else
        {
            canType = true;
        }

        //Get the Path to the directory and format it
        if(m_terminal != null)
        {
            if(Terminal.currentLine>=0||(Terminal.currentLine<-10 &&Terminal.currentLine!=-59))
            {
                preText = ">";
            }
            else
            {
                // Each pass drops the first folder after the root. Once the path fits, it is
                // rebuilt with "...\" after the root and empty segments are skipped. Example with
                // a limit of 20: "C:\Games\Project\Build\" (23 characters) becomes
                // "C:\Project\Build\\" (18), which is then rebuilt as "C:\...\Project\Build\".
                preText = Directory.GetCurrentDirectory().Replace('/', '\\') + "\\";
                while (preText.Length > maxDirectorySize)
                {
                    string[] split = preText.Split('\\');
                    preText = split[0] + '\\'; //Our root drive
                    if (split.Length >= 2)
                    {
                        for (int i = 2; i < split.Length; i++)
                        {
                            preText = preText + split[i] + '\\';
                        }
                    }
                    if (preText.Length <= maxDirectorySize)
                    {
                        split = preText.Split('\\');
                        preText = split[0] + '\\';
                        preText += "...\\";
                        if (split.Length >= 2)
                        {
                            for (int i = 2; i < split.Length; i++)
                            {
                                if (split[i].Length > 0)
                                {
                                    preText = preText + split[i] + '\\';
                                }
                            }
                        }
                        // Raising the limit by 50 ends the loop, because the ellipsis adds only
                        // four characters to text that already fit. The raised limit stays on this
                        // instance.
                        maxDirectorySize += 50;
                    }
                }
            }
        }
        else
        {
            preText = ">";
        }


        m_Field.ActivateInputField();
        m_Field.text = preText;
        // The limit counts the prompt, so maxInputLength is exactly what the user can type.
        m_Field.characterLimit = preText.Length + maxInputLength;
        m_Field.caretPosition = preText.Length;
        // Expects the ScrollRectFixed four levels up the hierarchy; other placements leave
        // m_scroller null.
        m_scroller = transform.parent.parent.parent.parent.GetComponent<ScrollRectFixed>();
        //Foldering minigame textbox limit
        if (Terminal.currentLine == 7 || Terminal.currentLine == 19 || Terminal.currentLine == 42 || Terminal.currentLine == 109)
        {
            // All four of these lines are 0 or higher, so the prompt is ">" and the user gets 11
            // characters.
            m_Field.characterLimit = 12;
        }
        usingInputField = true;
    }
    public void AutoType(string message,float delay=0)
    {
        //before we can auto-type we need to make sure that we arent auto typing
        if(!autoTyping)
        {
            //we have to use m_field because it wont be initialized yet
            m_Field = GetComponent<InputFieldFixed>();
            m_Field.DeactivateInputField();
            // Unlike Start, this always builds the directory prompt, whatever the current line.
            preText = Directory.GetCurrentDirectory().Replace('/', '\\') + "\\";
            while (preText.Length > maxDirectorySize)
            {
                string[] split = preText.Split('\\');
                preText = split[0] + '\\'; //Our root drive
                if (split.Length >= 2)
                {
                    for (int i = 2; i < split.Length; i++)
                    {
                        preText = preText + split[i] + '\\';
                    }
                }
                if (preText.Length <= maxDirectorySize)
                {
                    split = preText.Split('\\');
                    preText = split[0] + '\\';
                    preText += "...\\";
                    if (split.Length >= 2)
                    {
                        for (int i = 2; i < split.Length; i++)
                        {
                            if (split[i].Length > 0)
                            {
                                preText = preText + split[i] + '\\';
                            }
                        }
                    }
                    maxDirectorySize += 50;
                }
            }
            m_Field.text = preText;
            // With the field disabled and canType cleared, the user cannot edit while Update plays
            // the message out.
            m_Field.enabled = false;
            autoTyping = true;
            messageIndex = 0;
            autoTypeMessage = message;
            autoTypeDelay = delay;
            usingInputField = false;
            canType = false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        // After an auto-typed message finishes, this controller stops updating and the final text
        // stays as it is.
        if (doneAutoTyping)
            return;
        if (autoTyping)
        {
            //literally dont let the user type at all while this is a thing
            canType = false;

            if (m_Field != null)
            {
                m_Field.enabled = false;
            }

            // Typing begins only after the requested delay has run down.
            if (autoTypeDelay > 0)
            {
                autoTypeDelay -= Time.deltaTime;
                return;
            }
            typeTimer -= Time.deltaTime;
            if (typeTimer <= 0)
            {
                typeTimer = 0.025f;
                // Trace for "dir": tick one shows "di", tick two shows "dir", and on tick three 2
                // > 1 ends the typing and lets the terminal change line.
                if (messageIndex > autoTypeMessage.Length - 2)
                {
                    Terminal.canChangeLine = true;
                    autoTyping = false;
                    doneAutoTyping = true;
                }
                else
                {
                    // Stopping the source first makes each character restart the click at a new
                    // random pitch.
                    if (m_terminal.GetComponent<AudioSource>().isPlaying)
                    {
                        m_terminal.GetComponent<AudioSource>().Stop();
                    }
                    m_terminal.GetComponent<AudioSource>().pitch = Random.Range(0.75f, 1.5f);
                    m_terminal.GetComponent<AudioSource>().PlayOneShot(textSound);
                    if (messageIndex < m_Field.text.Length - 2)
                    {
                        messageIndex++;
                    }
                }
            }

            // The field is rebuilt every frame from the prompt and the revealed part of the
            // message.
            m_Field.text = preText + autoTypeMessage.Substring(0, messageIndex + 1);
            return;
        }
        else
        {
            if (!canType)
            {
                m_Field.text = preText;
                if (!Input.GetKey(KeyCode.Space))
                {
                    canType = true;
                }
            }
        }

        //Change the colors
        if (m_terminal != null)
        {
            // The text and caret follow ColorChanger's fading color each frame, and Terminal takes
            // precedence over TextAdventure.
            m_Field.textComponent.color = m_terminal.GetComponent<ColorChanger>().currentTextColor;
            m_Field.caretColor = m_terminal.GetComponent<ColorChanger>().currentTextColor;
        }
        else if (m_textAdventure != null)
        {
            m_Field.textComponent.color = m_textAdventure.GetComponent<ColorChanger>().currentTextColor;
            m_Field.caretColor = m_textAdventure.GetComponent<ColorChanger>().currentTextColor;
        }

        // Restores the prompt if the caret moved into it or it was edited. Example: with ">" and
        // ">ls", a backspace at position 1 leaves "ls" with the caret at 0, which becomes ">ls"
        // again.
        if (m_Field.caretPosition < preText.Length || m_Field.text[0] != preText[0])
        {
            if (m_Field.text.Length < preText.Length || m_Field.text.Substring(0, preText.Length) != preText)
            {
                m_Field.text = preText + m_Field.text.Substring(m_Field.caretPosition);
            }
            m_Field.caretPosition = preText.Length;
        }
        if (m_Field.enabled) { m_Field.Select(); }
        if (changingCaret)
        {
            m_Field.caretPosition = currentCaretPosition;
            changingCaret = false;
        }
        if (Terminal.currentLine == 174)
        {
            if (m_Field.text.ToLower().Equals(">qu"))
            {
                Terminal.currentLine++;
                m_Field.enabled = false;
                Terminal.canChangeLine = true;
            }
        }
    }

    private void OnGUI()
    {
        if (m_Field.isFocused)
        {
            usingInputField = true;
            currentText = m_Field.text;
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
            {
                if (m_Field.text.Length > preText.Length)
                {
                    m_scroller.JumpToEnd();
                    //Add this to the history and check for commands
                    if (m_terminal != null)
                    {
                        // Drops the oldest entry first, so the history never grows beyond
                        // maxHistoryLength.
                        if (m_terminal.inputList.Count >= maxHistoryLength)
                        {
                            m_terminal.inputList.RemoveAt(0);
                        }
                        m_terminal.inputList.Add(m_Field.text.Substring(preText.Length));
                        // Only the text after the prompt is stored and checked.
                        m_terminal.checkInput(m_Field.text.Substring(preText.Length));
                    }
                    else if (m_textAdventure != null)
                    {
                        if (m_textAdventure.inputList.Count >= maxHistoryLength)
                        {
                            m_textAdventure.inputList.RemoveAt(0);
                        }
                        m_textAdventure.inputList.Add(m_Field.text.Substring(preText.Length));
                        m_textAdventure.checkInput(m_Field.text.Substring(preText.Length));
                    }
                    m_Field.enabled = false;
                    if (m_Field.IsActive())
                    {

                        usingInputField = false;
                    }
                }
                else
                {

                }
            }
            else if (Input.anyKeyDown && !Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.DownArrow))
            {
                m_scroller.JumpToEnd();
            }
        }
    }
}
