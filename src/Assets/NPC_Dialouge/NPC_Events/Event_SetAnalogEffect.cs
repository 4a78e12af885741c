/*
 * Sets one parameter of the Kino AnalogGlitch effect on a camera to amount, chosen by effectType,
 * then ends at once.
 */
using UnityEngine;
using Kino;

public class Event_SetAnalogEffect : NPC_Event
{
    private enum TYPE
    {
        SHAKE,
        LINE_JITTER,
        COLOR_DRIFT,
        VERTICAL_SHAKE
    }

    [SerializeField]
    private TYPE effectType;
    [SerializeField]
    private float amount;
    [SerializeField]
    private Camera specificCamera;

    public override void DoEvent()
    {

        // Falls back to the main camera when none is assigned. The fallback is stored in the
        // field, so later runs keep using that camera even if Camera.main changes.
        if(specificCamera == null)
        {
            specificCamera = Camera.main;
        }

        // Each type writes exactly one glitch field. For example, VERTICAL_SHAKE with amount 0.5
        // sets verticalJump to 0.5 and leaves the other fields as they were. The camera must carry
        // an AnalogGlitch component.
        switch (effectType)
        {
            case TYPE.SHAKE:
                specificCamera.GetComponent<AnalogGlitch>().horizontalShake = amount;
                break;
            case TYPE.LINE_JITTER:
                specificCamera.GetComponent<AnalogGlitch>().scanLineJitter = amount;
                break;
            case TYPE.COLOR_DRIFT:
                specificCamera.GetComponent<AnalogGlitch>().colorDrift = amount;
                break;
            case TYPE.VERTICAL_SHAKE:
                specificCamera.GetComponent<AnalogGlitch>().verticalJump = amount;
                break;
        }
        EndEvent();
    }

}
