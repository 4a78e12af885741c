/*
 * Responds when the player interacts with this NPC, based on the item the player holds. Holding
 * nothing, the heart, or any other item each adds a different set of dialogue lines. Handing over
 * the heart hides it, shows a heart at random under heartParent, and plays a particle burst that
 * Update stops after 0.75 seconds. Each branch ends the event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GrinController3D : NPC_Event
{

    [SerializeField]
    List<NPCMessage> chatResponse;
    [SerializeField]
    List<NPCMessage> heartResponse;
    [SerializeField]
    List<NPCMessage> notLoveResponse;
    [SerializeField]
    Transform heartParent;
    [SerializeField]
    GameObject inventoryHeart;
    [SerializeField]
	ParticleSystem heartEmitter;
    float heartTimer;

    // Start is called before the first frame update
    void Start()
    {
        EnableNewHeart();    
    }

    public override void DoEvent()
    {
        GameObject heldItem = Player3D.player.GetHeldItem();

        if (heldItem == null)
        {
            GetComponent<NPC>().AddDialouge(chatResponse);
        }
        else if(heldItem == inventoryHeart)
        {
            GetComponent<NPC>().AddDialouge(heartResponse);
            inventoryHeart.SetActive(false);
            EnableNewHeart();
            heartEmitter.Play();
            // Update counts this down and stops the emitter when it runs out.
            heartTimer = .75f;
		}
        else
        {
            GetComponent<NPC>().AddDialouge(notLoveResponse);
        }
        EndEvent();
    }

    // Update is called once per frame
    void Update()
    {
        if(heartTimer > 0f)
        {
            heartTimer -= Time.deltaTime;
            if(heartTimer <= 0f)
            {
				heartEmitter.Stop();
			}
        }
    }

    void EnableNewHeart()
    {
        // The random index runs from 0 to childCount - 1. If the chosen child is already active,
        // no new heart appears.
        heartParent.transform.GetChild(Random.Range(0, heartParent.childCount)).gameObject.SetActive(true);
    }
}
