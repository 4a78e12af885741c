/*
 * Types a line into a UI Text one character at a time with a click sound, for either the Terminal
 * or the TextAdventure. Print stores the line, the speed, the delay after the line, and whether it
 * ends a block. Update prints a character each time the speed timer runs out and lets Space speed
 * this up. It then waits out the delay and, for a last line, advances the owner's currentLine and
 * sets its canChangeLine. Afterwards a '#' in the text can be made to flicker through random
 * letters.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPrinter : MonoBehaviour
{
    [SerializeField]
    private string line;
    public AudioClip textSound;
    private float setTypeSpeed;
    private float tSpeed;
    private float typeSpeed = 0.015f;
    [SerializeField]
    private float delay;
    private float setDelay;
    public bool isHouseText;
    private Text textRegion;
    private int currentChar;
    private bool canPrint;
    private bool isLastLine;
    private int changeIndex;
    ScrollRectFixed m_scroller;
    public Terminal m_terminal;
    public TextAdventure m_textAdventure;
    private bool trackingChapterTime;
    private float currentChapterTime;
    // Use this for initialization
    void Start()
    {
        // Expects the ScrollRectFixed four parents up, and jumps to the end so the new line is
        // visible.
        m_scroller = transform.parent.parent.parent.parent.GetComponent<ScrollRectFixed>();
        m_scroller.JumpToEnd();
        tSpeed = typeSpeed;
        textRegion = GetComponent<Text>();
        currentChar = 0;
        canPrint = true;
        // With reset false, the first frame without Space copies the speed and delay stored by
        // Print.
        reset = false;
    }
    // Update is called once per frame
    [SerializeField]
    bool isBuddy;
    void Update()
    {
        //If the player presses space, speed up the printing
        if (Input.GetKey(KeyCode.Space) && TextAdventure.currentLine < 632 && !line.Contains("....") || Input.GetKey(KeyCode.Space) && TextAdventure.currentLine > 636 && !line.Contains("...."))
        {
            typeSpeed = 0.01f;
            delay = 0;
            reset = false;
        }
        else if (!reset)
        {
            // When Space is released, the stored values are restored once. The reset flag stops
            // this from repeating every frame.
            typeSpeed = setTypeSpeed;
            delay = setDelay;
            reset = true;
        }

        if (!isHouseText)
        {
            textRegion.color = m_terminal.GetComponent<ColorChanger>().currentTextColor;
        }
        else
        {
            // House text takes the fixed color for the player's choice rather than the fading one.
            // An unmatched name leaves the color unchanged.
            switch (ZPlayerPrefs.GetString("Player_Color"))
            {
                case ("red"):
                    textRegion.color = m_terminal.GetComponent<ColorChanger>().textColors[0];
                    break;
                case ("blue"):
                    textRegion.color = m_terminal.GetComponent<ColorChanger>().textColors[1];
                    break;
                case ("green"):
                    textRegion.color = m_terminal.GetComponent<ColorChanger>().textColors[2];
                    break;
                case ("yellow"):
                    textRegion.color = m_terminal.GetComponent<ColorChanger>().textColors[3];
                    break;
                case ("orange"):
                    textRegion.color = m_terminal.GetComponent<ColorChanger>().textColors[4];
                    break;
                case ("purple"):
                    textRegion.color = m_terminal.GetComponent<ColorChanger>().textColors[5];
                    break;
                case ("pink"):
                    textRegion.color = m_terminal.GetComponent<ColorChanger>().textColors[6];
                    break;
            }
        }

        //While printing, pring the next character in the line
        if (canPrint)
        {
            if (currentChar < line.Length)
            {
                // A speed of zero prints the whole line at once.
                if (typeSpeed == 0)
                {
                    textRegion.text = line;
                    currentChar = line.Length;
                }
                else
                {
                    tSpeed -= Time.deltaTime;
                    if (tSpeed <= 0)
                    {
                        // A character with code 8 (backspace) removes the last printed character
                        // instead of adding one.
                        if (line[currentChar] == 8)
                        {
                            textRegion.text = textRegion.text.Substring(0, textRegion.text.Length - 1);
                        }
                        else
                        {
                            textRegion.text += line[currentChar];
                        }
                        tSpeed = typeSpeed;
                        currentChar++;
                        // A click plays only if none is already playing. Buddy lines get a random
                        // pitch from 0.75 to 1.5, others a fixed 0.85.
                        if (!m_terminal.GetComponent<AudioSource>().isPlaying)
                        {
                            //Terminal voice changer
                            if (isBuddy)
                            {
                                m_terminal.GetComponent<AudioSource>().pitch = Random.Range(0.75f, 1.5f);
                            }
                            else
                            {
                                m_terminal.GetComponent<AudioSource>().pitch = 0.85f;
                            }
                            m_terminal.GetComponent<AudioSource>().PlayOneShot(textSound);
                        }
                    }
                }
            }
            else
            {
                //Wait for the delay, by the way this is a dumb delay
                if (delay > 0)
                {
                    delay -= Time.deltaTime;
                }
                else
                {
                    if (isLastLine)
                    {
                        // The line is handed to Terminal if its component is active and enabled,
                        // otherwise to TextAdventure, which also clears isPrinting.
                        if (m_terminal.isActiveAndEnabled == true)
                        {
                            Terminal.canChangeLine = true;
                            Terminal.currentLine++;
                        }
                        else
                        {
                            TextAdventure.canChangeLine = true;
                            TextAdventure.isPrinting = false;
                            TextAdventure.currentLine++;
                        }
                    }
                    if (Terminal.currentLine > 0 || TextAdventure.currentLine > 0)
                    {
                        // Records the last '#' in the text. A '#' at index 0 never counts, because
                        // the flicker below needs changeIndex above 0.
                        for (int i = 0; i < textRegion.text.Length; i++)
                        {
                            if (textRegion.text[i] == '#')
                            {
                                changeIndex = i;
                            }
                        }
                    }
                    canPrint = false;
                }
            }
        }
        if (Terminal.currentLine >= 89 && changeIndex > 0)
        {
            char[] cs = textRegion.text.ToCharArray();
            // Random.Range with ints excludes the upper bound, so this picks codes 97 to 121, 'a'
            // to 'y'. The letter is replaced again every frame.
            cs[changeIndex] = (char)Random.Range(97, 122);
            textRegion.text = new string(cs);
        }
    }
    bool reset;
    //Used by Terminal for setting the next line
    public void Print(string line, float del = 0, float tSpeed = 0.015f, bool lastLine = false)
    {
        // The stored values are the baseline that Update restores once Space is released.
        setDelay = del;
        setTypeSpeed = tSpeed;
        this.line = line;
        isLastLine = lastLine;
        typeSpeed = setTypeSpeed;
        delay = setDelay;
    }
}
