/*
 * Lowers the target sprite's alpha by changeSpeed per second once triggered. With wait set, the
 * event ends when alpha reaches zero; otherwise it ends at once while the fade continues.
 */
using UnityEngine;

public class Event_FadeColorInterpolation : NPC_Event {

    [SerializeField]
    private bool fadeOut;
    [SerializeField]
    private bool wait = true;
    [SerializeField]
    private float changeSpeed = 0.5f;
    [SerializeField]
    private SpriteRenderer target;

    private bool fading = false;
    private float interpolation;

    public override void DoEvent()
    {
        if (!wait) EndEvent();
        fading = true;
    }

	void Update () 
    {
        if (fading)
        {
            // At the default 0.5, a fully opaque sprite takes about two seconds to reach zero
            // alpha.
            target.color -= new Color(0, 0, 0, Time.deltaTime * changeSpeed);
            if (target.color.a <= 0.0f)
            {
                fading = false;
                if (wait)
                    EndEvent();
            }
        }
	}
}
