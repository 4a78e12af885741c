/*
 * Cycles through a list of messages, writing the next one into the NPC's second dialogue entry on
 * each event and wrapping to the first after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnoodlewonkerRandomGrabber : NPC_Event 
{
    [SerializeField]
    private string[] randomMessages;
    private int index = 0;

    // Use this for initialization
    void Start()
    {
        //Localizes random message array

        List<string> output = LocalizationManager.GetTextList(3, "Static Interactions", this.GetComponent<NPC>().localizationKey, 2);
        if (output == null)
        {
            return;
        }

        // Only as many localized entries as the array has slots are copied, so the inspector array
        // length sets the message count.
        for (int i = 0; i < randomMessages.Length; i++)
        {
            randomMessages[i] = output[i];
        }      

    }

    public string[] getRandomMessages()
    {
        return randomMessages;
    }

    public override void DoEvent()
    {        
        GetComponent<NPC>().GetDialogue()[1].text = randomMessages[index];
        index++;

        if (index == randomMessages.Length)
        {
            index = 0;
        }

        EndEvent();
    }
}
