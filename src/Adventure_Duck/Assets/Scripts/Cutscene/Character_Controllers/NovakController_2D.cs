/*
 * Moves an NPC's sprite between random points inside a box and cycles through reply chains each
 * time its event fires. Before Escape, Update steers the sprite child toward a random local target
 * and picks a new one on arrival. DoEvent inserts the next chain and wraps to the first. Escape
 * switches to a fixed free response, unparents the object, aims it 25 units up and starts
 * dialogue. Update returns the sprite to the centre while the dialogue runs, and afterwards moves
 * the whole object up and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NovakController_2D : NPC_Event
{

    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private Vector3 minCorner;
    [SerializeField]
    private Vector3 maxCorner;
    [SerializeField]
    private GameObject novakSprite;

    private Vector3 targetPos;
    [SerializeField]
    private List<NpcDialougeChain> novakResponses;
    /// <summary>
    /// Wraps after the last chain; with three chains DoEvent inserts 0, 1, 2, 0, and so on.
    /// </summary>
    private int dialougeNumber;
    [SerializeField]
    private List<NPCMessage> freeResponse;

    private bool escaped;

    public override void DoEvent()
    {
        GrabNextDialouge();
        EndEvent();
    }

    public List<NpcDialougeChain> GetNovakResponses()
    {
        return novakResponses;
    }

    void GrabNextDialouge()
    {
        if (!escaped)
        {
            GetComponent<NPC>().InsertDialouge(novakResponses[dialougeNumber].dialogue);
            if (dialougeNumber < novakResponses.Count - 1)
                dialougeNumber++;
            else
                dialougeNumber = 0;
        }
        else
            GetComponent<NPC>().InsertDialouge(freeResponse);
    }

    // Start is called before the first frame update
    void Start()
    {
        LocalizationManager.Localize(ref novakResponses, 3, gameObject.name);
        dialougeNumber = 0;
        GetRandomPosition();
    }

    void GetRandomPosition()
    {
        // The target is in the sprite's local space, with z fixed at 1 to match the sprite's
        // plane.
        float xPos = Random.Range(minCorner.x, maxCorner.x);
        float yPos = Random.Range(minCorner.y, maxCorner.y);
        targetPos = new Vector3(xPos, yPos, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!escaped)
        {
            // The 0.01 tolerance avoids needing an exact float match before a new target is
            // picked.
            if (Vector3.Distance(targetPos, novakSprite.transform.localPosition) < .01f)
            {
                GetRandomPosition();
            }
            else
            {
                novakSprite.transform.localPosition = Vector3.MoveTowards(novakSprite.transform.localPosition, targetPos, Time.deltaTime * moveSpeed);
            }
        }
        else if(!GetComponent<NPC>().initiated)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, Time.deltaTime * moveSpeed);
            // Called on every frame of this branch, but the earliest scheduled destroy wins, so
            // the object goes about 2.75 s after it starts leaving.
            Destroy(gameObject, 2.75f);
        }
        else
        {
            // Once the sprite child is within 0.1 of the centre, it is swapped for this object's
            // own SpriteRenderer.
            if(Vector3.Distance(novakSprite.transform.localPosition, new Vector3(0f, 0f, 1f)) <= .1f)
            {
                novakSprite.gameObject.SetActive(false);
                GetComponent<SpriteRenderer>().enabled = true;
            }
            else
            {
                novakSprite.transform.localPosition = Vector3.MoveTowards(novakSprite.transform.localPosition, new Vector3(0f, 0f, 1f), Time.deltaTime * moveSpeed);
            }
        }
    }

    public void Escape()
    {
        escaped = true;
        transform.parent = null;
        // The parent is cleared first, so localPosition here equals the world position and the
        // target is 25 world units straight up.
        targetPos = transform.localPosition + (Vector3.up * 25f);
        GetComponent<BoxCollider>().enabled = false;
        Player2_5D.player.FreezePlayer();
        GetComponent<NPC>().InitiateDialouge(false, true);
    }
}
