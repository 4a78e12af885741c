/*
 * Switches a leaking NPC between plugged and leaking. Plug stops the leak particles, selects
 * dialogue 1, sets its text to the plugged reply and starts the dialogue. UnPlug reverses this,
 * restarts the leak and unfreezes the player.
 */
using UnityEngine;

public class TootController3D : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem leak;

    [SerializeField]
    private string plugResponse;
    [SerializeField]
    private string unplugResponse;

    private bool plugged;

    public void Plug()
    {
        plugged = true;
        GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(1);
        // Any running dialogue is ended before the text changes and the dialogue is started again.
        if(GetComponent<NPC>().initiated)
        {
            GetComponent<NPC>().EndDialogue();
        }
        GetComponent<Animator>().SetTrigger("toot_idle_happy");

        GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[0].text = plugResponse;
        GetComponent<NPC>().InitiateDialouge();

        leak.Stop();
    }

    private void Update()
    {
        if (plugged)
        {
            // GetMouseButtonUp is true only on the frame the left button is released, so each
            // release triggers UnPlug once.
            if (Input.GetMouseButtonUp(0))
            {
                UnPlug();
            }
        }
    }

    public void UnPlug()
    {
        plugged = false;
        if (GetComponent<NPC>().initiated)
        {
            GetComponent<NPC>().EndDialogue();
        }
        GetComponent<Animator>().SetTrigger("toot_idle_worried");

        GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[0].text = unplugResponse;
        GetComponent<NPC>().InitiateDialouge();

        leak.Play();

        Player3D.UnFreeze();
    }
}
