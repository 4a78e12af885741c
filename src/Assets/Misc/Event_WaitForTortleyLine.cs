/*
 * DoEvent unfreezes Tortley's conversation and records its current message index. Update waits for
 * that index to change, then plays a random glitch sound, freezes the conversation again and ends
 * the event.
 */
using UnityEngine;

/// <summary>
/// Waits until Tortley says their next line.
/// </summary>

public class Event_WaitForTortleyLine : NPC_Event
{
    // Tortley msgBox
    public MessageBox tortleyMsgBox;

    bool waiting = false;

    int currentMsg;

    [SerializeField]
    AudioClip[] glitchSounds;

    public override void DoEvent()
    {
        tortleyMsgBox.conversationFrozen = false;
        currentMsg = tortleyMsgBox.currentMessage;
        waiting = true;
    }

    private void Update()
    {
        if (waiting && currentMsg != tortleyMsgBox.currentMessage)
        {
            // The integer Random.Range excludes its upper bound, so it picks an index from 0 to
            // Length minus 1.
            GetComponent<AudioSource>().PlayOneShot(glitchSounds[Random.Range(0, glitchSounds.Length)]);
            tortleyMsgBox.conversationFrozen = true;
            waiting = false;
            EndEvent();
        }
    }
}
