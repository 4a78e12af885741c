/*
 * Runs Grin's wingman move: it fills the player's name into each compliment, plays an opening
 * sound, waits for the NPC dialogue to end and then fires the intro animation. The outcome arrives
 * through the Succeed, Critical and Fail overrides, which set the matching animation and, on a
 * hit, deal random damage of 5 to 13.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
class WingmanEvent
{
    public string compliment;

    [Header("Enemy responses")]
    public string successResponse;
    public string failResponse;
}

public class Move_Grin_Wingman : FriendlyEncounterMove
{
    [SerializeField] private string talkAnimationTrigger;

    [SerializeField] private List<WingmanEvent> wingmanEvents; // our wingmanEvents list of dialouge
    [SerializeField] private List<NPCMessage> wingmanNPCDialouge; // setting up NPC dialouge

    private bool complimenting;
    private bool waitingToEnd;
    private bool succeeded;

    private int eventIndex;

    // Sounds
    [Header("Wingman Sounds")]
    [SerializeField] private AudioClip beginSound;
    [SerializeField] private AudioClip impactSound;

    public override void BeginMove()
    {
        // replace the default in-line variables with real dialouge
        foreach (WingmanEvent wingmanEvent in wingmanEvents)
        {
            // The replace edits the events in place, so once a name is filled in, later calls find
            // no "[PLAYER]" token and keep that first name.
            wingmanEvent.compliment = wingmanEvent.compliment.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
        }

        PlaySound(beginSound);

        complimenting = true;
        
    }

    public void PerformWingmanPlayerEvent()
    {
        // 97 to 122 are the A to Z letter keys; the int overload excludes 123.
        InitiateButtonTap((KeyCode)Random.Range(97, 123), DefaultTapTime);
    }

    void Update()
    {
        if(complimenting)
        {
            // Resetting the idle trigger every frame until the dialogue ends keeps a queued idle
            // trigger from firing.
            GetComponent<Animator>().ResetTrigger("grin_idler");
            if(!GetComponent<NPC>().initiated)
            {
                complimenting = false;
                GetComponent<Animator>().SetTrigger(introAnimationTrigger);
            }
        }

        UpdateMove();
    }

    private void EndWingman()
    {
        EndMove();
    }

    protected override void Succeed()
    {
        GetComponent<Animator>().speed = 1;
        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);
        // Random.Range(5, 14) gives 5 to 13; Critical uses the same range and differs by setting
        // critical.
        baseDamage = Random.Range(5, 14);

        PlaySound(impactSound);

        critical = false;
        succeeded = true;

        PerformDamage(true, null, 0.075f);
    }

    protected override void Critical()
    {
        baseDamage = Random.Range(5, 14);

        PlaySound(impactSound);
        GetComponent<Animator>().speed = 1;
        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);
        critical = true;

        succeeded = true;

        PerformDamage(true, null, 0.075f);
    }

    protected override void Fail()
    {
        GetComponent<Animator>().speed = 1;
        GetComponent<Animator>().SetTrigger(failAnimationTrigger);
        // A fail sets no damage and calls no PerformDamage.
        succeeded = false;
    }
}
