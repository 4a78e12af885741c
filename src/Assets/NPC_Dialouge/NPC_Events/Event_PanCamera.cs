/*
 * Takes the main camera off its Camera2D follow script and moves it toward a target position and
 * zoom over several frames. The event ends only when both the position and the zoom are within 0.1
 * of their targets.
 */
using UnityEngine;

public class Event_PanCamera : NPC_Event
{
    [SerializeField]
    private Vector3 targetPosition;
    [SerializeField]
    private float panSpeed;
    [SerializeField]
    private float targetZoom;
    [SerializeField]
    private float zoomSpeed;
    [SerializeField]
    private bool toPlayer;

    /// <summary>
    /// Set by DoEvent and cleared on arrival; Update does nothing while it is false.
    /// </summary>
    private bool updating;

    public override void DoEvent()
    {
        updating = true;
        Camera.main.GetComponent<Camera2D>().enabled = false;
        // Unparenting the camera keeps a moving parent from carrying it along during the pan.
        Camera.main.transform.parent = null;


        if (toPlayer)
        {
            targetPosition = Player2D.player.transform.position;
            // z is forced to -10 so the camera does not take the player's depth.
            targetPosition = new Vector3(targetPosition.x, targetPosition.y, -10);
        }

    }

    void Update()
    {
        if(updating && !PauseController_2D.paused)
        {
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, targetPosition, panSpeed * Time.deltaTime);
            // zoomSpeed is a fixed per-frame Lerp fraction that is not scaled by time: 0.1 closes
            // 10% of the remaining zoom gap each frame.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, targetZoom, zoomSpeed);

            if(Vector3.Distance(Camera.main.transform.position, targetPosition) <= 0.1f && Mathf.Abs(Camera.main.orthographicSize - targetZoom) <= 0.1f)
            {
                if (toPlayer)
                {
                    // Camera2D is turned back on only when panning to the player. Otherwise the
                    // camera stays where it stopped.
                    Camera.main.GetComponent<Camera2D>().enabled = true;
                }

                updating = false;
                EndEvent();
            }
        }
    }
}
