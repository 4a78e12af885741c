/*
 * Runs a timed quest step as an NPC event. A Start event activates the SkewerController_2D object,
 * calls Enter, unlocks its NPC and starts a 60-second countdown; a Finish event stops the
 * countdown. If the countdown reaches zero while unpaused, the skewer object leaves. Starting the
 * skewer's own dialogue also stops the countdown.
 */
using UnityEngine;

public class ShadyController : NPC_Event {

    enum Type {Start, Finish};

    private float seconds;
    [SerializeField]
    private Type type;

    [SerializeField]
    private SkewerController_2D sc;

    private bool initialized;

    // Use this for initialization
    void Awake()
    {
        // Detaching on Awake keeps this object's position independent of its former parent.
        transform.SetParent(null);
    }

    public override void DoEvent() {
        if(type == Type.Start) {
            InitiateShady();
        }
        else {
            CompleteShady();
        }
        EndEvent();
    }

    // Update is called once per frame
    void Update () {

        // Talking to the skewer cancels the timeout.
        if (sc.GetComponent<NPC>().initiated) {
            initialized = false;
        }

		if(initialized && !PauseController_2D.paused) {
            seconds -= Time.deltaTime;
            if(seconds <= 0) {
                InterruptShady();
            }
        }
	}

    //If the player doesn't perform the quest in time
    void InterruptShady() {
        initialized = false;
        // Leave is called only on an active skewer; an inactive one just stays inactive.
        if (sc.gameObject.activeInHierarchy) {
            sc.Leave();
        }
        else {
            sc.gameObject.SetActive(false);
        }
        
    }
    //Initiates the quest
    public void InitiateShady() {
        sc.gameObject.SetActive(true);
        sc.Enter();
        sc.GetComponent<NPC>().locked = false;
        initialized = true;
        seconds = 60f;
    }
    //Completes the quest
    public void CompleteShady() {
        initialized = false;
    }
}
