using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// This script is meant to be handed events by an EncounterManager which
/// were specified in the Blender inspector.  This will allow events to be baked.
/// </summary>
public class EncounterNarratorController : MonoBehaviour 
{
    [SerializeField]
    private List<NarratorEvent> narratorEvents;

    [SerializeField]
    private List<Component> npcEventComponents;

    public void SetEvents(List<NarratorEvent> events)
    {
        // Only the list is copied, so removing events later leaves the caller's list intact. The
        // events, chains and messages inside are still shared with the caller, so the rewiring
        // below is seen through those objects too.
        narratorEvents = new List<NarratorEvent>(events);

        //
        //  N O T E   
        //
        //  This will be sloppy coded but basically we're going through and duplicating any attached
        //  scripts and placing them on the narrator object so that they can be played solo for then
        //  narrator and not called by queue, since things like spawning enemy objects are not affected by
        //  the objects they are attached to being disabled.

        //  Go through each narrator event and each npc event, and duplicate script.
        foreach(NarratorEvent narratorEvent in events)
        {
            foreach(NPCMessage npcMessage in narratorEvent.chain.dialogue)
            {
                if(npcMessage.eventToPerform != null)
                {
                    Type EventType = npcMessage.eventToPerform.GetType();
                    // This adds a fresh component of the same runtime type to the narrator object.
                    // Its fields are filled from the original below.
                    Component copyComponent = gameObject.AddComponent(EventType);

                    // Only public fields and fields marked SerializeField are copied, as Unity
                    // would serialize them. Private fields declared on a base type are not
                    // returned by this lookup.
                    FieldInfo[] fields = Array.FindAll(EventType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static), f => f.IsPublic || f.IsDefined(typeof(SerializeField), false));
                    foreach(FieldInfo field in fields)
                    {
                        // Reference-type fields keep pointing at the same objects as the original.
                        field.SetValue(copyComponent, field.GetValue(npcMessage.eventToPerform));
                    }

                    // The message now runs the narrator's copy instead of the component on the
                    // original object.
                    npcMessage.eventToPerform = (NPC_Event) copyComponent;
                    // These copies are tracked so ClearNpcEventComponents can remove them after
                    // the encounter.
                    npcEventComponents.Add(copyComponent);

                    // Input box responses carry their own chains, and their events are copied the
                    // same way. This goes one level deep only.
                    if(copyComponent.GetType().ToString() == "Event_OpenInputBox")
                    {
                        Event_OpenInputBox temp = (Event_OpenInputBox) copyComponent;

                        foreach(NpcDialougeChain chain in temp.responses)
                        {
                            foreach(NPCMessage dialouge in chain.dialogue)
                            {
                                if(dialouge.eventToPerform != null)
                                {
                                    Type EventType2 = dialouge.eventToPerform.GetType();
                                    Component copyComponent2 = gameObject.AddComponent(EventType2);

                                    FieldInfo[] fields2 = Array.FindAll(EventType2.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static), f => f.IsPublic || f.IsDefined(typeof(SerializeField), false));
                                    foreach(FieldInfo field in fields2)
                                    {
                                        field.SetValue(copyComponent2, field.GetValue(dialouge.eventToPerform));
                                    }
                                    dialouge.eventToPerform = (NPC_Event) copyComponent2;
                                    npcEventComponents.Add(copyComponent2);
                                }
                            }
                        }
                    }

                }
            }
        }
    }

    public bool isEmpty()
    {
        return narratorEvents.Count == 0;
    }

    /// <summary>
    /// Take the current dialouge chain off and initiate the next one.
    /// </summary>
    public void PerformNextEvent()
    {
        // This needs at least one queued event and an NPC component on this object. An empty queue
        // throws.
        gameObject.GetComponent<NPC>().ReplaceDialouge(narratorEvents[0].chain.dialogue);
        narratorEvents.RemoveAt(0);
        gameObject.GetComponent<NPC>().InitiateDialouge(false, true);
    }

    /// <summary>
    /// Returns the next event to perform
    /// </summary>
    /// <returns></returns>
    public NarratorEvent GetNextEvent()
    {
        // This peeks without removing. Check isEmpty first, because an empty list throws.
        return narratorEvents[0];
    }

    /// <summary>
    /// After narration for encounter events is done, clear out the junk.
    /// Done because some events may affect the game after the encounter is over,
    /// thus we need to make sure its not queued up again.
    /// </summary>
    public void ClearNpcEventComponents()
    {
        // Destroy is deferred, but the list is emptied right away.
        while(npcEventComponents.Count > 0)
        {
            Destroy(npcEventComponents[0]);
            npcEventComponents.RemoveAt(0);
        }
    }
}

/// <summary>
///
/// This script is used to hold an event performed by the narrator
/// which for now is just in the form of a dialouge chain.
///
/// For when we want a listed order of what the narrator does.
///  </summary>
[Serializable]
public class NarratorEvent
{
    [Header("When to perform the event.")]
    public TurnEvent turnEvent;
    public int turnCount;
    public NpcDialougeChain chain;

    public enum TurnEvent
    {
        Beginning, FriendlyTurn, EnemyTurn, End, AfterTurn
    }
}
