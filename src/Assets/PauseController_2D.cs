/*
 * Runs the in-game pause menu. Escape opens or closes it, Tab opens an extra-settings panel, and
 * W/S or the arrow keys move a ">" marker between two options on either the main page or the
 * quit-confirmation page. Static flags record whether the menu is open and whether pausing is
 * allowed, so other scripts can lock it during transitions. Confirming Quit closes the menu and
 * plays a randomly chosen goodbye dialogue through the attached NPC. As an NPC_Event, DoEvent
 * saves progress for whichever game mode is active and then quits the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseController_2D : NPC_Event {

	[SerializeField] private AudioClip OpenSound;
    [SerializeField]
    private AudioClip CloseSound;
    [SerializeField] private AudioClip MoveSound;
    [SerializeField] private List<NpcDialougeChain> BuddyGoodbyes;
    [SerializeField]
    private List<NPCMessage> quitEventMsg;

    /// <summary>
    /// The instance set in Start, which lets the static LockPause close an open menu.
    /// </summary>
    public static PauseController_2D controller;
	public static bool paused;
    public static bool canPause;

    /// <summary>
    /// 0 marks the upper option (Resume or Yes) and 1 marks the lower option (Quit or No); MoveUp
    /// and MoveDown only step between these two values.
    /// </summary>
    int curSelection;

    [SerializeField]
    private Transform bwExtraSettings;
    [SerializeField]
    private Transform coloredExtraSettings;
    [SerializeField]
    private Transform bwBack;
    [SerializeField]
    private Transform colorBack;

    [SerializeField]
    private MessageBox blackWhiteBox;
    [SerializeField]
    private MessageBox coloredBox;

    private string resumeString;
    private string quitString;
    private string yesString;
    private string noString;
    [SerializeField] private AudioClip denyPauseSound;

    /// <summary>
    /// Set when the player was not frozen as the menu opened, or when Escape closed the inventory.
    /// Unpause unfreezes the player only in that case, and Quit passes its negation to SaveGame.
    /// </summary>
    private bool shouldUnfreeze;

    public override void DoEvent() {
        Quit();
        EndEvent();
    }
    private void Quit() {
        // A Player2D instance marks game section 1. Otherwise, a PartyManager instance marks
        // section 2, which also records the current scene's build index.
        if (Player2D.player != null) {
            ZPlayerPrefs.SetInt("GameSection", 1);
            GameController_2D.SaveGame(true, true, !shouldUnfreeze);
        } else if (PartyManager.manager != null) {
            ZPlayerPrefs.SetInt("GameSection", 2);
            ZPlayerPrefs.SetInt("SceneID", SceneManager.GetActiveScene().buildIndex);
            // The party save and companion position are skipped when quit-saving is disabled, when
            // a battle has started, or when the camera's current room is the named cave.
            if (!PartyManager.quitSavingDisabled && !EncounterController.BattleInitiated && CameraController.CurrentRoom != "Snoodlewonker Cave") {
                PartyManager.SaveAll();
                CompanionFollower.SaveCompanionPosition();
            }
        }

        GameController_2D.QuitGame();
    }


	// Use this for initialization
	void Start () {
        // Localize runs first so the menu labels and goodbye texts are filled in before anything
        // reads them.
        Localize();
		paused = false;
        canPause = true;
        curSelection = 0;
        foreach (NpcDialougeChain chain in BuddyGoodbyes)
        {
            foreach (NPCMessage message in chain.dialogue)
            {
                // Each [PLAYER] token in the goodbye texts is replaced with the saved player name.
                message.text = message.text.Replace("[PLAYER]",ZPlayerPrefs.GetString("Player_Name"));
            }
        }
        controller = this;
    }

    public static void LockPause() {
        canPause = false;
        // Locking while the menu is open also closes it, so the menu cannot stay open while
        // pausing is locked.
        if (paused && controller != null) {
            controller.Unpause();
        }
    }

    public static void UnlockPause() {
        canPause = true;
    }

    // Update is called once per frame
    void Update () {
        // Volume is resynced every frame, so changes to the UI volume take effect even while the
        // menu is open.
        GetComponent<AudioSource>().volume = SoundVolumeManager.UIVolume;

        // Escape is handled here only when the colored settings panel is absent or hidden; while a
        // settings panel is open, Escape is handled further down instead.
        if ((Input.GetKeyDown(KeyCode.Escape) && coloredExtraSettings == null) || (Input.GetKeyDown(KeyCode.Escape) && !coloredExtraSettings.gameObject.activeInHierarchy))
        {
            // An open inventory absorbs the Escape press: it is closed, and the player will be
            // unfrozen on the next Unpause.
            if(Player2DInventory.Inventory != null && Player2DInventory.Inventory.gameObject.activeInHierarchy) {
                Player2DInventory.Inventory.Close(true);
                shouldUnfreeze = true;
            } else if ((Player2D.player != null && !Player2D.player.Frozen() && !Player2DInventory.Inventory.locked) 
                || (Player2_5D.player != null && !Player2_5D.player.Frozen() && Player2_5D.player.CanInteract())
                || (EncounterController.BattleInitiated && !ThemBattleController.isFinalFight)) {

                if (canPause) {
                    if (!paused) {
                        Pause();
                    } else if (transform.GetChild(0).gameObject.activeInHierarchy) {
                        Unpause();
                    }
                } else {
                    if(denyPauseSound != null)
                        GetComponent<AudioSource>().PlayOneShot(denyPauseSound);
                }
            }
        }
		// Tab works only while the menu root is visible and the colored panel is closed. It opens
		// the black-and-white panel when its back object is active, otherwise the colored one, and
		// then hides the root.
		if(transform.GetChild(0).gameObject.activeInHierarchy && coloredExtraSettings != null && Input.GetKeyDown(KeyCode.Tab) && !coloredExtraSettings.gameObject.activeInHierarchy)
        {
            if(bwBack != null && bwBack.gameObject.activeInHierarchy)
            {
                bwExtraSettings.gameObject.SetActive(true);
            } else if(coloredExtraSettings != null) {
                coloredExtraSettings.gameObject.SetActive(true);
            }
            transform.GetChild(0).gameObject.SetActive(false);
            GetComponent<AudioSource>().PlayOneShot(OpenSound);
        }
		else if((coloredExtraSettings != null && coloredExtraSettings.gameObject.activeInHierarchy && Input.GetKeyDown(KeyCode.Escape)) || (bwExtraSettings != null && bwExtraSettings.gameObject.activeInHierarchy && Input.GetKeyDown(KeyCode.Escape)))
        {
            if(coloredExtraSettings != null)
            {
                coloredExtraSettings.gameObject.SetActive(false);
            }
            if(bwExtraSettings != null)
            {
                bwExtraSettings.gameObject.SetActive(false);
            }
            transform.GetChild(0).gameObject.SetActive(true);
            GetComponent<AudioSource>().PlayOneShot(CloseSound);
        }
        // Menu navigation keys are read only while paused and only while the root, not a settings
        // panel, is showing.
        if(paused && transform.GetChild(0).gameObject.activeInHierarchy)
        {
            if(Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                MoveUp();
            }
            else if(Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                MoveDown();
            }
            else if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
            {
                Select();
            }
        }
    }
    private void Pause() {
        paused = true;
		// The menu is parented to the camera so that it follows the view. In Player2D mode it sits
		// 20 units in front of the camera; in the other mode it takes the camera's exact local
		// position.
		transform.parent = Camera.main.transform;
        if (Player2D.player != null) {
            transform.localPosition = new Vector3(0, 0, 20);
        } else {
            transform.localPosition = Vector3.zero;
        }

        if (Player2D.player != null && !Player2D.player.Frozen()) {
            shouldUnfreeze = true;
        } else if (Player2_5D.player != null && !Player2_5D.player.Frozen()) {
            shouldUnfreeze = true;
        } else {
            shouldUnfreeze = false;
        }

        GetComponent<AudioSource>().PlayOneShot(OpenSound);
		// This snaps world x and y to the camera while keeping the z offset chosen above.
		transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
        transform.GetChild(0).gameObject.SetActive(true);
        // Every pause starts on the main page (child 0) with the confirmation page (child 1)
        // hidden, and the marker is reset onto Resume and Yes.
        transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        curSelection = 0;
        transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<TextMesh>().text = ">" + resumeString;
        transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<TextMesh>().text = " " + quitString;
        transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<TextMesh>().text = ">" + yesString;
        transform.GetChild(0).GetChild(1).GetChild(2).GetComponent<TextMesh>().text = " " + noString;
        // Encounters are frozen while the menu is open.
        DisableGameEvents();
    }

    /// <summary>
    /// Both encounter helpers act only when an encounter is running; they toggle enemy chasing
    /// together with the encounter's own pause state.
    /// </summary>
    public static void EnableGameEvents() {
        if(EncounterController.currentEncounter != null) {
            EnemyChaser.ChaseAllowed = true;
            EncounterController.UnpauseEncounter();

        }
    }

    public static void DisableGameEvents() {
        if(EncounterController.currentEncounter != null) {
            EnemyChaser.ChaseAllowed = false;
            EncounterController.PauseEncounter();
        }
    }

	private void MoveUp()
	{
        // Moving up has an effect only from the lower option. The marker is redrawn on whichever
        // page is currently active.
        if(curSelection == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(MoveSound);
            curSelection -= 1;
            if(transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy)
            {
                transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<TextMesh>().text = ">" + resumeString;
                transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<TextMesh>().text = " " + quitString;
            } else if(transform.GetChild(0).GetChild(1).gameObject.activeInHierarchy)
            {
                transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<TextMesh>().text = ">" + yesString;
                transform.GetChild(0).GetChild(1).GetChild(2).GetComponent<TextMesh>().text = " " + noString;
            }
        }
	}

	private void MoveDown()
	{
        // Moving down has an effect only from the upper option. For example, pressing S on the
        // main page turns the labels into " Resume" and ">Quit".
        if (curSelection == 0)
        {
            curSelection += 1;
            GetComponent<AudioSource>().PlayOneShot(MoveSound);
            if (transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy)
            {
                transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<TextMesh>().text = " " + resumeString;
                transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<TextMesh>().text = ">" + quitString;
            }
            else if (transform.GetChild(0).GetChild(1).gameObject.activeInHierarchy)
            {
                transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<TextMesh>().text = " " + yesString;
                transform.GetChild(0).GetChild(1).GetChild(2).GetComponent<TextMesh>().text = ">" + noString;
            }
        }
	}

	private void Select()
	{
        if (transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy)
        {
            // On the main page, Resume closes the menu. Quit swaps to the confirmation page with
            // Yes preselected; the Yes marker was already drawn by Pause or Unpause.
            if (curSelection == 0)
            {
                Unpause();
            }
            else
            {
                transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                curSelection = 0;
                GetComponent<AudioSource>().PlayOneShot(OpenSound);
            }
        }
        else if (transform.GetChild(0).GetChild(1).gameObject.activeInHierarchy)
        {
            if (curSelection == 0)
            {
                // Unpause re-enables game events, so they are disabled again right away to keep
                // encounters frozen while the goodbye dialogue plays.
                Unpause();
                DisableGameEvents();
                PerformGoodbye();
            }
            else
            {
                // Choosing No returns to the main page with both pages' markers reset to their top
                // options.
                transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<TextMesh>().text = ">" + resumeString;
                transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<TextMesh>().text = " " + quitString;
                transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<TextMesh>().text = ">" + yesString;
                transform.GetChild(0).GetChild(1).GetChild(2).GetComponent<TextMesh>().text = " " + noString;
                curSelection = 0;
                GetComponent<AudioSource>().PlayOneShot(CloseSound);
            }
        }
    }

	public void PerformGoodbye()
	{
        // Once the chapter ending is flagged as ready, the goodbye dialogue is skipped and the
        // game saves and quits at once.
        if (ZPlayerPrefs.GetInt("ChapterEndingReady") == 1) {
            Quit();
            return;
        }

        // The NPC's message box is chosen by the Chapter4Colored flag: the black-and-white box
        // when the flag is 0, the colored box otherwise.
        if (blackWhiteBox != null) {
            if(ZPlayerPrefs.GetInt("Chapter4Colored") == 0) {
                GetComponent<NPC>().MessageBoxObject = blackWhiteBox.gameObject;
            } else {
                GetComponent<NPC>().MessageBoxObject = coloredBox.gameObject;
            }
        }

        // Pausing and the inventory are both locked so that neither can interrupt the goodbye
        // dialogue.
        canPause = false;

        if(Player2DInventory.Inventory != null) {
            Player2DInventory.Inventory.Close(true);
            Player2DInventory.Inventory.locked = true;
        }

		// BuddyGoodbyes must hold at least one chain. The integer Random.Range excludes its upper
		// bound, so with 3 chains the index is 0, 1 or 2. The quit event messages are appended
		// after the chosen chain.
		GetComponent<NPC> ().ReplaceDialouge (BuddyGoodbyes[Random.Range(0,BuddyGoodbyes.Count)].dialogue);
		GetComponent<NPC> ().ParsePlayerPrefs ();
        GetComponent<NPC>().AddDialouge(quitEventMsg);
        GetComponent<NPC> ().InitiateDialouge (false, true);
        if (Player2D.player != null) {
            Player2D.player.FreezePlayer (null);
        }
        if(Player2_5D.player != null) {
            Player2_5D.player.FreezePlayer();
        }
    }

	public void Unpause(bool playSound = true)
	{
        // A player who was already frozen before the menu opened stays frozen.
        if (shouldUnfreeze) {
            if (Player2D.player != null) {
                Player2D.player.UnfreezePlayer();
            } else if (Player2_5D.player != null) {
                Player2_5D.player.UnfreezePlayer();
            }
        }
		paused = false;
        if(Player2DInventory.Inventory != null) {
            Player2DInventory.Inventory.locked = false;
        }
        // Hiding the root, resetting the selection and redrawing the markers means the next Pause
        // starts from a consistent state.
        transform.GetChild(0).gameObject.SetActive(false);
        if (playSound) {
            GetComponent<AudioSource>().PlayOneShot(CloseSound);
        }
        curSelection = 0;
        transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<TextMesh>().text = ">" + resumeString;
        transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<TextMesh>().text = " " + quitString;
        transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<TextMesh>().text = ">" + yesString;
        transform.GetChild(0).GetChild(1).GetChild(2).GetComponent<TextMesh>().text = " " + noString;
        EnableGameEvents();
    }

    private void Localize()
    {
        LocalizationManager.Localize(ref BuddyGoodbyes, 3, "Goodbyes");
        // Each label is taken from index 1 or 2 of the localized list for its menu.
        resumeString = LocalizationManager.GetTextList(0,"UI","Pause Menu", 0)[1];
        quitString = LocalizationManager.GetTextList(0, "UI", "Pause Menu", 0)[2];
        yesString = LocalizationManager.GetTextList(0, "UI", "Quit Menu", 0)[1];
        noString = LocalizationManager.GetTextList(0, "UI", "Quit Menu", 0)[2];
    }

    /// <summary>
    /// This returns the live list, so changes made by a caller affect the goodbyes this menu uses.
    /// </summary>
    public List<NpcDialougeChain> GetAllGoodbyeChains()
    {
        return BuddyGoodbyes;
    }
}
