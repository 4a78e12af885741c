using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Types messages from a list of (text, delay) pairs, one letter at a time. A delay above zero
/// advances to the next message on its own once the delay runs out. A delay of zero waits for
/// player input.
/// </summary>
public class DEMO_MessageBox : MonoBehaviour {

    private TextMesh mTextMesh; //the current text mesh we will be using
    private Transform mTextContainer; //transform used to position the text

    public GameObject player; //getting the game object of the player

    private int currentMessage; //the index of the message we are currently on

    private bool isReading; //a boolean for when we are reading
    private bool isPrinting; //a boolean for when the text is printing

    private List<KeyValuePair<string, float>> messages; //the list of key value pairs that construct all the messages, the key value being the message, the float value being the delay after reading it

    [SerializeField]
    private float printTime = 0.025f; //the delay for printing the letters

    private float currentTime; //the current time for us to know when to print the next letter
    private float messageDelay; //the delay after reading the current message

    private int currentLetter; //the current letter we want to print
    private int currentLineLength; //the amount of characters on the current line

    private string targetString = ""; //the string we want to print letter by letter
    private string currentString = ""; //the string we've currently printed

    [SerializeField]
    private AudioClip textSound; //the sound that will activate as each letter is typed

    [SerializeField] //important for when we need references to the Player2D script
    private Player2D_Demo p2d;

    [SerializeField]
    private GameObject buddyDialouge;

    [SerializeField]
    private Bedroom_Door bedroomDoor;

    [SerializeField]
    private GameObject glitchEffect;

    private bool toldPlayerToLeave;

    [SerializeField]
    private List<GameObject> furniture;

    private bool isBuddy; //is the buddy the one talking

    // Use this for initialization
    void Start () {
        //getting references
        mTextContainer = transform.GetChild(0);
        // Expects its first child to hold the container, and that container's first child to hold
        // the TextMesh. GetChild throws if either is missing.
        mTextMesh = mTextContainer.GetChild(0).GetComponent<TextMesh>();
        // A sorting order of 100 draws the text above renderers with a lower order in the same
        // sorting layer.
        mTextMesh.GetComponent<Renderer>().sortingOrder = 100;
    }
	
	// Update is called once per frame
	void Update () {
        //this exists to facilitate placement clues for the player to find the message boxes without making it look messed up at first
        if (buddyDialouge.gameObject.GetComponent<BuddyEndDialouge>().enabled && currentMessage > 13)
        {
            MoveLittleMessageBox();
        }

        if (isReading) //if we are reading and printing the text
        {
            //print the text one letter at a time
            currentTime -= Time.deltaTime;
            // Prints at most one letter per frame. At the default 0.025s that is about 40 letters
            // a second, and fewer when the frame rate drops below 40.
            if (currentTime <= 0)
            {
                // Skipping the sound while a clip still plays keeps fast printing from stacking
                // overlapping clicks.
                if (!GetComponent<AudioSource>().isPlaying)
                {
                    if (isBuddy)
                    {
                        GetComponent<AudioSource>().pitch = Random.Range(0.75f, 1.5f);
                    }
                    else
                    {
                        GetComponent<AudioSource>().pitch = 0.85f;
                    }
                    GetComponent<AudioSource>().PlayOneShot(textSound);
                }
                // FixLines gives every word a trailing space, so targetString always has at least
                // one character and index 0 is valid.
                currentString += targetString.ToCharArray()[currentLetter];
                mTextMesh.text = currentString;
                // currentLetter stops at the last index, so the next message must reset it.
                if (currentLetter < targetString.Length - 1)
                {
                    currentLetter++;
                    currentLineLength++;
                }
                else
                {
                    isReading = false;
                }
                currentTime = printTime;

                
            }

            //finish off the current message is space is pressed
            if (Input.GetKeyDown(KeyCode.Space) && currentLetter > 1 && messageDelay == 0)
            {
                if (!GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().PlayOneShot(textSound);
                }

                // Only zero-delay messages can be skipped, and only after two letters have
                // printed. Timed messages always play out in full.
                currentString = targetString;
                mTextMesh.text = currentString;
                isReading = false;
            }
        }
        else if (messageDelay > 0) //else if were done printing the text and we have a delay
        {
            //decrease the message delay
            messageDelay -= Time.deltaTime;

            //if we have elapsed the message delay, read the next message
            if (messageDelay <= 0)
            {
                //this exists to facilitate the end game in dialouge form
                if (buddyDialouge.gameObject.GetComponent<BuddyEndDialouge>().enabled)
                {
                    // In the ending dialogue, each timed message after index 3 adds 0.015 to
                    // colorDrift, and the music volume copies that value. Ten steps raise both by
                    // 0.15.
                    if (currentMessage > 3)
                    {
                        Camera.main.GetComponent<AudioSource>().enabled = true;
                        Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift += 0.015f;
                        Camera.main.GetComponent<AudioSource>().volume = Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift;
                    }

                    // After index 13, each timed message jitters the box and removes one piece of
                    // furniture. After index 15 the box also jumps to a random spot.
                    if (currentMessage > 13)
                    {
                        MoveLittleMessageBox();
                        RemoveFurniture();
                    }

                    if (currentMessage > 15)
                    {
                        
                        MoveMessageBox();
                    }

                    // This is an else-if chain. If messages.Count - 2 equals 4, 7 or 10, the box
                    // is never centered.
                    if (currentMessage == 4)
                    {
                        player.GetComponent<Player2D>().UnfreezePlayer();

                        glitchEffect.GetComponent<Animator>().SetTrigger("quickGlitch");
                    }
                    else if (currentMessage == 7)
                    {
                        glitchEffect.GetComponent<Animator>().SetTrigger("quickGlitch");
                    }
                    else if (currentMessage == 10)
                    {
                        glitchEffect.GetComponent<Animator>().SetTrigger("glitchStay");
                    }
                    else if (currentMessage == messages.Count -2)
                    {
                        //set the position of the message box to be centered, will only have the buddy dialouge script enabled for this game mode
                        transform.localPosition = new Vector3(-0.5f, 3, 5);
                    }
                    else
                    {
                        if (currentMessage == messages.Count - 1)
                        {
                            glitchEffect.GetComponent<GlitchEffect>().EndGame();
                            // Destroy takes effect after the frame, so Read below still runs and
                            // takes its last-message branch.
                            Destroy(gameObject);
                        }
                    }
                }

                Read();
            }
        }
        else if (transform.GetChild(0).gameObject.activeInHierarchy && //otherwise if we are NOT reading
            (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)
            || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E))) //if we press an input
        {
            // Runs only when nothing is printing and no delay is pending. After the last message,
            // input here closes the box through Read.
            Read(); //Read the message
            
        }
	}

    private void RemoveFurniture()
    {
        // Removes pieces oldest first, one per call, and does nothing once the list is empty.
        if (furniture.Count > 0)
        {
            GameObject firstPiece = furniture[0];
            furniture.RemoveAt(0);
            Destroy(firstPiece);
        }
    }

    /// <summary>
    /// x falls in -4.8..3.9. y is a whole number from 0 to 5, because the int overload of
    /// Random.Range excludes its maximum.
    /// </summary>
    private void MoveMessageBox()
    {
        //randomly moves the message box to trick the player
        transform.localPosition = new Vector3(Random.Range(-4.8f, 3.9f), Random.Range(0, 6), 5);
    }

    private void MoveLittleMessageBox()
    {
        // Moves by at most ±0.025 on each axis per call. Nothing pulls the box back, so it can
        // drift without limit.
        transform.localPosition = new Vector3(transform.localPosition.x + Random.Range(-0.025f, 0.025f), transform.localPosition.y + Random.Range(-0.025f, 0.025f), 5);
    }

    void Read()
    {
        //show the message box
        transform.GetChild(0).gameObject.SetActive(true);

        //if were on our last message, stop reading
        if (currentMessage >= messages.Count -1)
        {
            // Last message reached: close the box and unfreeze the player instead of advancing.
            isReading = false;
            isPrinting = false;

            //unfreeze the players controls if we can
            if (player != null)
            {
                player.GetComponent<Player2D_Demo>().UnfreezePlayer();
            }

            //hide the message box
            Hide();

            //reset the target string
            mTextMesh.text = string.Empty;

            // Triggers once, the first time this box closes with four or more explored items.
            if (p2d.exploredItems.Count >= 4 && !toldPlayerToLeave)
            {
                //freeze player
                p2d.FreezePlayer();

                //make new messages for the buddy
                buddyDialouge.GetComponent<BuddyDialouge>().messages = new List<KeyValuePair<string, float>>();
                buddyDialouge.GetComponent<BuddyDialouge>().messages.Add(new KeyValuePair<string, float>("Okay, I\'m back!", 0));
                buddyDialouge.GetComponent<BuddyDialouge>().messages.Add(new KeyValuePair<string, float>("Sorry for the delay.", 0));
                buddyDialouge.GetComponent<BuddyDialouge>().messages.Add(new KeyValuePair<string, float>("I really hope you\'re enjoying your bedroom so far.", 0));
                buddyDialouge.GetComponent<BuddyDialouge>().messages.Add(new KeyValuePair<string, float>("I put a lot of work into it.", 0));
                buddyDialouge.GetComponent<BuddyDialouge>().messages.Add(new KeyValuePair<string, float>("Feel free to keep exploring, but there\'s even more that I want to show you downstairs!", 0));
                buddyDialouge.GetComponent<BuddyDialouge>().DelayMessage();
                toldPlayerToLeave = true;

                //get the door to be unlocked
                bedroomDoor.ready = true;
            }

            return;
        }

        isPrinting = true;
        isReading = true;

        //move to the next message
        currentMessage++;
        // currentMessage is incremented before indexing. The guard above keeps it at most
        // messages.Count - 1.
        targetString = messages[currentMessage].Key;
        messageDelay = messages[currentMessage].Value;

        // FixLines must run before the counters reset, since it changes targetString's length.
        FixLines();

        currentString = string.Empty;
        mTextMesh.text = currentString;
        currentLetter = 0;
        currentTime = printTime;
        currentLineLength = 0;
    }

    /// <summary>
    /// Breaks a line when the running word-length total plus the next word reaches 25. Spaces are
    /// not counted, so a line can be longer than 25 characters. Example: words of 10, 10 and 8
    /// letters give a total of 20, and 20 + 8 = 28, so the 8-letter word starts a new line. A word
    /// of 25 or more letters at the start gets a leading newline.
    /// </summary>
    void FixLines()
    {
        //restructures the lines of a string to move a whole word to the next line if its going to be partially cut off
        string tempString = string.Empty;
        string[] lineSplit = targetString.Split(' ');

        int currentAmount = 0;

        foreach (string s in lineSplit)
        {
            if (currentAmount + s.Length >= 25)
            {
                tempString += '\n';
                currentAmount = 0;
            }

            tempString += s + " ";
            currentAmount += s.Length;
        }

        targetString = tempString;
    }

    /// <summary>
    /// The list must have at least one message, because index 0 is read directly. Shows message 0
    /// without calling Read.
    /// </summary>
    public void StartMessage(List<KeyValuePair<string,float>> newMessages, bool isBuddy = false)
    {
        this.isBuddy = isBuddy;

        //store the passed in list of messages
        messages = newMessages;

        //make the message box visible
        transform.GetChild(0).gameObject.SetActive(true);

        //stop the player from moving
        p2d.FreezePlayer();

        //start reading
        isReading = true;

        // Resets all print state, since the same box is reused for each conversation.
        currentMessage = 0;

        currentTime = printTime;

        currentLetter = 0;
        currentString = "";
        currentLineLength = 0;

        //set up our message delay and target string
        targetString = messages[currentMessage].Key;
        messageDelay = messages[currentMessage].Value;

        FixLines();
    }

    private void Hide()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
