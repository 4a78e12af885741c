/*
 * A cauldron NPC event that asks for one randomly chosen item from possibleItems at a time.
 * DoEvent checks what the player holds: the right item picks a new target and queues
 * correctResponse, a wrong one queues incorrectResponse, and no item queues chatResponse. Any held
 * item is then deactivated and the event ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class CauldronController3D : NPC_Event
{
    [SerializeField] List<NPCMessage> chatResponse;
    [SerializeField] List<NPCMessage> correctResponse;
    [SerializeField] List<NPCMessage> incorrectResponse;

    GameObject targetItem;
    [SerializeField] GameObject[] possibleItems;

    [SerializeField] GameObject[] bowls;
    List<GameObject> shapes;
    // Start is called before the first frame update
    void Start()
    {
        foreach(GameObject bowl in bowls)
        {
            bowl.GetComponent<BoxCollider>().enabled = true;
        }
        shapes = new List<GameObject>();
        foreach (GameObject shape in possibleItems)
        {
            shapes.Add(shape);
        }
        GetNextItem();

        // Update dialouge to reflect items
        GetComponent<NPC>().GetDialogue()[GetComponent<NPC>().GetDialogue().Count - 2].text = "I need a " + targetItem.name + "!";
    }

    public override void DoEvent()
    {
        GameObject item = Player3D.player.GetHeldItem();
        if(item != null)
        {
            // The items are compared by reference, so the held object must be the same instance
            // listed in possibleItems.
            if(item == targetItem)
            {
                GetNextItem();
                // Correct response
                correctResponse[3].text = "Perfection. Now I need a " + targetItem.name + ".";
                GetComponent<NPC>().AddDialouge(correctResponse);
            } else
            {
                // Incorrect
                incorrectResponse[3].text = incorrectResponse[3].text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
                GetComponent<NPC>().AddDialouge(incorrectResponse);
            }
        } else
        {
            // Chat response
            chatResponse[1].text = "I'm still waiting for that delicious " + targetItem.name + ".";
            GetComponent<NPC>().AddDialouge(chatResponse);
        }

        if(item != null)
        {
            // Despawn item
            item.gameObject.SetActive(false);
        }

        EndEvent();
    }

    void GetNextItem()
    {
        GameObject lastItem = targetItem;
        targetItem = shapes[Random.Range(0, shapes.Count)];
        // The new target leaves the pool and the previous one returns after the draw, so an item
        // cannot be asked for twice in a row. With pool A, B, C and B drawn, the pool becomes A,
        // C; drawing A next leaves C, B.
        shapes.Remove(targetItem);
        if (lastItem != null)
        {
            shapes.Add(lastItem);
        }
    }
}
