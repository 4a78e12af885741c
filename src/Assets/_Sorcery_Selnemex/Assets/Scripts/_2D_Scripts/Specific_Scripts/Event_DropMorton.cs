using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script for telling Morton where to go
/// </summary>
public class Event_DropMorton : NPC_Event
{
    #region VARIABLES
    private Player2D player;    // Script reference to player

    private GameObject morton;  // Reference to the morton gameobject
    private bool placed;    // If Morton has been placed
    /// <summary>
    /// DoEvent cycles across calls: first a room check, then placing on the next call, then a reset
    /// on the one after.
    /// </summary>
    private bool checkedRoom;   // If we have checked for room yet

    /// <summary>
    /// This is the distance in world units from the player along the facing direction.
    /// </summary>
    private float placeOffset = 0.6f;   // How far away to position Morton

    // The NPCs dialouge depending on the circumstances
    [SerializeField] private List<NPCMessage> noRoomDialouge;
    [SerializeField] private List<NPCMessage> placeDialouge;
    #endregion

    public void Start()
    {
        this.player = Player2D.player;
        placed = false;
        checkedRoom = false;
    }

    /// <summary>
    /// Simple method that checks if the player collides with anything
    /// </summary>
	private bool hasRoom()
    {
        // This probes 0.5 units ahead, a little short of the 0.6 placement offset.
        return !Player2D.player.IsColliding(Player2D.player.currentDir, 0.5f);
    }

    public override void DoEvent()
    {
        // The player stays frozen through the queued dialogue, and only the no-room path releases
        // them.
        GetComponent<NPC>().keepPlayerFrozen = true;

        // If we haven't checked for room yet, do so. If there is no room, then the player
        // is told there isn't enough room
        if (!checkedRoom)
        {
            if (!hasRoom())
            {
                GetComponent<NPC>().keepPlayerFrozen = false;
                GetComponent<NPC>().AddDialouge(noRoomDialouge);
                EndEvent();
            }
            else
            {
                checkedRoom = true;
                GetComponent<NPC>().AddDialouge(placeDialouge);
                EndEvent();
            }
            // A room check always ends the call here, so placing happens on a later DoEvent.
            return;
        }

        // If Morton has not been placed, place him with an offset dependent on where
        // the player is facing. Update his NPC Customizer to have him talk about following.
        if (!placed)
        {
            morton = MortonController_2D.morton.gameObject;
            
            // A direction outside the four cases leaves Morton at the world origin.
            Vector3 pos = Vector3.zero;

            switch (player.currentDir)
            {
                case Player2D.direction.RIGHT:
                    pos = new Vector3(player.gameObject.transform.position.x + placeOffset, player.gameObject.transform.position.y, 1f);
                    break;
                case Player2D.direction.LEFT:
                    pos = new Vector3(player.gameObject.transform.position.x - placeOffset, player.gameObject.transform.position.y, 1f);
                    break;
                case Player2D.direction.UP:
                    pos = new Vector3(player.gameObject.transform.position.x, player.gameObject.transform.position.y + placeOffset, 1f);
                    break;
                case Player2D.direction.DOWN:
                    pos = new Vector3(player.gameObject.transform.position.x, player.gameObject.transform.position.y - placeOffset, 1f);
                    break;
            }

            morton.transform.position = pos;
            // He is detached so he stays where he was placed instead of moving with his former
            // parent.
            morton.transform.parent = null;
            morton.GetComponent<SpriteRenderer>().enabled = true;
            morton.SetActive(true);

            // The stored ID and the customizer are both set to 2, and the stored value is the one
            // that persists.
            ZPlayerPrefs.SetInt("Morton_DialougeID", 2);
            morton.GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(2);

            placed = true;
        }

        // If Morton has been placed, reset so we can place him again later
        else
        {
            // The reset call still reaches the dialogue step below, using the morton cached when
            // he was placed.
            placed = false;
            checkedRoom = false;
        }

        // If Morton is active, interact with him so the player knows where he has placed
        if (morton.activeInHierarchy)
        {
            morton.GetComponent<NPC>().InitiateDialouge(false, true);
        }

        EndEvent();
    }
}
