/*
 * Fades this sprite's alpha out at 1.5 per second once the current encounter's NPC stops being
 * initiated, then destroys the object.
 */
using UnityEngine;

public class FinalFightBlack : MonoBehaviour
{
    private void Update()
    {
        if(!EncounterController.currentEncounter.GetComponent<NPC>().initiated)
        {
            GetComponent<SpriteRenderer>().color -= new Color(0f, 0f, 0f, 1.5f) * Time.deltaTime;
            if (GetComponent<SpriteRenderer>().color.a <= 0f)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
