/*
 * Runs Dunch Break. One random line is spoken through the NPC component. Once the dialogue ends,
 * each child of sandwhichParent is tossed, in child order, every 0.75 seconds. After the last toss
 * a 1.75 second timer runs. When it runs out, the count of unblocked hits sets the odds of a
 * Positive_Attitude buff on Dunch. The move ends only once the narrator is not reading.
 * BuildSandwhich restacks five pieces, and DunchFood reports hits back through IncreaseHitCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_Dunch_DunchBreak : EnemyEncounterMove {
    [SerializeField] private string[] possibleResponses;
    private bool waitingForNPC;
    private bool tossingFood;
    private bool waitingToEnd; 
    private float tossDelay = 0.75f;
    private int tossIndex;
    [SerializeField] private Transform sandwhichParent;
    private int hitCount;
    private float endTimer = 1.75f;

    [Header("Dunch Break Sounds")]
    [SerializeField] private AudioClip searchSound;
    [SerializeField] private AudioClip revealSound;
    [SerializeField] private AudioClip throwSound;
    [SerializeField] private AudioClip impactSound;

    public override void BeginMove() {
        hitCount = 0;
        endTimer = 1.75f;
        tossIndex = 0;
        base.BeginMove();
    }

    private void PerformDunchBreak() {
        List<NPCMessage> dialouge = new List<NPCMessage>();

        NPCMessage message = new NPCMessage();
        message.isObject = true;
        message.animationTrigger = "dunch_break_talk"; 
        message.idleTrigger = "hold_sandwhich"; 
        message.readSpeed = 0.025f;
        message.postPauseTime = 0.75f; 
        // Any entry of possibleResponses may be picked, because the integer overload excludes its
        // upper bound.
        message.text = possibleResponses[Random.Range(0, possibleResponses.Length)];
        dialouge.Add(message);

        GetComponent<NPC>().ReplaceDialouge(dialouge);
        GetComponent<NPC>().InitiateDialouge(false, true); 
        waitingForNPC = true; 
    }

    private void Update() {
        if (waitingForNPC) {
            // The NPC's initiated flag turning false is taken as the end of the dialogue, and
            // tossing starts then.
            if (!GetComponent<NPC>().initiated) {
                tossingFood = true;
                waitingForNPC = false;
            }
        }
        if (tossingFood) {
            tossDelay -= Time.deltaTime;
            if (tossDelay <= 0) {
                tossDelay = 0.75f;
                TossFood();
            }
        }
        if (waitingToEnd) {
            // The buff roll runs only on the frame endTimer crosses zero. Later frames fall
            // through to the end check.
            if (endTimer > 0) {
                endTimer -= Time.deltaTime;
                if (endTimer <= 0) {
                    if (hitCount > 0) {
                        // The roll gives a value from hitCount to 5, so the chance is 1 in (6 -
                        // hitCount). One hit gives 1 in 5, three hits give 1 in 3, and five hits
                        // always apply the buff.
                        if (Random.Range(hitCount, 6) == 5) {
                            ApplyDunchBuff();
                        } 
                    }
                }
            }
            else {
                // This wait covers the narrator read started by ApplyDunchBuff.
                if (!EncounterController.narratorReading) {
                    waitingToEnd = false;
                    sandwhichParent.gameObject.SetActive(false); 
                    EndMove(); 
                }
            }
        }
        UpdateMove();
    }

    private void ApplyDunchBuff() {
        GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Positive_Attitude, 0, false);
        GetComponent<ModifierController>().NarratorRead();
        EncounterController.narratorReading = true;
        waitingToEnd = true;
    }

    private void TossFood() {
        sandwhichParent.transform.GetChild(tossIndex).GetComponent<DunchFood>().Toss(this, impactSound);
        tossIndex += 1;
        PlaySound(throwSound); 
        // childCount also counts inactive children, so every piece under the parent gets tossed.
        if (tossIndex >= sandwhichParent.transform.childCount) {
            tossingFood = false;
            waitingToEnd = true;
            GetComponent<Animator>().SetTrigger("dunch_idlel");
        }
    }

    public void BuildSandwhich() {
        // Rotation and visibility are reset because tossed pieces spin and DunchFood deactivates
        // each one after it hits.
        foreach (Transform bread in sandwhichParent) {
            bread.transform.localEulerAngles = Vector3.zero; 
            bread.gameObject.SetActive(true);
        }
        // This needs at least five children. They are stacked top to bottom, each slightly further
        // forward in z than the one below.
        sandwhichParent.GetChild(0).localPosition = new Vector3(0, 0.6f, -0.075f);
        sandwhichParent.GetChild(1).localPosition = new Vector3(0, 0.45f, -0.065f);
        sandwhichParent.GetChild(2).localPosition = new Vector3(0, 0.3f, -0.05f);
        sandwhichParent.GetChild(3).localPosition = new Vector3(0, 0.2f, -0.025f);
        sandwhichParent.GetChild(4).localPosition = new Vector3(0, 0, 0);
        sandwhichParent.gameObject.SetActive(true);
    }

    public void IncreaseHitCount() {
        hitCount += 1;
    }

    private void PlaySearchSound() {
        PlaySound(searchSound);
    }

    private void PlayRevealSound() {
        PlaySound(revealSound);
    }
}
