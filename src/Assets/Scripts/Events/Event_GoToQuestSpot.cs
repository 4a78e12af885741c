/*
 * Sends this NPC's parent to a quest spot and starts the quest there once the player is close.
 * DoEvent unfreezes the player, points the parent's NavMeshAgent at questPosition and starts a
 * countdown that force-closes the front door. Update then plays the walk trigger until the parent
 * is near the spot. There it stops the agent, enables the quest component and switches to idle.
 * When the player comes within questStartDistance, or the override is set, it unpauses the
 * character manager, starts the next buddy dialogue and ends the event.
 */
using UnityEngine;

public class Event_GoToQuestSpot : NPC_Event
{
    [SerializeField] Vector3 questPosition;
    bool goingToPosition;

    [SerializeField] Behaviour questComponent;

    [SerializeField] DoorOpen3D frontDoor;

    bool canCloseDoor;
    /// <summary>
    /// Counts down only once; it is never reset, so the door is force-closed at most once per
    /// instance.
    /// </summary>
    float doorCloseDelay = 1.25f;

    [SerializeField] bool overridePlayerDistance;

    [SerializeField] float questStartDistance = 12;

    /// <summary>
    /// When empty, trigger names are built from the object's name, so an object named "Guide" uses
    /// "guide_walkf" and "guide_idlef".
    /// </summary>
    [SerializeField] string idleOverride = string.Empty;
    [SerializeField] string walkOverride = string.Empty;

    void Start()
    {
        // Selects dialogue entry 0 on the customizer before the event is triggered.
        GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(0);
    }

    void Update()
    {
        if (canCloseDoor && doorCloseDelay > 0)
        {
            doorCloseDelay -= Time.deltaTime;
            if (doorCloseDelay <= 0)
            {
                frontDoor.ForceClose();
                canCloseDoor = false;
            }
        }

        if (goingToPosition == true)
        {
            if (InPosition() == true)
            {
                if (GetComponent<NPC>() != null)
                {
                    GetComponent<NPC>().ignoreFreeze = true;
                }
                transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;

                if (questComponent != null)
                {
                    questComponent.enabled = true;
                }

                if (walkOverride == string.Empty)
                {
                    // A set trigger stays pending until the Animator consumes it, so the walk
                    // trigger is cleared to keep it from firing after idle.
                    GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkf");
                }
                else
                {
                    GetComponent<Animator>().ResetTrigger(walkOverride);
                }

                if (idleOverride == string.Empty)
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlef");
                }
                else
                {
                    GetComponent<Animator>().SetTrigger(idleOverride);
                }

                // This branch runs every frame while in position, so the NPC idles until the
                // player arrives; with the default 12, a player 10 units away starts the quest.
                if (Vector3.Distance(Player3D.player.transform.position, transform.position) < questStartDistance || overridePlayerDistance == true)
                {
                    CharacterManager3D.manager.paused = false;
                    goingToPosition = false;
                    BuddyDialogue3D.dialougeController.InitiateNextDialogue();
                    EndEvent();
                }

                // Keeps sliding the parent toward the spot on the ground plane at 4.75 units per
                // second while holding its own height.
                transform.parent.position = Vector3.MoveTowards(transform.position, new Vector3(questPosition.x, transform.parent.position.y, questPosition.z), Time.deltaTime * 4.75f);
            }
            else
            {
                if (walkOverride == string.Empty)
                {
                    // The walk trigger is set every frame while the NPC is away from the spot.
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkf");
                }
                else
                {
                    GetComponent<Animator>().SetTrigger(walkOverride);
                }


            }

        }
    }

    public override void DoEvent()
    {
        canCloseDoor = true;
        Player3D.UnFreeze();
        // The agent does the pathfinding; Update only watches the distance.
        transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(questPosition);
        transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = false;
        goingToPosition = true;

    }

    bool InPosition()
    {
        // Heights are dropped so only ground distance counts; a parent at (1,5,1) is about 1.41
        // from a spot at (2,0,2), inside 1.75.
        Vector3 parent = transform.parent.position;
        parent.y = 0;
        Vector3 quest = questPosition;
        quest.y = 0;

        if (Vector3.Distance(parent, quest) <= 1.75f)
        {
            return true;
        }
        return false;
    }
}
