using UnityEngine;

/// <summary>
/// Simple script with the purpose of making the object initiate dialouge. Mainly used in 2D
/// </summary>
public class Event_InitiateDialouge : NPC_Event
{
    [SerializeField] private NPC npcToInitiate; // NPC who should initiate
    [SerializeField] private bool ignoreCustomizer; // Whether we should ignore the customizer
    /// <summary>
    /// When set, the NPC is stopped instead of started, and its MessageBoxObject must hold a
    /// MessageBox.
    /// </summary>
    [SerializeField] private bool endDialouge;  // Force the end of dialouge

	/// <summary>
	/// Used for yarnda to set the object with code instead of inspector
	/// </summary>
	public void SetNPC(NPC npc)
	{
		npcToInitiate = npc;
	}

	// By either initiating of the dialouge or ending the current dialouge
	// If we are using 2.5D, freeze the player
    public override void DoEvent()
    {
        if (!endDialouge)
        {
            npcToInitiate.InitiateDialouge(ignoreCustomizer, true);
        }

        else
        {
            npcToInitiate.initiated = false;
            npcToInitiate.MessageBoxObject.GetComponent<MessageBox>().Stop();
        }

        // Freezing happens in both modes and needs an NPC on this object, not only on
        // npcToInitiate.
        if (Player2_5D.player != null && !GetComponent<NPC>().ignoreFreeze)
        {
            Player2_5D.player.FreezePlayer();
        }

        EndEvent();
    }
}
