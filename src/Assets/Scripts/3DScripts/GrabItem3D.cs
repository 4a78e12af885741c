/*
 * Grab optionally starts an NPC's dialogue, hides this object and reveals a linked item. Update
 * can switch off the box collider while a given message box is open, so the object stops taking
 * collider contact during that dialogue.
 */
using UnityEngine;

public class GrabItem3D : MonoBehaviour
{
    [SerializeField]
    private GameObject item;
    [SerializeField]
    private bool disableOnGrab;
    
    public bool waitForMsgBox;
    [SerializeField]
    private GameObject msgBox;
    [SerializeField]
    private NPC npcToInitiate;

    public void Grab()
    {
        if(npcToInitiate != null)
        {
            npcToInitiate.InitiateDialouge(false, true);
        }
        if(disableOnGrab)
        {
            gameObject.SetActive(false);
        }
        if(item != null)
        {
            item.SetActive(true);
        }
    }

    private void Update()
    {
        if(waitForMsgBox)
        {
            if(msgBox.activeInHierarchy)
            {
                GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                GetComponent<BoxCollider>().enabled = true;
            }
        }
    }
}
