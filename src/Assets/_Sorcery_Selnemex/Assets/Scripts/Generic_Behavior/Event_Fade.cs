using UnityEngine;

/// <summary>
/// Script used to fade in and out of the screen. This will also cover up the player's position
/// until they leave the purview of the scenefade
/// </summary>
public class Event_Fade : NPC_Event
{
    // Two GameObjects. One to hide, another to show
    [SerializeField] private GameObject objectToHide;
    [SerializeField] private GameObject objectToShow;
    [SerializeField] private GameObject fade; // The GameObject that includes SceneFade
    [SerializeField] private bool removeParent = true;  // Whether to remove the parent of the camera

    [SerializeField] private SceneFade.TargetPlayerDirection dir = SceneFade.TargetPlayerDirection.NONE;    // What direction to move

    private bool fading;    // If fading is in progress
    /// <summary>
    /// These are the seconds before EndEvent. The value is reset to 2.5 after each fade so the
    /// event can run again.
    /// </summary>
    private float fadeTimer = 2.5f; // Amount of time of the fade
    private static GameObject mainCam;  // Camera reference

    /// <summary>
    /// EndEvent is not called here. Update calls it once fadeTimer reaches zero.
    /// </summary>
    public override void DoEvent()
    {
        Transition();
    }

    private void Update()
    {
            if (fading)
            {
                fadeTimer -= Time.deltaTime;

                if (fadeTimer <= 0)
                {
                    fading = false;
                    fadeTimer = 2.5f;
                    EndEvent();
                }
            }
    }

    /// <summary>
    /// Sets up the fade object for fading, using the 2.5D fader when there is no SceneFade,
    /// also freeze the player and don't have the camera follow the player
    /// </summary>
    public void Transition()
    {
        if (Player2D.player != null)
        {
            Player2D.player.gameObject.GetComponent<Player2D>().FreezePlayer(null);
            Player2D.player.gameObject.GetComponent<Player2D>().enabled = false;
            Player2D.player.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
        // Detaching the camera stops it following the player while the fade runs.
        Camera.main.transform.parent = null;

        // SceneFade is used when present. Otherwise the object must hold SceneFader_2_5, and
        // Player2_5D.player must exist.
        if (fade.GetComponent<SceneFade>() != null)
        {
            fade.GetComponent<SceneFade>().SetupTransition(objectToHide, objectToShow, Player2D.player.transform.position, true, removeParent, 0f, dir, false, false, false);
        }
        else
        {
            fade.GetComponent<SceneFader_2_5>().SetupTransition(objectToHide, objectToShow, Player2_5D.player.transform.position, true, 0f, SceneFader_2_5.TargetPlayerDirection.RIGHT, true, true, true, false);
        }

        fade.SetActive(true);
            fading = true;
    }
}
