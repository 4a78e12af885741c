/*
 * Serializable wrapper holding one list of NPC dialogue messages.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class DefaultInteraction
{
    public List<NPCMessage> npcDialouge;
}
