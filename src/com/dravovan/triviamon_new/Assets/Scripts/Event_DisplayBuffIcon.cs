/*
 * Toggles a buff icon across two runs of the same event. The first call shows the icon for mod,
 * with an optional sound, and the second call hides it and removes this component. If iconDisplay
 * is unset, the lines that would have shown it are blanked instead.
 */
using UnityEngine;

public class Event_DisplayBuffIcon : NPC_Event
{
    [SerializeField]
    public Modifier.MODIFIER mod;
    [SerializeField]
    public ModifierController iconDisplay;
    public AudioClip showSound;
    public bool showing = false;
    public int dialougeCount = 0;

    public override void DoEvent()
    {
        if (showing == false)
        {
            if (iconDisplay == null) //modifier does not exsist
            {
                // Blanks the first dialougeCount lines of the NPC's dialogue, so dialougeCount
                // must not exceed the number of lines.
                for (int i = 0; i < dialougeCount; i++)
                {
                    GetComponent<NPC>().GetDialogue()[i].isEmpty = true;
                    GetComponent<NPC>().GetDialogue()[i].postPauseTime = .1f; //hide immediately 
                    GetComponent<NPC>().GetDialogue()[i].eventToPerform = null; //this would continue repeating
                }

                EndEvent(); //for some reason when not end event next message is skipped
                return;
            }

            if (showSound != null)
            {
                GetComponent<AudioSource>().PlayOneShot(showSound);
            }
            iconDisplay.ShowIcon(ModifierList.FetchBuff(mod), 0, true);
            showing = true;
        }
        else
        {
            iconDisplay.HideVisual();
            showing = false;
            // Unity destroys the component at the end of the frame, so the EndEvent call below
            // still runs.
            Destroy(this);
        }

        EndEvent();
    }
}
