/*
 * Once the player is within 4 units of this object, it enables the object's NPC and
 * NPCDialougeCustomizer components if present. It then disables itself so the distance check
 * stops.
 */
using UnityEngine;

public class NPCEnabler : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {



        if (Vector2.Distance(Player2D.player.transform.position, transform.position) < 4f)
        {
            if (GetComponent<NPC>() != null)
            {
                GetComponent<NPC>().enabled = true;
            }

            if (GetComponent<NPCDialougeCustomizer>() != null)
            {
                GetComponent<NPCDialougeCustomizer>().enabled = true;
            }


            GetComponent<NPCEnabler>().enabled = false;
        }


    }
}
