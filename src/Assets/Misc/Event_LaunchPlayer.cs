/*
 * Each DoEvent plays a sound, freezes the player and moves them one step closer to a point at
 * centerChair's X, height 0.65 and targetZ.
 */
using UnityEngine;

/// <summary>
/// Pushes the player forwards.
/// </summary>

public class Event_LaunchPlayer : NPC_Event
{
    [SerializeField]
    int pushCount;
    private int curPushCount = 0;
    [SerializeField]
    float timePerPush;

    [SerializeField]
    float targetZ;

    [SerializeField]
    GameObject centerChair;

    Vector3 targetPos;
    Vector3 startPos;

    float pushTimer = 0;
    bool pushing = false;

    [SerializeField]
    AudioClip launchSound;

    private void Start()
    {
        startPos = Vector3.zero;
    }

    public override void DoEvent()
    {
        GetComponent<AudioSource>().PlayOneShot(launchSound);
        Player3D.Freeze();
        // A zero startPos means not yet set, so the position from the first call is kept for all
        // later steps.
        if (startPos == Vector3.zero)
        {
            startPos = Player3D.player.transform.position;
        }

        targetPos = centerChair.transform.position;
        targetPos.y = 0.65f;

        targetPos.z = targetZ;

        Push();

        EndEvent();
    }

    void Push()
    {
        curPushCount++;
        // With pushCount 4, successive calls place the player at 0.25, 0.5, 0.75 and 1 of the way
        // to targetPos.
        Player3D.player.transform.position = Vector3.Lerp(startPos, targetPos, ((float)curPushCount / (float)pushCount));
    }
}
