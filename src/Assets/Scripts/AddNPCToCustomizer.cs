/*
 * Edit-mode helper: ticking fix in the Inspector copies the NPC's current dialogue messages into a
 * new chain, appends that chain to the NPCDialougeCustomizer list, then clears fix so the copy
 * runs once.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AddNPCToCustomizer : MonoBehaviour
{
    [SerializeField]
    bool fix;


    private void Update()
    {
        if (fix)
        {
            fix = false;

            NpcDialougeChain c = new NpcDialougeChain();

            c.dialogue = new List<NPCMessage>();

            foreach (NPCMessage message in GetComponent<NPC>().GetDialogue())
            {
                c.dialogue.Add(message);
            }

            GetComponent<NPCDialougeCustomizer>().dialougeList.Add(c);
        }
    }
}
