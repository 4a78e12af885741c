/*
 * Places this NPC and runs its sleep and wake-up flow. On enable it stands at the desk, or, after
 * fast travel to ThePort, at a random bed facing the player with the lights off. DoEvent starts a
 * screen fade, and Update waits for the fader sprite to become opaque before moving the NPC to a
 * bed and ending the event. WakeupAtInn rebuilds dialogue slot 2 from saved prefs and from the
 * party's equipment, which can remove one item, then plays it and places two party members.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inn_GinnyController : NPC_Event
{
    [SerializeField]
    Vector3 deskPosition, playerPos;
    [SerializeField]
    Vector3[] bedPositions;
    [SerializeField]
    BoxCollider deskCollider, bedCollider;
    [SerializeField]
    List<NPCMessage> wakeupIntroDialouge, firstSleepDialouge, useEquipmentDialouge, noMoreEquipmentDialouge; 
    [SerializeField]
    SceneFader_2_5 fader;
    /// <summary>
    /// This is true from DoEvent until the frame the fade becomes fully opaque, and Update acts
    /// only while it is set.
    /// </summary>
    bool fading;
    [SerializeField]
    NPC bedNPC;
    private void Awake()
    {
    }
    private void OnEnable()
    {
        // The default state is at the desk, unflipped, with the desk collider live and dialogue
        // slot 0 selected.
        transform.localPosition = deskPosition;
        fading = false;
        GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(0);
        GetComponent<SpriteRenderer>().flipX = false;
        deskCollider.enabled = true;
        bedCollider.enabled = false;

        // The lights go off while the InnIntroTrigger pref is not 1, and on any arrival by fast
        // travel to ThePort.
        if (ZPlayerPrefs.GetInt("InnIntroTrigger") != 1 || FastTravelController.selectedLocation == FastTravelController.TravelLocations.ThePort)
        {
            TurnOffLights();
        }

        if (FastTravelController.selectedLocation == FastTravelController.TravelLocations.ThePort)
        {
            deskCollider.enabled = false;
            bedCollider.enabled = true;
            GetComponent<SpriteRenderer>().flipX = true;
            // The int overload of Random.Range excludes its maximum, so any index from 0 to
            // Length-1 can be picked. bedPositions must not be empty.
            transform.localPosition = bedPositions[Random.Range(0, bedPositions.Length)];

            if (Player2_5D.player != null)
            {
                // flipX is false when the player has a smaller x and true otherwise, so the sprite
                // turns toward the player.
                if (transform.position.x > Player2_5D.player.transform.position.x)
                {
                    GetComponent<SpriteRenderer>().flipX = false;
                }
                else
                {
                    GetComponent<SpriteRenderer>().flipX = true;
                }
            }
        }
    }
    private void Start()
    {
        // The port arrival check runs 0.25 s after Start rather than at once.
        Invoke("CheckTravel", 0.25f);
    }
    private void CheckTravel()
    {
        if (FastTravelController.selectedLocation == FastTravelController.TravelLocations.ThePort)
        {
            // On a fast-travel arrival this plays slot 2 and then clears the travel selection, so
            // later OnEnable calls take the desk path. It leaves slot 3 as the current dialogue.
            GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(2);
            GetComponent<NPC>().InitiateDialouge(false, true);
            FastTravelController.selectedLocation = FastTravelController.TravelLocations.None;
            GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(3);
        }
    }
    void TurnOnLights()
    {
        PauseController_2D.UnlockPause();
        // This undoes TurnOffLights by setting darkness to 0, hiding child 0 and unlocking pause,
        // but it still freezes the player.
        Player2_5D.player.FreezePlayer();
        transform.parent.parent.GetComponent<CameraController>().targetDarkness = 0;
        transform.GetChild(0).gameObject.SetActive(false);
        DarknessController.darknessController.SetInstantDarkness(0);
    }
    void TurnOffLights()
    {
        // This locks pause, freezes the player, sets the CameraController two parents up to full
        // darkness and shows child 0.
        PauseController_2D.LockPause();
        Player2_5D.player.FreezePlayer();
        transform.parent.parent.GetComponent<CameraController>().targetDarkness = 1;
        transform.GetChild(0).gameObject.SetActive(true);
        DarknessController.darknessController.SetInstantDarkness(1);
    }
    public override void DoEvent()
    {
        PauseController_2D.LockPause();
        fading = true;
        fader.transform.parent = null;
        fader.SetupTransition(null, gameObject, playerPos, true, DarknessController.darknessController.GetDarkness(), SceneFader_2_5.TargetPlayerDirection.LEFT, true, true, true, true);
        fader.gameObject.SetActive(true);
    }
    private void Update()
    {
        if (fading)
        {
            // Pause is locked again on every frame while the fade runs.
            PauseController_2D.LockPause();
            // The NPC and the party are moved only once the fader sprite's alpha reaches 1.
            if (fader.GetComponent<SpriteRenderer>().color.a >= 1)
            {
                deskCollider.enabled = false;
                bedCollider.enabled = true;
                fading = false;
                PerformSleep();
                GetComponent<SpriteRenderer>().flipX = true;
                transform.localPosition = bedPositions[Random.Range(0, bedPositions.Length)];

                if (transform.position.x > Player2_5D.player.transform.position.x)
                {
                    GetComponent<SpriteRenderer>().flipX = false;
                }
                else
                {
                    GetComponent<SpriteRenderer>().flipX = true;
                }

                // Party children 1 and 2 are set to fixed local positions, the same ones
                // WakeupAtInn uses.
                PartyManager.manager.transform.GetChild(1).transform.localPosition = new Vector3(-0.75f, 0, 3.5f);
                PartyManager.manager.transform.GetChild(2).transform.localPosition = new Vector3(-2.8f, 0, 3.5f);
                EndEvent();
            }
        }
    }
    public void WakeupAtInn()
    {
        // The bed NPC is unlocked and interaction is re-enabled before the scene goes dark and the
        // player is frozen.
        bedNPC.locked = false;
        Player2_5D.player.interactEnabled = true;
        TurnOffLights();
        PerformSleep();
        PauseController_2D.LockPause();
        Player2_5D.player.FreezePlayer();
        deskCollider.enabled = false;
        bedCollider.enabled = true;
        transform.localPosition = bedPositions[Random.Range(0, bedPositions.Length)];

        if (transform.position.x > Player2_5D.player.transform.position.x)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }

        // This trims slot 2 back to its first 4 messages, so lines added by earlier wake-ups do
        // not pile up. For example, 9 entries give RemoveRange(4, 5), which leaves 4.
        if(GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue.Count > 4)
        {
            GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue.RemoveRange(4, GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue.Count - 4);
        }
        ZPlayerPrefs.SetInt("InnBed_DialougeID", 1);
        // The branches run in order. Before the intro flag is set, the intro lines are used. On
        // the first stay after that, the first-sleep lines are used. On later stays, one random
        // party item is removed, or the no-equipment lines are used if none remain. Each set is
        // added after the 4 kept messages.
        if (ZPlayerPrefs.GetInt("InnIntroTrigger") != 1)
        {
            ZPlayerPrefs.SetInt("UsedInn", 1);
            GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue.AddRange(wakeupIntroDialouge);
        }
        else if(ZPlayerPrefs.GetInt("UsedInn") != 1)
        {
            ZPlayerPrefs.SetInt("UsedInn", 1);
            GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue.AddRange(firstSleepDialouge);
        }
        else if (ZPlayerPrefs.GetInt("UsedInn") == 1)
        {
            if (PartyManager.GetPartyEquipment(true).Count == 0)
            {
                GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue.AddRange(noMoreEquipmentDialouge);
            }
            else
            {
                List<EquipmentManager.EquipmentList> eqlist = PartyManager.GetPartyEquipment(true);

                EquipmentManager.EquipmentList chosenEQ = eqlist[Random.Range(0, eqlist.Count)];
                string eqName = EquipmentManager.GetEquipmentName(chosenEQ);
                PartyManager.RemoveEquipment(chosenEQ, true, false);

                GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue.AddRange(useEquipmentDialouge);
                // Index 6 is 4 kept messages plus 2, which is where useEquipmentDialouge[2] lands.
                // This needs exactly 4 kept messages and at least 3 template entries.
                GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue[6] = useEquipmentDialouge[2].Copy();
                GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue[6].text = useEquipmentDialouge[2].text.Replace("[ITEM]", eqName);
            }
        }

        // Slot 2 is selected and played, and the player is frozen again after it starts.
        GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(2);
        GetComponent<NPC>().InitiateDialouge(false, true);
        Player2_5D.player.FreezePlayer();
        PartyManager.manager.transform.GetChild(1).transform.localPosition = new Vector3(-0.75f, 0, 3.5f);
        if (PartyManager.manager.transform.GetChild(1).GetComponent<Animator>() != null)
        {
            // The idle trigger name is the child's lowercased GameObject name plus "_idlef", so a
            // child named "Pal" gets "pal_idlef".
            PartyManager.manager.transform.GetChild(1).transform.GetComponent<Animator>().SetTrigger(PartyManager.manager.transform.GetChild(1).gameObject.name.ToLower() + "_idlef");
        }
        PartyManager.manager.transform.GetChild(2).transform.localPosition = new Vector3(-2.8f, 0, 3.5f);
        if (PartyManager.manager.transform.GetChild(2).GetComponent<Animator>() != null)
        {
            PartyManager.manager.transform.GetChild(2).transform.GetComponent<Animator>().SetTrigger(PartyManager.manager.transform.GetChild(2).gameObject.name.ToLower() + "_idlef");
        }
    }
    void PerformSleep()
    {
    }
}
