/*
 * DoEvent sets tallMan's mesh split to 0.45 and starts a half-second burst. During it, Update
 * shakes the player's camera and sets its colour drift to 0.5 every frame. When the timer expires,
 * the split drops to 0.015 and the drift returns to zero.
 */
using UnityEngine;

/// <summary>
/// Plays the cutting-off-tortley-during-respond sequence.
/// </summary>

public class Event_TortleyResponseBreak : NPC_Event
{
    [SerializeField]
    CharacterGlitch3D tallMan;

    [SerializeField]
    Camera mainCam;

    bool breaking = false;

    float breakTimer = 0.5f;


    void Start()
    {
        // Whatever camera is assigned in the inspector is replaced here by the Camera on the
        // player's first child.
        mainCam = Player3D.player.transform.GetChild(0).GetComponent<Camera>();
    }

    public override void DoEvent()
    {
        tallMan.SetMeshSplitAmount(0.45f);
        // Resetting the timer lets a repeat call restart the full half second.
        breakTimer = 0.5f;
        breaking = true;
        EndEvent();
    }

    void Update()
    {
        if (breaking)
        {
            Player3D.player.transform.GetChild(0).GetComponent<ObjectShaker>().InitiateShake(0.2f, true);
            mainCam.GetComponent<Kino.AnalogGlitch>().colorDrift = 0.50f;

            breakTimer -= Time.deltaTime;

            if (breakTimer <= 0)
            {
                tallMan.SetMeshSplitAmount(0.015f);
                mainCam.GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
                breaking = false;
            }
        }
    }
}
