/*
 * Pans the player camera toward a fixed world position at constant speed, ending within 0.015
 * units; toPlayer instead reparents it to the player, resumes following and ends at once.
 */
using UnityEngine;

public class Event_PanCameraV2 : NPC_Event {

    [SerializeField] private Vector3 targetPosition;
    private bool changing = false;

    [SerializeField] private float cameraPanSpeed = 1.5f;

    private Camera cam;

    [SerializeField]private bool toPlayer = false;

    /// <summary>
    /// Static, so it is shared by all instances; Start resets it, the first pan records the main
    /// camera's position and a toPlayer event clears it again.
    /// </summary>
    private static Vector3 startPosition;

    void Start()
    {
        startPosition = Vector3.zero;
    }

    public override void DoEvent()
    {
        cam = PartyCameraFollower.playerCam;
        if (startPosition == Vector3.zero)
        {
            startPosition = Camera.main.transform.position;
        }
        if (toPlayer)
        {
            changing = false;
            startPosition = Vector3.zero;
            cam.transform.parent = Player2_5D.player.transform;
            cam.GetComponent<PartyCameraFollower>().enabled = true;
            cam.GetComponent<PartyCameraFollower>().following = true;
            EndEvent();
        }
        else
        {
            cam.GetComponent<PartyCameraFollower>().following = false;
            changing = true;
        }
    }

    void Update()
    {
        if (changing && !PauseController_2D.paused)
        {
            // MoveTowards never passes the target, so the distance check is reached; at 1.5 units
            // per second, a 3 unit pan takes two seconds.
            cam.transform.position = Vector3.MoveTowards(cam.transform.position, targetPosition, Time.deltaTime * cameraPanSpeed);
            if (Vector3.Distance(cam.transform.position, targetPosition) < 0.015f)
            {
                changing = false;
                EndEvent();
            }
        }
    }
}
