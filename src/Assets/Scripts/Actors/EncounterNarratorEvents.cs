using UnityEngine;
using System.Collections.Generic;

/// <summary>
///
/// This script is used to hold an events of a narrator during an encounter. The encounter narrator
/// scripts holding this script are placed throughout the game. When the encounter narrator controller
/// gets into an encounter, the narrator's events will be saved for the duration of the encounter, and
/// discarded otherwise.
///
/// </summary>
public class EncounterNarratorEvents : MonoBehaviour
{
    [SerializeField]
    private List<NarratorEvent> narratorEvents;

    [SerializeField]
    private List<Component> npcEventComponents;

    /// <summary>
    /// Returns all the events this script holds.
    /// </summary>
    public List<NarratorEvent> GetEvents()
    {
        // This returns the serialized list itself, not a copy. SetEvents copies it before
        // consuming events.
        return narratorEvents;
    }
}
