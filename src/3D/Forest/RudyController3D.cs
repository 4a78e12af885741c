/*
 * Makes the NPC voice its worried messages one at a time, in order, whenever the player is not
 * safe and the NPC isn't already talking. If that happens again after every message has been used,
 * the object is deactivated instead.
 */
using UnityEngine;

public class RudyController3D : MonoBehaviour
{
    [SerializeField]
    private float minXZone;
    [SerializeField]
    private float maxXZone;
    [SerializeField]
    private float safeAngleZone;
    [SerializeField]
    private float safeDistance; 

    [SerializeField]
    private string[] worriedMessages;
    private int msgIndex;
    
    // Update is called once per frame
    void Update()
    {
        if(!Safe() && !GetComponent<NPC>().initiated)
        {
            if(msgIndex >= worriedMessages.Length)
            {
                this.gameObject.SetActive(false);
                return;
            }

            GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[0].text = worriedMessages[msgIndex];
            GetComponent<NPC>().InitiateDialouge();
            msgIndex += 1;
        }
    }

    private bool Safe()
    {
        // The angle is between the camera's forward and the direction from this object to the
        // camera. It is 180 when the object is dead centre in view, so larger values mean nearer
        // the centre.
        float visableDist = Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - this.transform.position);

        if (visableDist > safeAngleZone)
        {
            Vector3 playerPos = Player3D.player.transform.position;

            // Both bounds are exclusive, so a player exactly on minXZone or maxXZone counts as
            // unsafe.
            if (playerPos.x < maxXZone && playerPos.x > minXZone)
                return true;
        }

        return false;
    }
}
