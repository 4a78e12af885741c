/*
 * Fades the player camera's background from white to a dark grey after the event fires. The event
 * ends at once, so the fade runs on its own in Update.
 */
using UnityEngine;

public class Event_DarkenWindows : NPC_Event
{
    bool darkening;
    float fadeTime;
    public override void DoEvent()
    {
        darkening = true;
        EndEvent();
    }

    void Update()
    {
        if (darkening == true)
        {
            Player3D.player.transform.GetChild(0).GetComponent<Camera>().backgroundColor = Color.Lerp(Color.white, new Color(0.098f, 0.098f, 0.098f), fadeTime);
            // At half speed fadeTime reaches 1 after two seconds; after one second it is 0.5,
            // halfway grey.
            fadeTime += Time.deltaTime * 0.5f;
            if (fadeTime >= 1f)
            {
                darkening = false;
                Player3D.player.transform.GetChild(0).GetComponent<Camera>().backgroundColor = new Color(0.09803922f, 0.09803922f, 0.09803922f);
            }
        }
    }
}
