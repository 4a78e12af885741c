/*
 * Runs a flower bed NPC event that alternates between two steps on successive DoEvent calls. The
 * first step waters the bed: it inserts either the watering or the already-watered dialogue and
 * saves Watered_<flowerID> as 1. The next step checks whether Watered_1 through Watered_4 are all
 * 1; if so, it locks this NPC, sets Tortley's dialogue to entry 3 and starts it. Start chooses the
 * alive or dead sprite from the saved flag. Update releases the lock once Tortley's dialogue is no
 * longer running.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowerBed : NPC_Event {

    enum eventType {AttemptWater, CheckComplete};
    [SerializeField]
    private eventType eType;

    [SerializeField]
    private List<NPCMessage> waterMessage;
    [SerializeField]
    private List<NPCMessage> alreadyWateredMessage;

    [SerializeField]
    private NPC Tortley;

    private bool check;

    [SerializeField]
    private Sprite deadFlowers;
    [SerializeField]
    private Sprite aliveFlowers;

    [SerializeField]
    private int flowerID;

    // Use this for initialization
    void Start () {
        if (ZPlayerPrefs.GetInt("Watered_" + flowerID) == 1) {
            GetComponent<SpriteRenderer>().sprite = aliveFlowers;
        }
        else {
            GetComponent<SpriteRenderer>().sprite = deadFlowers;
        }
    }

    void Update() {
        // This is the release for the lock set in CheckComplete: it fires only after Tortley's
        // conversation ends.
        if (GetComponent<NPC>().locked && !Tortley.GetComponent<NPC>().initiated) {
            GetComponent<NPC>().locked = false;
            GetComponent<NPC>().keepPlayerFrozen = false;
        }
    }

    public override void DoEvent() {
		// check flips after each step, so calls go AttemptWater, CheckComplete, AttemptWater, and
		// so on.
		if(!check) {
            AttemptWater();
        }
        else {
            CheckComplete();
        }
        EndEvent();
    }

    private void AttemptWater() {
        if (ZPlayerPrefs.GetInt("Watered_" + flowerID) == 1) {
            GetComponent<NPC>().InsertDialouge(alreadyWateredMessage);
        }
        else {
            GetComponent<NPC>().InsertDialouge(waterMessage);
            ZPlayerPrefs.SetInt("Watered_" + flowerID, 1);
            // This also saves 1 as this object's dialogue ID, keyed by its GameObject name.
            ZPlayerPrefs.SetInt(gameObject.name + "_DialougeID", 1);
        }
        check = true;
    }

    private void CheckComplete() {
        if(ZPlayerPrefs.GetInt("Watered_1") == 1 && ZPlayerPrefs.GetInt("Watered_2") == 1 && ZPlayerPrefs.GetInt("Watered_3") == 1 && ZPlayerPrefs.GetInt("Watered_4") == 1) {
            // Locking and keeping the player frozen holds them in place through Tortley's
            // conversation.
            GetComponent<NPC>().locked = true;
            GetComponent<NPC>().keepPlayerFrozen = true;

            Tortley.GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(3);
            Tortley.InitiateDialouge(false, true);
        }
        check = false;
    }
}
