/*
 * Makes one of four band members blurt a random line from badResponses, with a two-second cooldown
 * between outbursts. Each pick points that member at its target chain, overwrites the chain's
 * first line, starts the dialogue, then restores the previous chain id. The event ends
 * immediately, whether or not the cooldown allowed a line.
 */
using UnityEngine;

public class Event_AngerBand : NPC_Event {
    [SerializeField]
    private NPCDialougeCustomizer bra;
    [SerializeField]
    private int braTargetID;
    [SerializeField]
    private NPCDialougeCustomizer jo;
    [SerializeField]
    private int joTargetID;
    [SerializeField]
    private NPCDialougeCustomizer de;
    [SerializeField]
    private int deTargetID;
    [SerializeField]
    private NPCDialougeCustomizer vi;
    [SerializeField]
    private int viTargetID;

    [SerializeField]
    private string[] badResponses;

    /// <summary>
    /// Seconds left on the cooldown; DoEvent only acts when it is exactly 0, which Update makes
    /// possible by clamping.
    /// </summary>
    private float currentTimer;

	public override void DoEvent () {

        if(currentTimer == 0)
        {
            // The integer Random.Range excludes its upper bound, so this picks 0 to 3, one case
            // per member.
            switch(Random.Range(0, 4))
            {
                case (0):
                    {
                        int lastDia = bra.currentDialougeID;
                        bra.currentDialougeID = braTargetID;
                        // The chosen line replaces the chain's first message in place, so it stays
                        // changed afterward; an empty badResponses would make this index fail.
                        bra.dialougeList[braTargetID].dialogue[0].text = badResponses[Random.Range(0, badResponses.Length)];
                        bra.GetComponent<NPC>().InitiateDialouge(false, false);
                        // Restoring the previous id leaves the member's regular dialogue untouched
                        // by the outburst.
                        bra.currentDialougeID = lastDia;
                        currentTimer = 2;
                        break;
                    }
                case (1):
                    {
                        int lastDia = jo.currentDialougeID;
                        jo.currentDialougeID = joTargetID;
                        jo.dialougeList[joTargetID].dialogue[0].text = badResponses[Random.Range(0, badResponses.Length)];
                        jo.GetComponent<NPC>().InitiateDialouge(false, false);
                        jo.currentDialougeID = lastDia;
                        currentTimer = 2;
                        break;
                    }
                case (2):
                    {
                        int lastDia = de.currentDialougeID;
                        de.currentDialougeID = deTargetID;
                        de.dialougeList[deTargetID].dialogue[0].text = badResponses[Random.Range(0, badResponses.Length)];
                        de.GetComponent<NPC>().InitiateDialouge(false, false);
                        de.currentDialougeID = lastDia;
                        currentTimer = 2;
                        break;
                    }
                case (3):
                    {
                        int lastDia = vi.currentDialougeID;
                        vi.currentDialougeID = viTargetID;
                        vi.dialougeList[viTargetID].dialogue[0].text = badResponses[Random.Range(0, badResponses.Length)];
                        vi.GetComponent<NPC>().InitiateDialouge(false, false);
                        vi.currentDialougeID = lastDia;
                        currentTimer = 2;
                        break;
                    }
            }
        }

        EndEvent();
    }

    void Update()
    {
        if (currentTimer > 0)
        {
            currentTimer -= Time.deltaTime;
        }
        else
        {
            // Snaps a negative remainder to 0, e.g. 0.01 minus a 0.016 frame gives -0.006, then 0
            // next frame, so the equality test in DoEvent can pass.
            currentTimer = 0;
        }
    }
}
