/*
 * Runs one character's conversation. It keeps a list of NPCMessage entries and fills
 * player-specific placeholders in their text from saved values. It then hands the list to a
 * MessageBox for display and switches Animator triggers and voice pitches as lines play. Saved
 * player values are read once into static fields that every NPC and NPCDialougeCustomizer share,
 * guarded by loadedData. When an NPCDialougeCustomizer sits on the same object, InitiateDialouge
 * lets it swap in the chain chosen by the saved dialogue ID before the list reaches the message
 * box. EndDialogue hides the box, restores its parent and, if flagged, destroys or disables the
 * character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NPC : MonoBehaviour
{
    /// <summary>
    /// Set only by Localize; until then it holds the enum's first value, StaticInteraction, which
    /// GetLocalizationType returns.
    /// </summary>
    private NPCType myType;
    public enum NPCType { StaticInteraction,TriggerInteraction,None};

    [Header("NPC Dialogue Customization")]
    public bool usesAnimations;
    public bool usesPlayerPrefs;
    [SerializeField]
    private List<NPCMessage> npcDialouge;

    [Header("NPC Pitch Customization")]
    public float[] voicePitches;
    [SerializeField]
    private bool sequentialPitch;
    /// <summary>
    /// Position in voicePitches used when sequentialPitch is on; StartAnimation and ResetPitchIndex
    /// put it back to 0, so each animation change restarts the pitch cycle.
    /// </summary>
    private int currentPitchIndex;

    [Header("Message Box Setup")]
    public GameObject MessageBoxObject;
    /// <summary>
    /// MessageBox cached from MessageBoxObject in Start and InitiateDialouge, or replaced through
    /// SetNPCMessageBox.
    /// </summary>
    MessageBox npcMessageBox;
    /// <summary>
    /// Last trigger StartAnimation fired; comparing against it keeps the same trigger from being
    /// set twice in a row.
    /// </summary>
    string currentAnimationTrigger;
    public string defaultTrigger="default";
    public bool initiated;
    public bool locked;
    public bool ignoreFreeze;
    public bool ignoreInitiation;
    public bool forceOverride;
    /// <summary>
    /// This component's own index into npcDialouge, reset to 0 in Start and on each initiation;
    /// StartAnimation reads it to find the current message's box animator. It is separate from
    /// npcMessageBox.currentMessage, which SetToDefaultAnimation and Update check.
    /// </summary>
    int currentMessage;
  
    public bool Loop;

    /// <summary>
    /// Static and shared by every NPC instance, so the first NPC or customizer to need the names
    /// pays for LoadData and the rest reuse the static strings below.
    /// </summary>
    public static bool loadedData;
    public static string playerName;
    public static string buddyName;
    public static string colorName;
    public static string animal;
    public static string animalName;
    public static string season;
    public static string greeting;
    public static string friendName;
    public static string bimmySong;


    public bool ignoreForcedPause;

    public bool destroyAfter;
    public bool disableAfter;
    public bool keepPlayerFrozen;
    /// <summary>
    /// Parent of the message box before UpdatePortraitPos moves it under the camera; EndDialogue
    /// puts the box back here.
    /// </summary>
    Transform originalParent;

    [SerializeField]
    private GameObject characterPortrait;
    /// <summary>
    /// While true, Update waits for the current animator state to reach its last frame before
    /// switching to defaultTrigger.
    /// </summary>
    bool isSettingToDefault;

    public bool ignorePause;

    public string localizationKey;
    public NPCType GetLocalizationType()
    {
        return myType;
    }

    /// <summary>
    /// Fills the static personalization strings from ZPlayerPrefs. The song is read only when its
    /// key exists, so otherwise bimmySong keeps its earlier value, null at first. The greeting is
    /// stored lowercased.
    /// </summary>
    public static void LoadData()
    {
       
        SecureSaveSetup.Unlock();

        playerName = ZPlayerPrefs.GetString("Player_Name");
        buddyName = ZPlayerPrefs.GetString("Buddy_Name");
        colorName = ZPlayerPrefs.GetString("Player_Color");
        animal = ZPlayerPrefs.GetString("Player_Animal");
        animalName = ZPlayerPrefs.GetString("Animal_Name");
        season = ZPlayerPrefs.GetString("Player_Season");
        greeting = ZPlayerPrefs.GetString("Player_Greet").ToLower();

        friendName = ZPlayerPrefs.GetString("Player_Friend");

        if (ZPlayerPrefs.HasKey("Bimmy_Song"))
        {
            bimmySong = ZPlayerPrefs.GetString("Bimmy_Song");
        }
        loadedData = true;
    }
    private void OnEnable()
    {

        // Parsing runs on every enable, but replacements happen in place, so once a placeholder
        // has been filled, later enables find nothing left to replace for it.
        if (!loadedData)
        {
            LoadData();
        }
        
        ParsePlayerPrefs();
    }
    // Use this for initialization
    void Start()
    {

        npcMessageBox = MessageBoxObject.GetComponent<MessageBox>();
        currentAnimationTrigger = defaultTrigger;
        // Each message without its own box falls back to this NPC's box. A portrait talk or idle
        // animation left empty or "NONE" copies the body's animationTrigger or idleTrigger.
        foreach(NPCMessage msg in npcDialouge)
        {
            if (msg.specificMessageBox == null)
            {
                msg.specificMessageBox = MessageBoxObject.GetComponent<MessageBox>();
            }

            if (msg.portraitTalkAnimation.Equals("NONE") || msg.portraitTalkAnimation.Length==0)
            {
                msg.portraitTalkAnimation = msg.animationTrigger;
            }

            if (msg.portraitIdleAnimation.Equals("NONE") || msg.portraitIdleAnimation.Length == 0)
            {
                msg.portraitIdleAnimation = msg.idleTrigger;

            }

        }

        // With a customizer present, the saved chain ID is loaded from the key made of the object
        // name plus "_DialougeID".
        if (GetComponent<NPCDialougeCustomizer>() != null)
        {
            GetComponent<NPCDialougeCustomizer>().currentDialougeID = ZPlayerPrefs.GetInt(gameObject.name + "_DialougeID");

            // If defaultTrigger is still the literal "default", it takes the idle trigger of the
            // first message in the customizer's first chain; a first message with idleTrigger
            // "bob_idle" makes defaultTrigger "bob_idle".
            if (defaultTrigger == "default" && GetComponent<NPCDialougeCustomizer>() != null && GetComponent<NPCDialougeCustomizer>().dialougeList.Count > 0 && GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue.Count>0 && GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger != null)
            {
                defaultTrigger = GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
            }

        }

        currentMessage = 0;
       
    }
    public List<NPCMessage> GetDialogue()
    {
        return npcDialouge;
    }
    public int GetCurrentIndex()
    {
        return currentMessage;
    }
    // Update is called once per frame
    void Update()
    {

        if (isSettingToDefault)
        {
            // Prefers an Animator on this object, otherwise the one on the message box's parent.
            Animator anim = null;
            if (GetComponent<Animator>() != null)
            {
                anim = GetComponent<Animator>();
            }
            else if (MessageBoxObject.transform.parent.GetComponent<Animator>() != null)
            {
                anim = MessageBoxObject.transform.parent.GetComponent<Animator>();
            }
            // normalizedTime is wrapped by the clip length and then rounded to hundredths. The
            // switch fires only when that equals the rounded length minus 0.01: a 1.0 second clip
            // gives target 0.99, so the frame where current rounds to 0.99 starts defaultTrigger.
            float current = (anim.GetCurrentAnimatorStateInfo(0).normalizedTime % anim.GetCurrentAnimatorStateInfo(0).length);

            current = Mathf.Round(current * 100f) / 100f;
            float target = (Mathf.Round(anim.GetCurrentAnimatorStateInfo(0).length * 100f) / 100f) - 0.01f;
            if (current == target)
            {
                isSettingToDefault = false;

                StartAnimation(defaultTrigger);
                // Once the message box has moved past the last message, reaching the default pose
                // also ends the dialogue.
                if (npcMessageBox.currentMessage >= npcDialouge.Count)
                {

                    GetComponent<NPC>().EndDialogue();

                }


            }



        }


    }

    //Called by message boxes to kick start dialogue
    void StartDialougeFromAnimation()
    {

        InitiateDialouge();

    }

    //Called to initiate NPC dialogue
    public void InitiateDialouge(bool withItem=false,bool loadFromSave=true)
    {
        currentMessage = 0;
        if (!withItem && GetComponent<NPCDialougeCustomizer>() != null)
        {
            if (GetComponent<NPCDialougeCustomizer>().enabled)
            {
                if (loadFromSave)
                {
                    GetComponent<NPCDialougeCustomizer>().currentDialougeID = ZPlayerPrefs.GetInt(gameObject.name + "_DialougeID");
                }
                GetComponent<NPCDialougeCustomizer>().SetupDialogue();
            }
            
        }

        if (GetComponent<DisableObjectOnNPC>() != null)
        {
            // forceBuddy turns every message into a buddy line and disableBuddy clears the buddy
            // flag; in every case isObject ends false for all messages.
            foreach (NPCMessage msg in npcDialouge)
            {
                if (GetComponent<DisableObjectOnNPC>().forceBuddy)
                {
                    msg.isObject = false;
                    msg.isBuddy = true;
                }
                else if (GetComponent<DisableObjectOnNPC>().disableBuddy)
                {
                    msg.isBuddy = false;
                }
                msg.isObject = false;
            }
        }

        npcMessageBox = MessageBoxObject.GetComponent<MessageBox>();
        // The box is activated before StartMessage receives the list and this object.
        npcMessageBox.gameObject.SetActive(true);
        npcMessageBox.StartMessage(npcDialouge,gameObject);
       
        if (characterPortrait != null)
        {
            // Recorded before UpdatePortraitPos reparents the box, so EndDialogue can restore it.
            originalParent =npcMessageBox.gameObject.transform.parent;

            UpdatePortraitPos();
           
        }
        initiated = true;
    }

 
    /// <summary>
    /// Parents the message box to the main camera at a fixed local offset and scale, then passes
    /// the portrait to it; IncreaseCurrentMessage repeats this on every advance.
    /// </summary>
    public void UpdatePortraitPos()
    {
        if (MessageBoxObject != null)
        {
            MessageBoxObject.transform.parent = Camera.main.transform;
            MessageBoxObject.transform.localPosition = new Vector3(-0.9f, 1.28f, 12);
            MessageBoxObject.transform.localScale = new Vector3(1.36f, 1.54f, 1.54f);
            MessageBoxObject.GetComponent<MessageBox>().SetCharacterPortrait(characterPortrait);
        }
    }

    /// <summary>
    /// Advances this component's index; when a portrait is assigned, the box placement is applied
    /// again first.
    /// </summary>
    public void IncreaseCurrentMessage()
    {
        if (characterPortrait != null)
        {
            UpdatePortraitPos();
        }
        currentMessage++;
    }

    //Called to replace any specificity dialougues
    public void ParsePlayerPrefs()
    {
        foreach(NPCMessage msg in npcDialouge)
        {

            if (msg.usesPlayerVariable)
            {
                msg.text = msg.text.Replace("[PLAYER]", playerName);
                msg.text = msg.text.Replace("[ANIMAL]", animal);
                msg.text = msg.text.Replace("[ANIMAL NAME]", animalName);
                msg.text = msg.text.Replace("[THE ANIMAL]", "the "+animal);
                msg.text = msg.text.Replace("[GREET]", greeting);
                msg.text = msg.text.Replace("[COLOR]", colorName);
                msg.text = msg.text.Replace("[BUDDY]", buddyName);
                msg.text = msg.text.Replace("[SEASON]", season);
                msg.text = msg.text.Replace("[PLAYER_UP]", playerName.ToUpper());
                msg.text = msg.text.Replace("[BUDDY_UP]", buddyName.ToUpper());

                msg.text = msg.text.Replace("[SONG]", bimmySong);

                if (ZPlayerPrefs.HasKey("RaffPassword"))
                {
                    // [PASSWORD] becomes the saved integer in decimal form, only when that key
                    // exists; otherwise the token stays in the text.
                    msg.text = msg.text.Replace("[PASSWORD]", ZPlayerPrefs.GetInt("RaffPassword").ToString());

                }

                // [MAYOR] uses the saved friend name when the Player_Friend key exists, and
                // otherwise a fixed fallback name.
                if (msg.text.Contains("[MAYOR]"))
                {
                    if (ZPlayerPrefs.HasKey("Player_Friend"))
                    {
                        msg.text = msg.text.Replace("[MAYOR]", friendName);

                    }
                    else
                    {
                        msg.text = msg.text.Replace("[MAYOR]", "Palchum");

                    }
                }

                // [ITEM] takes the item name from a Player2DInventoryItem on this object, if one
                // is present.
                if (GetComponent<Player2DInventoryItem>() != null)
                {
                    msg.text = msg.text.Replace("[ITEM]", GetComponent<Player2DInventoryItem>().itemName);

                }

            }
            // These spelling substitutions run on every message, whether or not it uses player
            // variables.
            msg.text = msg.text.Replace("blug", "Blug");
            msg.text = msg.text.Replace("raff", "Raff");
            msg.text = msg.text.Replace("Numbley", "Numbly");


        }
    }

    /// <summary>
    /// Overwrites one message's text; an index outside the list throws from List indexing.
    /// </summary>
    public void ChangeText(int index, string newText)
    {
        npcDialouge[index].text = newText;
    }

    /// <summary>
    /// Appends a message built from these values. It gets no specificMessageBox here, so Start's
    /// fallback fills one only when AddElement runs before Start.
    /// </summary>
    public void AddElement(string text,string animationTrigger="default",float readSpeed=0.025f,float postPauseTime=0,bool isEmpty=false,NPC_Event eventToPerform=null)
    {
        NPCMessage msg = new NPCMessage();
        msg.text = text;
        msg.animationTrigger = animationTrigger;
        msg.readSpeed = readSpeed;
        msg.postPauseTime = postPauseTime;
        msg.isEmpty = isEmpty;
        msg.eventToPerform = eventToPerform;
        npcDialouge.Add(msg);
    }

    /* Ends the current dialogue */
    public void EndDialogue()
    {
        // Cleared first so NPCIdleController's timer resumes.
        initiated = false;
        if (npcMessageBox != null)
        {
            npcMessageBox.gameObject.SetActive(false);
        }
        if (destroyAfter)
        {
            // Unity defers Destroy to the end of the frame, so the steps below still run on this
            // object.
            Destroy(gameObject);
        }
        if (disableAfter)
        {
            gameObject.SetActive(false);
            // Cleared after use, so a later EndDialogue won't disable the object again.
            disableAfter = false;
        }
        if (GetComponent<NPCIdleController>() != null)
        {
            GetComponent<NPCIdleController>().Reset();
        }

        if (characterPortrait != null)
        {
            // Hides the portrait and returns the box to the parent recorded by InitiateDialouge.
            characterPortrait.gameObject.SetActive(false);
            if (originalParent != null)
            {
                npcMessageBox.transform.parent = originalParent;
            }
        }
    }

    public GameObject getPortrait()
    {
        return characterPortrait;
    }

    /// <summary>
    /// Does nothing when animations are off or the trigger is empty. The Animator is taken from the
    /// first match in this order: the one passed in, one on this object, one on the parent of the
    /// current message's box, one on MessageBoxObject's parent.
    /// </summary>
    public void StartAnimation(string trigger,Animator specificAnimator=null)
    {
       
        if (!usesAnimations)
        {
            return;
        }
        if(trigger==string.Empty)
        {
            return;
        }
        Animator animator = null;

        if (specificAnimator != null)
        {
            animator = specificAnimator;
        }
        else if(GetComponent<Animator>() != null)
        {
           
            animator=GetComponent<Animator>();

        }
        else if(npcDialouge[currentMessage].specificMessageBox != null && npcDialouge[currentMessage].specificMessageBox.transform.parent!=null && npcDialouge[currentMessage].specificMessageBox.transform.parent.GetComponent<Animator>() != null)
        {
            animator = npcDialouge[currentMessage].specificMessageBox.transform.parent.GetComponent<Animator>();
        }
        else if(MessageBoxObject.transform.parent != null && MessageBoxObject.transform.parent.GetComponent<Animator>() != null)
        {

            animator = MessageBoxObject.transform.parent.GetComponent<Animator>();

        }
        if(animator == null)
        {
            return;
        }

        if (characterPortrait != null)
        {
            // Clears this character's walk and idle triggers, named from the lowercased object
            // name plus a suffix (object "Bob" clears "bob_walkr" and so on), so none of them
            // stays pending alongside the new trigger.
            animator.ResetTrigger((gameObject.name.ToLower()) + "_walkr");
            animator.ResetTrigger((gameObject.name.ToLower()) + "_walkl");
            animator.ResetTrigger((gameObject.name.ToLower()) + "_walkf");
            animator.ResetTrigger((gameObject.name.ToLower()) + "_walkb");
            animator.ResetTrigger((gameObject.name.ToLower()) + "_idler");
            animator.ResetTrigger((gameObject.name.ToLower()) + "_idlel");
            animator.ResetTrigger((gameObject.name.ToLower()) + "_idlef");
            animator.ResetTrigger((gameObject.name.ToLower()) + "_idleb");
        }

        // Every call restarts the sequential pitch cycle, even when the trigger doesn't change.
        currentPitchIndex = 0;
        //if talk animation is different than the idle
        if (usesAnimations && currentAnimationTrigger != null && !currentAnimationTrigger.Equals(trigger))
        {
            animator.ResetTrigger(currentAnimationTrigger);
            currentAnimationTrigger = trigger;
            animator.SetTrigger(trigger);
        }


    }

    /// <summary>
    /// Resets the previous portrait trigger, then sets the new one on the portrait's Animator; does
    /// nothing without a portrait.
    /// </summary>
    public void StartPortraitAnimation(string trigger,string triggerToReset)
    {
       
        if (characterPortrait != null)
        {

            characterPortrait.GetComponent<Animator>().ResetTrigger(triggerToReset);

            characterPortrait.GetComponent<Animator>().SetTrigger(trigger);
            
        }
       
    }

    public void ResetPitchIndex()
    {
        currentPitchIndex = 0;
    }
    /// <summary>
    /// Buddy lines get a random pitch between 0.75 and 1.5, object lines a fixed 0.75, and other
    /// lines come from voicePitches, either randomly or in order. In order, pitches {1, 1.2} give
    /// 1, 1.2, 1, … as the index wraps to 0.
    /// </summary>
    public float GetRandomPitch( bool isBuddy, bool isObject)
    {
        if (isBuddy)
        {
            return UnityEngine.Random.Range(0.75f, 1.5f);
        }
        if (isObject)
        {
            return 0.75f;
        }
        if (!sequentialPitch)
        {
            return voicePitches[UnityEngine.Random.Range(0, voicePitches.Length - 1)];
        }
        else
        {
            float pitch = voicePitches[currentPitchIndex];
            currentPitchIndex++;
            if (currentPitchIndex >= voicePitches.Length)
            {
                currentPitchIndex = 0;
            }
            return pitch;
        }
       
    }

    /// <summary>
    /// With animations on, only the default trigger is started. Without them there is nothing to
    /// wait for, so the dialogue ends here once the box has passed the last message.
    /// </summary>
    public void SetToDefaultAnimation()
    {
     
        if (usesAnimations)
        {
            
            StartAnimation(defaultTrigger);
          

        }
        else
        {
            if (npcMessageBox.currentMessage >= npcDialouge.Count)
            {

                GetComponent<NPC>().EndDialogue();

            }
        }
    }
    /// <summary>
    /// Builds a new list, so the previous list object is left alone. The messages are the same
    /// objects as in newDialouge, so filling specificMessageBox also changes the caller's entries.
    /// </summary>
    public void ReplaceDialouge(List<NPCMessage> newDialouge)
    {

        npcDialouge = new List<NPCMessage>();
        foreach (NPCMessage msg in newDialouge)
        {
            if (msg.specificMessageBox == null)
            {
                msg.specificMessageBox = MessageBoxObject.GetComponent<MessageBox>();
            }
            npcDialouge.Add(msg);
        }
    }

    /// <summary>
    /// Appends after the existing messages and creates the list if it is missing; messages without
    /// a box get the same box fallback.
    /// </summary>
    public void AddDialouge(List<NPCMessage> newDialouge)
    {
        if (GetComponent<NPC>().npcDialouge == null)
        {
            GetComponent<NPC>().npcDialouge = new List<NPCMessage>();
        }
        foreach (NPCMessage msg in newDialouge)
        {
            if (msg.specificMessageBox == null)
            {
                msg.specificMessageBox = MessageBoxObject.GetComponent<MessageBox>();
            }

            npcDialouge.Add(msg);
        }
    }

    public void InsertDialouge(List<NPCMessage> newDialouge)
    {
        // Inserts right after the message the box is showing and keeps newDialouge's order: with
        // the box at message 2, the new lines land at 3, 4, … and later lines shift down.
        int currentIndex = npcMessageBox.currentMessage + 1;
        foreach (NPCMessage msg in newDialouge)
        {
            if (msg.specificMessageBox == null)
            {
                msg.specificMessageBox = MessageBoxObject.GetComponent<MessageBox>();
            }
            npcDialouge.Insert(currentIndex, msg);
            currentIndex++;
        }
    }

    /// <summary>
    /// Same as above but starting at the given index; List.Insert throws if the index exceeds the
    /// count.
    /// </summary>
    public void InsertDialouge(List<NPCMessage> newDialouge,int index)
    {
        int currentIndex = index;
        foreach (NPCMessage msg in newDialouge)
        {
            if (msg.specificMessageBox == null)
            {
                msg.specificMessageBox = MessageBoxObject.GetComponent<MessageBox>();
            }
            npcDialouge.Insert(currentIndex, msg);
            currentIndex++;
        }
    }
    public MessageBox GetNPCMessageBox()
    {
        return npcMessageBox;
    }
    public void SetNPCMessageBox(MessageBox mb)
    {
        npcMessageBox = mb;
    }

    private List<NPCMessage> GetDialouge()
    {
        return npcDialouge;
    }
    #region Localization
    /// <summary>
    /// Skips dialogue with no plain text line. Otherwise it resets the type to None and keeps None
    /// when a customizer is attached. Without any of BuddyMsgTrigger, DigSpot or
    /// BuddyButtonController the type is StaticInteraction; with a BuddyMsgTrigger it is
    /// TriggerInteraction. With only DigSpot or BuddyButtonController it stays None and nothing is
    /// localized.
    /// </summary>
    private void Localize()
    {


        if (!ContainsText())
        {
            return;
        }
        myType = NPCType.None;

        
        if (GetComponent<NPCDialougeCustomizer>() != null)
        {
            return;
        }
       

        if (GetComponent<BuddyMsgTrigger>() == null && GetComponent<DigSpot>() == null && GetComponent<BuddyButtonController>() == null)
        {
            myType = NPCType.StaticInteraction;
        }
        else if (GetComponent<BuddyMsgTrigger>() != null)
        {
            myType = NPCType.TriggerInteraction;
        }


        int localizeIndex = 0;
        // Scenes with build index 3 or lower use localization index 3, all others 0.
        if (SceneManager.GetActiveScene().buildIndex <= 3)
        {
            localizeIndex = 3;
        }

        if (myType == NPCType.StaticInteraction)
        {
            LocalizationManager.Localize(ref npcDialouge, localizeIndex, "Static Interactions", localizationKey, 1);
        }
        else if (myType == NPCType.TriggerInteraction)
        {
            LocalizationManager.Localize(ref npcDialouge, localizeIndex, "Trigger Interactions", GetComponent<BuddyMsgTrigger>().GetTriggerID(), 0);
        }
    }

    /// <summary>
    /// True as soon as one message has no event, isn't marked empty and has non-empty text; an
    /// empty list gives false.
    /// </summary>
    private bool ContainsText()
    {
        foreach(NPCMessage msg in npcDialouge)
        {
            if (msg.eventToPerform == null && msg.isEmpty == false && msg.text != string.Empty)
            {
                return true;
            }
        }

        return false;
    }
    #endregion
}
