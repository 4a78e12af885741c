/*
 * Shows dialogue in a Unity text box, typing each message of an NPCMessage list one letter at a
 * time with a blip sound, wrapping lines and driving the speaking NPC's body and portrait
 * animations. StartMessage loads message 0 and the speaking NPC. Update then types letters on a
 * timer, and once a message is fully shown it either counts down postPauseTime or waits for Space,
 * Return, left mouse or E before calling Read. Read moves to the next message or, after the last
 * one, unfreezes the player, hides the box and ends the NPC's dialogue. A message can hand the
 * whole list, index and speaking NPC to another MessageBox, which carries on while this one
 * deactivates. Update indexes messages every frame, so a message list must be set before the
 * component updates.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Expects child 0 to be the container, holding the TextMesh at index 0, the background
/// SpriteRenderer at 1, the house overlay TextMesh at 2 and the portrait holder at 4.
/// </summary>
public class MessageBox : MonoBehaviour
{
    private TextMesh mTextMesh;
    private Transform mTextContainer;
    /// <summary>
    /// Index into messages. It is public so another box can set it to one below the next message
    /// and then call Read, which increments it first.
    /// </summary>
    public int currentMessage;
    /// <summary>
    /// True while letters are still being typed; cleared in Update once the last character is
    /// printed.
    /// </summary>
    private bool isReading;
    private List<NPCMessage> messages;
    /// <summary>
    /// Seconds taken from the message's postPauseTime; counted down in Update after typing ends,
    /// and Read runs automatically once it reaches zero or below.
    /// </summary>
    private float messageDelay;
    /// <summary>
    /// Text typed so far; each tick appends one character of targetString and copies the result
    /// into the TextMesh.
    /// </summary>
    private string currentString;
    private GameObject player;
    private bool isEmpty;
    private bool isPrinting;
    private float currentTime;
    /// <summary>
    /// Index of the next character of targetString to print; it stops at the last index rather than
    /// moving past it.
    /// </summary>
    private int currentLetter;
    private int currentLineLength;
    /// <summary>
    /// Seconds between letters; reloaded from readSpeed for each message and set to 0.01 while
    /// Space is held during typing.
    /// </summary>
    private float printTime = .025f;
    [SerializeField] int sortOrder = 1000;
    [SerializeField] string sortingOrderName = "Overlay";
    /// <summary>
    /// Per-line character limit that FixLines wraps at; also returned by GetMax.
    /// </summary>
    [SerializeField] int maxLineCount = 32;
    /// <summary>
    /// When true, a blip still playing is stopped before the next one starts.
    /// </summary>
    [SerializeField] bool soundShouldInterrupt = true;
    /// <summary>
    /// Full text of the current message after FixLines has inserted line breaks.
    /// </summary>
    private string targetString;
    private bool isBuddy;
    private bool isObject;
    [SerializeField] AudioClip textSound;
    private GameObject speakingNPC;
    /// <summary>
    /// Second TextMesh drawn at the same sorting order, which Update fills with only the word
    /// "house" at the positions it has in the message.
    /// </summary>
    private TextMesh mHouseTextMesh;
    [SerializeField] private bool isNPC;
    /// <summary>
    /// Object carrying a MessageWaiter, shown when a finished message must wait for input.
    /// </summary>
    [SerializeField] public GameObject messageWaiter;
    /// <summary>
    /// When set, NPC body animations are started on this Animator instead of the NPC's own.
    /// </summary>
    [SerializeField]
    private Animator forcedAnimator;
    /// <summary>
    /// Portrait Animator set in the inspector; when present, Start attaches it to the box and the
    /// talk and idle triggers go to it instead of through the NPC.
    /// </summary>
    [SerializeField] private Animator specificPortrait;
    private GameObject currentPortrait;
    public bool usesCharacterPortrait;
    public bool conversationFrozen;
    /// <summary>
    /// Extra strips added above the background for messages longer than three lines; the strips
    /// from the previous call are destroyed on each AutoResizeBox call.
    /// </summary>
    private List<GameObject> boxToppers;
    /// <summary>
    /// Static, so one strip sprite is shared by every MessageBox once it has been built.
    /// </summary>
    private static Sprite boxTopperSprite;

    /// <summary>
    /// Vector3.zero means the text's starting local position has not been captured yet.
    /// </summary>
    private Vector3 originalTextPos = Vector3.zero;
    private bool containsHouse;

    /// <summary>
    /// Counts printed letters for the blip sound. It starts at 3, so the first letter plays; then
    /// the count runs 0, 1, 2 and plays again, so letters 0, 3, 6 and so on get a sound.
    /// </summary>
    private int pitchIndex = 3;

    /// <summary>
    /// Layout picked in AutoResizeBox from the background's name.
    /// </summary>
    enum BoxType
    {
        DescriptionBox,
        Ch3CharacterBox,
        None
    }

    /// <summary>
    /// Ends the conversation at once with the same teardown Read performs after the last message.
    /// The player type is checked as a Player2_5D component on player, then Player3D, then
    /// Player2D.
    /// </summary>
    public void Stop()
    {
        containsHouse = false;
        isReading = false;
        isPrinting = false;
        // The whole unfreeze block needs both a player and a speaking NPC, and it is skipped for
        // NPCs with ignoreFreeze; keepPlayerFrozen leaves a 2.5D or 2D player frozen.
        if (player != null && speakingNPC != null && !speakingNPC.GetComponent<NPC>().ignoreFreeze)
        {
            if (player.GetComponent<Player2_5D>() != null)
            {
                if (speakingNPC != null && !speakingNPC.GetComponent<NPC>().keepPlayerFrozen)
                {
                    player.GetComponent<Player2_5D>().UnfreezePlayer();
                    // A fake 2.5D player, when present, is unfrozen together with the real one.
                    if (Player2_5D.fakePlayer != null)
                    {
                        Player2_5D.fakePlayer.UnfreezePlayer();
                    }
                }
                else if (speakingNPC == null)
                {
                    player.GetComponent<Player2_5D>().UnfreezePlayer();
                    if (Player2_5D.fakePlayer != null)
                    {
                        Player2_5D.fakePlayer.UnfreezePlayer();
                    }
                }
            }
            else if (Player3D.player != null)
            {
                Player3D.UnFreeze();
            }
            else if (speakingNPC != null && !speakingNPC.GetComponent<NPC>().keepPlayerFrozen)
            {
                player.GetComponent<Player2D>().UnfreezePlayer();
            }
            else if (speakingNPC == null)
            {
                player.GetComponent<Player2D>().UnfreezePlayer();
            }
        }
        Hide();
        if (mTextMesh != null)
        {
            mTextMesh.text = string.Empty;
        }
        if (mHouseTextMesh != null)
        {
            mHouseTextMesh.text = string.Empty;
        }
        // Resets the NPC so it can start another dialogue, then drops the reference so Update and
        // Read stop driving it.
        if (speakingNPC != null)
        {
            speakingNPC.GetComponent<NPC>().initiated = false;
            speakingNPC.GetComponent<NPC>().SetToDefaultAnimation();
            speakingNPC.GetComponent<NPC>().EndDialogue();
            speakingNPC = null;
        }
    }

    public int GetMax()
    {
        return maxLineCount;
    }

    public string GetCurrentString()
    {
        return currentString;
    }

    /// <summary>
    /// Writes straight to the TextMesh without touching currentString, so the next typed letter
    /// replaces this text with currentString.
    /// </summary>
    public void SetText(string text)
    {
        mTextMesh.text = text;
    }

    /// <summary>
    /// Picks the player in the order 2D, 2.5D, 3D; the last one that exists wins. It also caches
    /// the text meshes and puts them one sorting order above sortOrder.
    /// </summary>
    void Start()
    {
        if (Player2D.player != null)
        {
            player = Player2D.player.gameObject;
        }
        if (Player2_5D.player != null)
        {
            player = Player2_5D.player.gameObject;
        }
        if (Player3D.player != null)
        {
            player = Player3D.player.gameObject;
        }
        mTextContainer = transform.GetChild(0);
        mTextContainer.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = sortingOrderName;
        mTextMesh = mTextContainer.GetChild(0).GetComponent<TextMesh>();
        mTextMesh.GetComponent<Renderer>().sortingLayerName = sortingOrderName;
        mTextMesh.GetComponent<Renderer>().sortingOrder = sortOrder + 1;

        mHouseTextMesh = transform.GetChild(0).GetChild(2).GetComponent<TextMesh>();
        // The house overlay starts hidden; Update still writes its text while a message contains
        // "house".
        mHouseTextMesh.gameObject.SetActive(false);
        mHouseTextMesh.GetComponent<Renderer>().sortingLayerName = sortingOrderName;
        mHouseTextMesh.GetComponent<Renderer>().sortingOrder = sortOrder + 1;

        // With a fixed portrait, the box is parented to the main camera at a fixed local offset
        // and scale, so it follows the view.
        if (specificPortrait != null)
        {
            this.transform.parent = Camera.main.transform;
            this.transform.localPosition = new Vector3(-.9f, 1.28f, 12f);
            this.transform.localScale = new Vector3(1.36f, 1.54f, 1.54f);
            SetCharacterPortrait(specificPortrait.gameObject);
        }

        // The blip AudioSource is switched off during the final fight once a battle has started;
        // Update then skips PlayOneShot because it checks enabled.
        if (ThemBattleController.isFinalFight && EncounterController.BattleInitiated)
        {
            this.GetComponent<AudioSource>().enabled = false;
        }

    }

    /// <summary>
    /// Grows the background upward by one strip for each line beyond three and raises the text to
    /// match. It only runs in scenes with build index 0 to 3. Example, description box with 5
    /// lines: 2 strips at local y 0.56 and 0.76, text y from -2.35 to -2.35 + 2 * 0.275 = -1.8. A
    /// character box with 5 lines gets one more strip, 3 in all, text y -0.22 + 3 * 0.255 = 0.545,
    /// and its first child rises to y 0.645.
    /// </summary>
    void AutoResizeBox(int totalLineCount)
    {
        if (SceneManager.GetActiveScene().buildIndex > 3)
            return;
        BoxType boxType = BoxType.None;
        mTextContainer = transform.GetChild(0);
        mTextContainer.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = sortingOrderName;
        mTextMesh = mTextContainer.GetChild(0).GetComponent<TextMesh>();

        float increasePerLine = 0f;

        // Captured only once, so later resizes always start from the unresized position instead of
        // adding to a raised one.
        if (originalTextPos == Vector3.zero)
        {
            originalTextPos = GetTextObject().transform.localPosition;
        }

        Vector3 textPos = originalTextPos;

        Transform background = FindChatBoxBackground(this.transform);

        // Old strips are destroyed before any new ones are built; the list itself is replaced only
        // when more than three lines need strips.
        if (boxToppers != null)
        {
            foreach (GameObject b in boxToppers)
            {
                GameObject.Destroy(b);
            }
        }

        // With no background found, the text is put back at its original position and no strips
        // are made.
        if (background == null)
        {
            GetTextObject().transform.localPosition = originalTextPos;
            return;
        }

        // A name containing "Description" picks the description layout; any other matching
        // background is treated as a character box.
        if (background.name.Contains("Description"))
        {
            boxType = BoxType.DescriptionBox;
        }
        else
        {
            boxType = BoxType.Ch3CharacterBox;
        }

        Vector3 charInPos = Vector3.zero;
        if (boxType == BoxType.DescriptionBox)
        {
            textPos.y = -2.35f;
            increasePerLine = .275f;
        }
        else if (boxType == BoxType.Ch3CharacterBox)
        {
            textPos.y = -0.22f;
            increasePerLine = .255f;
            // The background's first child is dropped to y 0, then raised 0.215 for every added
            // strip so it stays above the growing box.
            charInPos = background.transform.GetChild(0).transform.localPosition;
            charInPos.y = 0f;
            background.transform.GetChild(0).transform.localPosition = charInPos;
        }

        // Strips sort above the background, each one order higher than the one before it.
        int originalSortOrder = background.GetComponent<SpriteRenderer>().sortingOrder + 1;

        if (totalLineCount > 3)
        {
            boxToppers = new List<GameObject>();
            int linesAbove = totalLineCount - 3;
            if (boxType == BoxType.Ch3CharacterBox)
            {
                // Character boxes get one extra strip, so their growth starts at three lines
                // instead of four.
                linesAbove++;
            }

            // First strip sits at local y 0.56, each next one 0.2 higher.
            float linePos = .56f;
            for (int i = 0; i < linesAbove; i++)
            {
                textPos.y += increasePerLine;
                GameObject boxTopper = new GameObject();
                boxTopper.transform.parent = background;
                boxTopper.transform.localPosition = new Vector3(0, linePos, 0);
                boxTopper.transform.localScale = new Vector3(1, 1, 1);
                boxTopper.AddComponent<SpriteRenderer>();
                boxTopper.GetComponent<SpriteRenderer>().sortingOrder = originalSortOrder;
                originalSortOrder++;
                boxTopper.GetComponent<SpriteRenderer>().sortingLayerName = background.GetComponent<SpriteRenderer>().sortingLayerName;

                boxTopper.GetComponent<SpriteRenderer>().sprite = GetBoxTopperSprite(background.GetComponent<SpriteRenderer>().sprite);


                boxToppers.Add(boxTopper);
                linePos += .2f;
                if (boxType == BoxType.Ch3CharacterBox)
                {
                    charInPos.y += .215f;
                    background.transform.GetChild(0).transform.localPosition = charInPos;

                }
            }

        }
        GetTextObject().transform.localPosition = textPos;
    }

    /// <summary>
    /// Builds a strip from the top 8 pixel rows of the texture, full width, centred pivot, 25
    /// pixels per unit, so 0.32 units tall and overlapping the 0.2 step between strips. After the
    /// first call the cached sprite is returned and the argument is ignored.
    /// </summary>
    private Sprite GetBoxTopperSprite(Sprite chatBoxSprite)
    {
        if (boxTopperSprite != null)
        {
            return boxTopperSprite;
        }
        boxTopperSprite = Sprite.Create(chatBoxSprite.texture, new Rect(0, chatBoxSprite.texture.height - 8, chatBoxSprite.texture.width, 8), new Vector2(.5f, .5f), 25);
        return boxTopperSprite;
    }

    /// <summary>
    /// Depth-first, parent before children: returns the first descendant whose name contains "Box"
    /// and whose parent is named "Container", or null.
    /// </summary>
    private Transform FindChatBoxBackground(Transform parent)
    {
        foreach (Transform child in parent)
        {
            if (child.name.Contains("Box") && child.parent.name == "Container")
            {
                return child;
            }
            Transform found = FindChatBoxBackground(child);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Depth-first search for a descendant named exactly "NameTag"; null if none.
    /// </summary>
    private Transform FindNameTag(Transform parent)
    {
        foreach (Transform child in parent)
        {
            if (child.name == "NameTag")
            {
                return child;
            }
            Transform found = FindNameTag(child);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Swaps the text being typed without resetting currentLetter, so typing continues from the
    /// same index in the new string.
    /// </summary>
    public void OverwriteTargetString(string newTarget)
    {
        targetString = newTarget;
    }

    public GameObject GetTextObject()
    {
        return mTextMesh.gameObject;
    }

    void Update()
    {
        // Volume is copied every frame, so changes to the dialogue volume apply mid-message.
        this.GetComponent<AudioSource>().volume = SoundVolumeManager.DialougeVolume;

        // && binds before ||: this runs when the game is not paused, or when the NPC has
        // ignorePause, and in both cases only if the current message has no event. While a message
        // with an event is current, typing, the delay and input are all skipped.
        if (!PauseController_2D.paused && messages[currentMessage].eventToPerform == null || speakingNPC != null && speakingNPC.GetComponent<NPC>().ignorePause && messages[currentMessage].eventToPerform == null)
        {
            if (isReading && !isEmpty)
            {
                currentTime -= Time.deltaTime;
                // At most one letter is printed per frame, even when a frame lasts longer than
                // printTime.
                if (currentTime <= 0)
                {
                    pitchIndex++;
                    if (pitchIndex > 2)
                    {
                        if (this.GetComponent<AudioSource>().isPlaying && soundShouldInterrupt)
                        {
                            this.GetComponent<AudioSource>().Stop();
                        }
                        // Pitch comes from the speaking NPC and depends on the buddy and object
                        // flags, so a speaking NPC must be set while typing.
                        this.GetComponent<AudioSource>().pitch = speakingNPC.GetComponent<NPC>().GetRandomPitch(isBuddy, isObject);
                        if (this.GetComponent<AudioSource>().enabled)
                            this.GetComponent<AudioSource>().PlayOneShot(textSound);
                        pitchIndex = 0;
                    }
                    currentString += targetString.ToCharArray()[currentLetter];
                    mTextMesh.text = currentString;
                    // Not the last character yet: advance. On the last character, the else branch
                    // finishes the message instead.
                    if (currentLetter < targetString.Length - 1)
                    {
                        currentLetter++;
                        currentLineLength++;
                        // Each letter re-fires the portrait talk trigger and clears idle, keeping
                        // the portrait talking until the message ends.
                        if (usesCharacterPortrait)
                        {
                            if (specificPortrait != null)
                            {
                                if (!specificPortrait.gameObject.activeInHierarchy)
                                {
                                    specificPortrait.gameObject.SetActive(true);
                                }
                                specificPortrait.ResetTrigger(messages[currentMessage].portraitIdleAnimation);
                                specificPortrait.SetTrigger(messages[currentMessage].portraitTalkAnimation);
                            }
                            else
                            {
                                speakingNPC.GetComponent<NPC>().StartPortraitAnimation(messages[currentMessage].portraitTalkAnimation, messages[currentMessage].portraitIdleAnimation);
                            }
                        }

                    }
                    else
                    {
                        // Message fully typed: the NPC and portrait go back to the message's idle
                        // triggers.
                        speakingNPC.GetComponent<NPC>().ResetPitchIndex();
                        if (forcedAnimator != null)
                        {
                            speakingNPC.GetComponent<NPC>().StartAnimation(messages[currentMessage].idleTrigger, forcedAnimator);
                        }
                        else
                        {
                            speakingNPC.GetComponent<NPC>().StartAnimation(messages[currentMessage].idleTrigger);
                        }
                        if (usesCharacterPortrait)
                        {
                            if (specificPortrait != null)
                            {
                                specificPortrait.ResetTrigger(messages[currentMessage].portraitTalkAnimation);
                                specificPortrait.SetTrigger(messages[currentMessage].portraitIdleAnimation);
                            }
                            else
                            {
                                speakingNPC.GetComponent<NPC>().StartPortraitAnimation(messages[currentMessage].portraitIdleAnimation, messages[currentMessage].portraitTalkAnimation);
                            }
                        }
                        isReading = false;
                        // Shows the waiter when there is no delay, or when the message is not
                        // empty, the NPC does not have ignoreForcedPause and the 2D player is
                        // frozen, or the same with a frozen 2.5D player, no battle started and the
                        // "ChapterEndingReady" pref not equal to 1.
                        if (messageWaiter != null && messageDelay == 0 || (!messages[currentMessage].isEmpty && !speakingNPC.GetComponent<NPC>().ignoreForcedPause && messageWaiter != null && Player2D.player != null && Player2D.player.Frozen() || (!messages[currentMessage].isEmpty && !speakingNPC.GetComponent<NPC>().ignoreForcedPause && messageWaiter != null && Player2_5D.player != null && Player2_5D.player.Frozen() && !EncounterController.BattleInitiated && ZPlayerPrefs.GetInt("ChapterEndingReady") != 1)))
                        {
                            // Zeroing the delay cancels the postPauseTime countdown, so the box
                            // waits for input instead of moving on by itself.
                            messageDelay = 0;
                            messageWaiter.GetComponent<MessageWaiter>().Reset();
                            messageWaiter.SetActive(true);
                        }
                    }
                    currentTime = printTime;
                }
                // Holding Space only speeds up typing; it cannot skip to the next message, because
                // the input branch below is not reached while reading.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    printTime = .01f;
                }
                else if (Input.GetKeyUp(KeyCode.Space))
                {
                    printTime = messages[currentMessage].readSpeed;
                }
            }
            else if (messageDelay > 0 || isEmpty)
            {
                messageDelay -= Time.deltaTime;
                if (messageDelay <= 0)
                {
                    Read();
                }
            }
            else if ((this.transform.GetChild(0).gameObject.activeInHierarchy && UnityEngine.Input.GetKeyDown(KeyCode.Space)) || (this.transform.GetChild(0).gameObject.activeInHierarchy && Input.GetKeyDown(KeyCode.Return)) || (this.transform.GetChild(0).gameObject.activeInHierarchy && Input.GetMouseButtonDown(0)) || (this.transform.GetChild(0).gameObject.activeInHierarchy && Input.GetKeyDown(KeyCode.E)))
            {
                if (conversationFrozen)
                {
                    return;
                }
                if (messageWaiter != null)
                {
                    messageWaiter.SetActive(false);
                }
                Read();
                // Read has already moved currentMessage on, so this tests the message that is now
                // showing.
                if (messages[currentMessage].text.Contains("house"))
                {
                    containsHouse = true;
                }
                else
                {
                    containsHouse = false;
                }

            }
            // Builds a string as long as targetString with spaces everywhere except words equal to
            // "house" once dots are removed, copying each separator from targetString. Example, "a
            // house. " gives "  house  ". Its first currentLetter characters are shown, so the
            // overlay keeps pace with the typing.
            if (containsHouse)
            {
                string[] splitString = targetString.Split(' ', '\n');
                string houseString = string.Empty;
                foreach (string a in splitString)
                {
                    if (a.Replace(".", string.Empty) == "house")
                    {
                        houseString += a.Replace('.', ' ');
                    }
                    else
                    {
                        foreach (char w in a)
                        {
                            houseString += " ";
                        }
                    }
                    if (houseString.Length < targetString.Length)
                    {
                        houseString += targetString[houseString.Length];
                    }
                }
                mHouseTextMesh.text = houseString.Substring(0, currentLetter);
            }
        }
    }

    public NPC GetSpeakingNPC()
    {
        if (speakingNPC != null && speakingNPC.GetComponent<NPC>() != null)
        {
            return speakingNPC.GetComponent<NPC>();
        }
        return null;
    }

    /// <summary>
    /// Moves to the next message, or ends the conversation after the last one. Resetting pitchIndex
    /// to 3 makes the first letter of the new message play a blip.
    /// </summary>
    public void Read()
    {
        pitchIndex = 3;
        // Looping NPCs wrap around; since the else branch increments right after, with three
        // messages currentMessage goes 2, then 0, then 1, so the loop resumes at message 1.
        if (speakingNPC != null && speakingNPC.GetComponent<NPC>().Loop && currentMessage >= messages.Count - 1)
        {
            currentMessage = 0;
        }
        // Past the last message: same teardown as Stop, except that a 3D player also stays frozen
        // when the NPC has keepPlayerFrozen.
        if (currentMessage >= messages.Count - 1)
        {
            containsHouse = false;
            isReading = false;
            isPrinting = false;
            if (player != null && speakingNPC != null && !speakingNPC.GetComponent<NPC>().ignoreFreeze)
            {
                if (Player2_5D.player != null)
                {
                    if (speakingNPC != null && !speakingNPC.GetComponent<NPC>().keepPlayerFrozen)
                    {
                        Player2_5D.player.UnfreezePlayer();
                        if(Player2_5D.fakePlayer != null)
                        {
                            Player2_5D.fakePlayer.UnfreezePlayer();
                        }
                    }
                    else if (speakingNPC == null)
                    {
                        player.GetComponent<Player2_5D>().UnfreezePlayer();
                        if (Player2_5D.fakePlayer != null)
                        {
                            Player2_5D.fakePlayer.UnfreezePlayer();
                        }
                    }
                }
                else if (Player3D.player != null)
                {
                    if (speakingNPC != null && !speakingNPC.GetComponent<NPC>().keepPlayerFrozen)
                    {
                        Player3D.UnFreeze();
                    }
                    else if (speakingNPC == null)
                    {
                        Player3D.UnFreeze();
                    }
                }
                else if (speakingNPC != null && !speakingNPC.GetComponent<NPC>().keepPlayerFrozen)
                {
                    player.GetComponent<Player2D>().UnfreezePlayer();
                }
                else if (speakingNPC == null)
                {
                    player.GetComponent<Player2D>().UnfreezePlayer();
                }
            }
            Hide();
            if (mTextMesh != null)
            {
                mTextMesh.text = string.Empty;
            }
            if (mHouseTextMesh != null)
            {
                mHouseTextMesh.text = string.Empty;
            }
            if (speakingNPC != null)
            {
                speakingNPC.GetComponent<NPC>().initiated = false;
                speakingNPC.GetComponent<NPC>().SetToDefaultAnimation();
                speakingNPC.GetComponent<NPC>().EndDialogue();
                speakingNPC = null;
            }
        }
        else
        {
            isPrinting = true;
            isReading = true;
            currentMessage++;
            if (messages[currentMessage].text.Contains("house"))
            {
                containsHouse = true;
            }
            else
            {
                containsHouse = false;
            }
            // Hand-off: the other box receives the list, the speaking NPC and the index minus one,
            // because its Read increments before reading. The NPC becomes the other box's parent
            // when that parent has an NPC component.
            if (messages[currentMessage].specificMessageBox != null && messages[currentMessage].specificMessageBox != this)
            {
                if (messages[currentMessage].specificMessageBox.transform.parent.gameObject.GetComponent<NPC>() != null)
                {
                    speakingNPC = messages[currentMessage].specificMessageBox.transform.parent.gameObject;
                }
                messages[currentMessage].specificMessageBox.gameObject.SetActive(true);
                messages[currentMessage].specificMessageBox.speakingNPC = speakingNPC;
                messages[currentMessage].specificMessageBox.messages = messages;
                messages[currentMessage].specificMessageBox.currentMessage = currentMessage - 1;
                messages[currentMessage].specificMessageBox.Read();
                isReading = false;
                isPrinting = false;
                if (mTextMesh != null)
                {
                    mTextMesh.text = string.Empty;
                }
                // This box deactivates itself, so its Update stops and the other box drives the
                // conversation.
                this.gameObject.SetActive(false);
                return;
            }
            targetString = messages[currentMessage].text;
            messageDelay = messages[currentMessage].postPauseTime;
            printTime = messages[currentMessage].readSpeed;
            isBuddy = messages[currentMessage].isBuddy;
            isObject = messages[currentMessage].isObject;
            // Object messages with a read speed of 0 fall back to 0.025 seconds per letter.
            if (isObject && printTime == 0)
                printTime = .025f;
            isEmpty = messages[currentMessage].isEmpty;

            FixLines();

            // Messages whose event is an Event_PromptDecision keep the previous text on screen;
            // all others start from empty.
            if (messages[currentMessage].eventToPerform == null ||messages[currentMessage].eventToPerform != null && messages[currentMessage].eventToPerform.GetType() != typeof(Event_PromptDecision))
            {
                currentString = string.Empty;
                if (mTextMesh != null)
                {
                    mTextMesh.text = currentString;
                }
            }
            currentLetter = 0;
            currentTime = printTime;
            currentLineLength = 0;
            // The container is shown only for non-empty messages without an event; otherwise it
            // stays hidden, which also blocks input in Update.
            if (!isEmpty && messages[currentMessage].eventToPerform == null)
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }

            if (speakingNPC != null)
            {
                // Keeps the NPC's own message counter in step with currentMessage.
                speakingNPC.GetComponent<NPC>().IncreaseCurrentMessage();
                if (forcedAnimator != null)
                {
                    speakingNPC.GetComponent<NPC>().StartAnimation(messages[currentMessage].animationTrigger, forcedAnimator);
                }
                else
                {
                    speakingNPC.GetComponent<NPC>().StartAnimation(messages[currentMessage].animationTrigger);
                }
                if (usesCharacterPortrait)
                {
                    if (specificPortrait != null)
                    {
                        if (!specificPortrait.gameObject.activeInHierarchy)
                        {
                            specificPortrait.gameObject.SetActive(true);
                        }
                        specificPortrait.ResetTrigger(messages[currentMessage].portraitIdleAnimation);
                        specificPortrait.SetTrigger(messages[currentMessage].portraitTalkAnimation);
                    }
                    else
                    {
                        speakingNPC.GetComponent<NPC>().StartPortraitAnimation(messages[currentMessage].portraitTalkAnimation, messages[currentMessage].portraitIdleAnimation);
                    }
                }
            }
            // The event runs after text, animation and portrait setup for the message.
            if (messages[currentMessage].eventToPerform != null)
            {
                messages[currentMessage].eventToPerform.DoEvent();
            }
            // Narrator and encounter backgrounds are drawn in colour for buddy lines and in black
            // and white for all others.
            if (gameObject.name == "NarratorBox" || gameObject.name == "EncounterBox")
            {
                if (isBuddy)
                {
                    if (transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>() != null)
                    {
                        transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().blackAndWhite = false;
                        transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().UpdateSprite();
                    }
                }
                else
                {
                    if (transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>() != null)
                    {
                        transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().blackAndWhite = true;
                        transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().UpdateSprite();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Greedy word wrap on spaces only. When adding a word pushes a line past maxLineCount, the
    /// word is removed, a line break is inserted and the word is retried on the new line. Example,
    /// limit 10, "the quick brown fox" gives "the quick\nbrown fox " with a trailing space. Because
    /// of that space, an empty message still yields one character to type.
    /// </summary>
    void FixLines()
    {
        if (messages[currentMessage].eventToPerform != null)
        {
            return;
        }
        string[] splitString = targetString.Split(new char[] { ' ' });
        string resultString = string.Empty;
        int lineLength = 0;
        int lineCount = 0;
        for (int i = 0; i < splitString.Length; i++)
        {
            string currentWord = splitString[i];
            resultString += currentWord;
            lineLength += currentWord.Length;
            // The second test lets a single word longer than the limit sit alone on its line
            // instead of being retried forever.
            if (lineLength > maxLineCount && lineLength > currentWord.Length)
            {
                i--;
                // The last space is the one just before the current word, so this removes the word
                // along with that space.
                resultString = resultString.Remove(resultString.LastIndexOf(" "));
                resultString += '\n';
                lineCount++;
                lineLength = 0;
            }
            else
            {
                resultString += ' ';
                lineLength++;
            }
        }
        targetString = resultString;
    }

    /// <summary>
    /// Starts a conversation at message 0 for the given NPC object. currentTime is set before
    /// printTime is reloaded, so the first letter waits for the previous printTime.
    /// </summary>
    public void StartMessage(List<NPCMessage> newMessages, GameObject npc)
    {
        pitchIndex = 3;
        messages = newMessages;
        isReading = true;
        currentMessage = 0;
        currentTime = printTime;
        currentLetter = 0;
        currentString = string.Empty;
        currentLineLength = 0;
        targetString = messages[currentMessage].text;
        messageDelay = messages[currentMessage].postPauseTime;
        printTime = messages[currentMessage].readSpeed;
        isBuddy = messages[currentMessage].isBuddy;
        isObject = messages[currentMessage].isObject;
        // The sprite grabber is disabled and then updated by hand, so the black-and-white choice
        // made here is the one shown.
        if (gameObject.name == "NarratorBox" || gameObject.name == "EncounterBox")
        {
            if (transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>() != null)
            {
                transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().enabled = false;
            }
            if (isBuddy)
            {
                if (transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>() != null)
                {
                    transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().blackAndWhite = false;
                    transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().UpdateSprite();
                }
            }
            else
            {   
                if (transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>() != null)
                {
                    transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().blackAndWhite = true;
                    transform.GetChild(0).GetChild(1).GetComponent<EnvironmentSpriteGrabber>().UpdateSprite();
                }
            }
        }
        // Hand-off on the first message: the target box starts at index -1 so its Read moves to 0.
        // This box deactivates itself, and this is the only place in the class that freezes the
        // player.
        if (messages[currentMessage].specificMessageBox != null && messages[currentMessage].specificMessageBox != this)
        {
            if (messages[currentMessage].specificMessageBox.transform.parent.gameObject.GetComponent<NPC>() != null)
            {
                speakingNPC = messages[currentMessage].specificMessageBox.transform.parent.gameObject;
            }
            else
            {
                speakingNPC = npc;
            }
            messages[currentMessage].specificMessageBox.gameObject.SetActive(true);
            messages[currentMessage].specificMessageBox.speakingNPC = speakingNPC;
            messages[currentMessage].specificMessageBox.messages = messages;
            messages[currentMessage].specificMessageBox.currentMessage = currentMessage - 1;
            messages[currentMessage].specificMessageBox.Read();
            isReading = false;
            isPrinting = false;
            if (mTextMesh != null)
            {
                mTextMesh.text = string.Empty;
            }
            this.gameObject.SetActive(false);
            // The speaking NPC must exist here: it is the other box's parent NPC or the npc
            // argument.
            if (!speakingNPC.GetComponent<NPC>().ignoreFreeze)
            {
                if (Player2D.player != null)
                {
                    Player2D.player.FreezePlayer();
                }
                if (Player2_5D.player != null)
                {
                    Player2_5D.player.FreezePlayer();
                }
                if (Player3D.player != null)
                {
                    Player3D.Freeze();
                }
            }
            return;
        }
        if (isObject && printTime == 0)
            printTime = .025f;
        isEmpty = messages[currentMessage].isEmpty;

        FixLines();

        // Set after FixLines and before the animation calls, which need it to be non-null.
        speakingNPC = npc;

        if (!isEmpty)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
        if (forcedAnimator != null)
        {
            speakingNPC.GetComponent<NPC>().StartAnimation(newMessages[currentMessage].animationTrigger, forcedAnimator);
        }
        else
        {
            speakingNPC.GetComponent<NPC>().StartAnimation(newMessages[currentMessage].animationTrigger);
        }
        if (usesCharacterPortrait)
        {
            if (specificPortrait != null)
            {
                if (!specificPortrait.gameObject.activeInHierarchy)
                {
                    specificPortrait.gameObject.SetActive(true);
                }
                specificPortrait.ResetTrigger(messages[currentMessage].portraitIdleAnimation);
                specificPortrait.SetTrigger(messages[currentMessage].portraitTalkAnimation);
            }
            else
            {
                speakingNPC.GetComponent<NPC>().StartPortraitAnimation(messages[currentMessage].portraitTalkAnimation, messages[currentMessage].portraitIdleAnimation);
            }
        }

        if (messages[currentMessage].eventToPerform != null)
        {
            messages[currentMessage].eventToPerform.DoEvent();
        }
        // Portrait layouts move the text to a fixed spot beside the portrait.
        if (usesCharacterPortrait)
        {
            mTextContainer = transform.GetChild(0);
            mTextContainer.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = sortingOrderName;
            mTextMesh = mTextContainer.GetChild(0).GetComponent<TextMesh>();
            mTextMesh.transform.localPosition = new Vector3(-.94f, -2.29f, .821f);
        }

    }

    /// <summary>
    /// Hiding the container also stops Update from accepting the advance keys.
    /// </summary>
    void Hide()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates the previous portrait when it is a different one, then puts the holder at child
    /// 4 of the container at a fixed position and scale. The new portrait is parented to the holder
    /// with zero offset and unit scale, then activated.
    /// </summary>
    public void SetCharacterPortrait(GameObject portrait)
    {
        if (currentPortrait != null && currentPortrait.activeInHierarchy && portrait != currentPortrait)
        {
            currentPortrait.SetActive(false);
        }
        currentPortrait = portrait;


        Vector3 pos = new Vector3(-1.65f, -3.44f, 1f);
        Vector3 scale = new Vector3(1.08f, 1.08f, 1.08f);

        transform.GetChild(0).GetChild(4).localPosition = pos;
        transform.GetChild(0).GetChild(4).localScale = scale;
        portrait.transform.parent = transform.GetChild(0).GetChild(4);
        portrait.transform.localPosition = Vector3.zero; ;
        portrait.transform.localScale = new Vector3(1, 1, 1);
        portrait.gameObject.SetActive(true);
    }    
}
