/*
 * After the event fires, waits until the player is outside this trigger, then makes the speaking
 * NPC's message box Read and destroys this object.
 */
using UnityEngine;

public class SnoodlewonkerJawWait : NPC_Event
{
    [SerializeField]
    private NPC speakingNPC;
    private bool waitingToClose;
    /// <summary>
    /// Starts true, so the box closes at once if the player never entered the trigger.
    /// </summary>
    private bool canClose = true;

    public override void DoEvent()
    {
        waitingToClose = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (waitingToClose && canClose)
        {
            waitingToClose = false;
            speakingNPC.GetNPCMessageBox().Read();

            Destroy(this.gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            canClose = false;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            canClose = true;
        }
    }
}
