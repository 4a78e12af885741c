/*
 * Runs the three-slot move menu shown during a party member's turn. It is a child of that member's
 * FriendlyEncounterActor. Each time the menu is enabled, OnEnable fills the slot labels, applies
 * the locks and cooldown badge, and selects slot 0. Update then handles pause, arrow or W/S
 * navigation and Space to submit. SubmitMove hands the choice to the actor and deactivates the
 * menu, so OnEnable runs again the next time it is shown. During the final fight, slots 1 and 2
 * show scrambled text and cannot be submitted.
 */
using UnityEngine;

public class MoveSelectionController : MonoBehaviour {
    int currentSelection;
    FriendlyEncounterActor myFriendlyActor;

    bool canSelect;

	void Start () {
        // Children that have children of their own are move slots. Their child 1 label is drawn on
        // the Overlay layer at order 10, while a childless child is left alone.
        foreach(Transform child in transform)
        {
            if (child.childCount > 0)
            {
                child.GetChild(1).gameObject.GetComponent<Renderer>().sortingLayerName = "Overlay";
                child.GetChild(1).gameObject.GetComponent<Renderer>().sortingOrder = 10;
            }
        }
	}

    private void OnEnable()
    {
        // Children 0 to 2 are the move slots, and child 0 of each is its selection marker.
        for(int i = 0; i < 3; i++)
        {
            DeSelect(i);
        }

        myFriendlyActor = transform.parent.GetComponent<FriendlyEncounterActor>();

        // Child 3 holds the turn title, built from the parent object's name.
        transform.GetChild(3).GetComponent<TextMesh>().text = transform.parent.name.ToUpper() + "'S TURN";

        // For "friendo", both the title and the slot 0 move name come from saved preferences
        // instead of the actor.
        if (myFriendlyActor.gameObject.name.ToLower().Equals("friendo"))
        {
            transform.GetChild(3).gameObject.GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Name").ToUpper() + "'S TURN";
            transform.GetChild(0).GetChild(1).gameObject.GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Move").ToUpper();
        }
        else
        {
            SetMoveName(0, myFriendlyActor.basicAttack.GetMoveName().ToUpper());
        }

        // Not done in the final fight, where Update fills slots 1 and 2 with random text.
        if (!ThemBattleController.isFinalFight)
        {
            if (!EncounterController.currentEncounter.restLocked)
            {
                SetMoveName(2, "REST");
            }
            else
            {
                SetMoveName(2, "??????");
            }
        }

        // Order 0 shrinks the menu to 0.8092 and order 2 to 0.625; any other order keeps the
        // current scale.
        if (transform.parent.GetComponent<FriendlyEncounterActor>().partyMemberOrder == 0)
        {
            transform.localScale = new Vector3(0.8092f, 0.8092f, 0.8092f);
        }
        else if (transform.parent.GetComponent<FriendlyEncounterActor>().partyMemberOrder == 2)
        {
            transform.localScale = new Vector3(0.625f, 0.625f, 0.625f);
        }

        if (!ThemBattleController.isFinalFight)
        {
            if (myFriendlyActor.specialAttack != null && !EncounterController.currentEncounter.specialLocked)
            {
                SetMoveName(1, myFriendlyActor.specialAttack.GetMoveName().ToUpper());
            }
            else
            {
                SetMoveName(1, "???????");
            }
        }

        currentSelection = 0;
        Select(0);

        canSelect = true;

        // Child 2 of slot 1 is the cooldown badge. It shows the number of turns left while the
        // cooldown is above zero and is hidden otherwise.
        if (transform.parent.GetComponent<FriendlyEncounterActor>().specialAttack != null)
        {
            transform.GetChild(1).GetChild(2).GetChild(0).GetComponent<Renderer>().sortingLayerName = "Overlay";
            transform.GetChild(1).GetChild(2).GetChild(0).GetComponent<Renderer>().sortingOrder = 10;

            if (transform.parent.GetComponent<FriendlyEncounterActor>().specialAttack.GetCooldown() > 0)
            {
                transform.GetChild(1).GetChild(2).GetChild(0).GetComponent<TextMesh>().text = transform.parent.GetComponent<FriendlyEncounterActor>().specialAttack.GetCooldown().ToString();
                transform.GetChild(1).GetChild(2).gameObject.SetActive(true);

            }
            else
            {
                transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        if (EncounterController.EncounterPaused)
        {
            foreach(Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            canSelect = false;
            return;
        }
        else
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
        }

        if (canSelect)
        {
            // Up is checked first, so pressing up and down in the same frame moves up.
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                MoveUp();
            }
            else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                MoveDown();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                // A slot labelled "NONE" ignores Space.
                if (transform.GetChild(currentSelection).GetChild(1).gameObject.GetComponent<TextMesh>().text != "NONE")
                {
                    SubmitMove();
                }
            }
        }
        canSelect = true;

        if (ThemBattleController.isFinalFight)
        {
            // Every 0.05 seconds of final-fight time, slots 1 and 2 get fresh random labels.
            breakTimer -= Time.deltaTime;
            if (breakTimer <= 0f)
            {
                SetMoveName(1, GetRandomText());
                SetMoveName(2, GetRandomText());
                breakTimer = 0.05f;
            }
        }
    }

    float breakTimer = 0.05f;
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so each of the six characters is a code
    /// from 32 to 122, space through lowercase z.
    /// </summary>
    string GetRandomText()
    {
        string finalString = string.Empty;
        for(int i = 0; i < 6; i++)
        {
            finalString += (char)Random.Range(32, 123);
        }

        return finalString;
    }

    public void SetMoveName(int id, string name)
    {
        // Sets the label's local position to (0, 0.15, 0) each time it is written.
        transform.GetChild(id).GetChild(1).localPosition = new Vector3(0f, 0.15f, 0f);
        transform.GetChild(id).GetChild(1).gameObject.GetComponent<TextMesh>().text = name;
    }

    void Select(int id)
    {
        transform.GetChild(id).GetChild(0).gameObject.SetActive(true);
    }

    void DeSelect(int id)
    {
        transform.GetChild(id).GetChild(0).gameObject.SetActive(false);
    }

    void SubmitMove()
    {
        // Silent refusals: slot 1 while specials are locked, slot 2 while rest is locked, and slot
        // 1 or 2 in the final fight. Only a cooldown triggers the shake feedback below.
        if ((currentSelection == 1 && EncounterController.currentEncounter.specialLocked) || ((currentSelection == 2 && EncounterController.currentEncounter.restLocked) || currentSelection >= 1 && ThemBattleController.isFinalFight))
        {
            return;
        }

        // With the Awkward_Silence modifier, slot 1 is refused silently when the actor has a
        // special attack.
        if (currentSelection == 1 && transform.parent.GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Awkward_Silence))
        {
            if (transform.parent.GetComponent<FriendlyEncounterActor>().specialAttack != null)
            {
                return;
            }
        }

        if (currentSelection == 1 && transform.parent.GetComponent<FriendlyEncounterActor>().specialAttack != null && transform.parent.GetComponent<FriendlyEncounterActor>().specialAttack.GetCooldown() > 0)
        {
            DenyClick();
            return;
        }

        // The guard above already returns for a locked rest, so the else branch only sees slot 0
        // or slot 1.
        if (currentSelection == 2 && !EncounterController.currentEncounter.restLocked)
        {
            EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIConfirmSound());
            transform.GetChild(currentSelection).GetChild(0).gameObject.SetActive(false);
            myFriendlyActor.Rest();
            gameObject.SetActive(false);
        }
        else
        {
            // Slot 1 with no special attack would otherwise reach SelectMove, so it stops here.
            if (currentSelection == 1 && (EncounterController.currentEncounter.specialLocked || myFriendlyActor.specialAttack == null))
            {
                return;
            }
            EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIConfirmSound());
            EncounterController.currentEncounter.battleCam.ShowEscapeReminder();
            transform.GetChild(currentSelection).GetChild(0).gameObject.SetActive(false);
            // Passes the slot index, 0 for the basic move and 1 for the special.
            myFriendlyActor.SelectMove(currentSelection);
            gameObject.SetActive(false);
        }
    }

    void MoveDown()
    {
        // Movement is clamped to slots 0 to 2 without wrapping, and the move sound plays only when
        // the selection actually changes.
        if (currentSelection < 2)
        {
            EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
            DeSelect(currentSelection);
            currentSelection++;
            Select(currentSelection);
        }
    }

    void MoveUp()
    {
        if (currentSelection > 0)
        {
            EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetUIMoveSound());
            DeSelect(currentSelection);
            currentSelection--;
            Select(currentSelection);
        }
    }

    /// <summary>
    /// Plays the "ShakeCooldown" animation trigger on the menu.
    /// </summary>
    void DenyClick()
    {
        GetComponent<Animator>().SetTrigger("ShakeCooldown");
    }
}
