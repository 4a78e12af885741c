/*
 * Drives one AnalogGlitch value on a camera through three phases. mType picks either color drift
 * or horizontal shake. The value ramps up at 1.75 per second to effectIntenstity, holds there for
 * glitchTime seconds, then ramps down to postIntensity. DoEvent starts the effect after defaulting
 * the camera to Camera.main and turning off its Animator. Glitch restarts it with a new duration
 * and intensity. Update does all the work and turns the Animator back on at the end.
 */
using UnityEngine;
using Kino;

public class Event_PerformGlitchEffect : NPC_Event
{
    bool glitching;
    /// <summary>
    /// Peak value of the driven parameter; Glitch overwrites it.
    /// </summary>
    [SerializeField] float effectIntenstity = 0.25f;
    /// <summary>
    /// Seconds spent holding at the peak; the timer does not run during the ramp up.
    /// </summary>
    [SerializeField] float glitchTime = 0.25f;
    float glitchTimer;

    [SerializeField] Camera targetCam;

    /// <summary>
    /// Value the parameter settles at afterwards, so a nonzero setting leaves a lasting residue.
    /// </summary>
    [SerializeField] float postIntensity;

    [SerializeField] glitchEffectType mType;

    public override void DoEvent()
    {
        if (targetCam == null)
        {
            targetCam = Camera.main;
        }
        // The camera's Animator stays off for the whole effect and is switched back on only when
        // the ramp down finishes.
        targetCam.gameObject.GetComponent<Animator>().enabled = false;
        glitchTimer = glitchTime;
        glitching = true;
        // The event ends right away; the glitch keeps running in Update regardless of the event
        // flow.
        EndEvent();
    }

    /// <summary>
    /// Restarts the effect with the given duration and intensity, keeping the current camera,
    /// effect type and Animator state.
    /// </summary>
    public void Glitch(float time, float intensity)
    {
        effectIntenstity = intensity;
        glitchTime = time;
        glitchTimer = glitchTime;
        glitching = true;
    }

    void Update()
    {
        if (glitching == true)
        {
            if (glitchTimer > 0)
            {
                if (mType == glitchEffectType.colorShift)
                {
                    // Ramp up: going from 0 to a peak of 0.25 takes about 0.14 s. The last step
                    // may overshoot, and the else branch clamps it on the next frame.
                    if (targetCam.GetComponent<AnalogGlitch>().colorDrift < effectIntenstity)
                    {
                        targetCam.GetComponent<AnalogGlitch>().colorDrift += Time.deltaTime * 1.75f;
                    }
                    else
                    {
                        targetCam.GetComponent<AnalogGlitch>().colorDrift = effectIntenstity;
                        // The hold timer only counts down once the peak has been reached.
                        glitchTimer -= Time.deltaTime;
                    }
                }
                else if (mType == glitchEffectType.horizontalShake)
                {
                    if (targetCam.GetComponent<AnalogGlitch>().horizontalShake < effectIntenstity)
                    {
                        targetCam.GetComponent<AnalogGlitch>().horizontalShake += Time.deltaTime * 1.75f;
                    }
                    else
                    {
                        targetCam.GetComponent<AnalogGlitch>().horizontalShake = effectIntenstity;
                        glitchTimer -= Time.deltaTime;
                    }
                }
            }
            else
            {
                if (mType == glitchEffectType.colorShift)
                {
                    // Ramp down at the same rate; from 0.25 to a postIntensity of 0 takes about
                    // 0.14 s, then the value is clamped exactly.
                    targetCam.GetComponent<AnalogGlitch>().colorDrift -= Time.deltaTime * 1.75f;
                    if (targetCam.GetComponent<AnalogGlitch>().colorDrift <= postIntensity)
                    {
                        targetCam.GetComponent<AnalogGlitch>().colorDrift = postIntensity;
                        glitching = false;
                        targetCam.gameObject.GetComponent<Animator>().enabled = true;
                    }
                }
                else if (mType == glitchEffectType.horizontalShake)
                {
                    targetCam.GetComponent<AnalogGlitch>().horizontalShake -= Time.deltaTime * 1.75f;
                    if (targetCam.GetComponent<AnalogGlitch>().horizontalShake <= postIntensity)
                    {
                        targetCam.GetComponent<AnalogGlitch>().horizontalShake = postIntensity;
                        glitching = false;
                        targetCam.gameObject.GetComponent<Animator>().enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Selects which AnalogGlitch field the effect drives.
    /// </summary>
    enum glitchEffectType
    {
        colorShift,
        horizontalShake
    }

}
