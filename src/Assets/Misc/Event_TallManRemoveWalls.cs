/*
 * DoEvent ends the event at once but sets a flag. Update then moves the stairs, bedroom and living
 * room apart at leaveSpeed for six seconds and destroys them. For the first second the camera's
 * colour drift is 0.2, and after that it is set to zero every frame.
 */
using UnityEngine;

/// <summary>
/// Makes the walls leave.
/// </summary>

public class Event_TallManRemoveWalls : NPC_Event
{
    [SerializeField]
    float leaveSpeed;

    [SerializeField]
    GameObject stairs;

    [SerializeField]
    GameObject bedroom;

    [SerializeField]
    GameObject livingRoom;

    bool removing = false;

    float leaveTime = 6f;

    float shakeTime = 1f;

    public override void DoEvent()
    {
        removing = true;
        EndEvent();
    }

    private void Update()
    {
        if (removing)
        {
            if(shakeTime > 0)
            {
                shakeTime -= Time.deltaTime;
                Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = 0.2f;
            }
            else
            {
                Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
            }


            // Left times negative leaveSpeed moves the stairs toward their local positive X.
            stairs.transform.Translate(Vector3.left * Time.deltaTime * -leaveSpeed);

            bedroom.transform.Translate(Vector3.up *   Time.deltaTime *  leaveSpeed);
            livingRoom.transform.Translate(Vector3.down * Time.deltaTime *  leaveSpeed);
            leaveTime -= Time.deltaTime;

            // The stairs and living room colliders are turned off every frame while the pieces
            // move.
            stairs.GetComponent<MeshCollider>().enabled = false;
            livingRoom.GetComponent<MeshCollider>().enabled = false;

            // Clearing removing after the Destroy calls stops later frames from touching the
            // destroyed objects.
            if (leaveTime <= 0)
            {
                Destroy(stairs.gameObject);
                Destroy(bedroom.gameObject);
                Destroy(livingRoom.gameObject);
                removing = false;
            }
        }
    }
}
