/*
 * Runs a two-phase screen transition that Transition starts and Update then drives. Phase one
 * raises curTime from 0 to 1 at transitionSpeed per second, lerping RetroSize resolution from
 * start to end and AnalogGlitch colorDrift from 0 to 0.75. At 1 it sets camera colors, Posterize,
 * fog, and swaps the from and to objects. Phase two runs the same lerps back, then disables
 * RetroSize and hides myUI. The object needs AudioSource, RetroSize and AnalogGlitch components.
 */
using UnityEngine;
using Assets.Scripts.Cam.Effects;
using Kino;

/// <summary>Business logic for transitioning to another level</summary>
public class DowngradeTransition3D : MonoBehaviour
{
    /// <summary>
    /// What are we converting from.
    /// </summary>
    [SerializeField]
    private GameObject[] from; 

    /// <summary>
    /// What are we converting to.
    /// </summary>
    [SerializeField]
    private GameObject[] to;

    /// <summary>
    /// How fast the transition is going.
    /// </summary>
    [SerializeField]
    private float transitionSpeed;

    /// <summary>
    /// Starting horizontal resolution.
    /// </summary>
    [SerializeField]
    private int startHorizontal;

    /// <summary>
    /// Starting vertical resolution.
    /// </summary>
    [SerializeField]
    private int startVertical;

    /// <summary>
    /// Ending horizontal resolution.
    /// </summary>
    [SerializeField]
    private int endHorizontal;

    /// <summary>
    /// Ending vertical resolution.
    /// </summary>
    [SerializeField]
    private int endVertical;

    /// <summary>
    /// Lerp parameter for the current phase, reset to 0 at each phase start. With transitionSpeed
    /// 0.5 each phase lasts about two seconds.
    /// </summary>
    private float curTime;

    /// <summary>
    /// Transitioning into the effect.
    /// </summary>
    private bool transitioningIn;

    /// <summary>
    /// Transitioning back out of the effect.
    /// </summary>
    private bool transitioningOut;

    /// <summary>
    /// Screen fade effect
    /// </summary>
    [SerializeField]
    private GameObject myUI;

    [SerializeField]
    private Camera[] allCams;

    [SerializeField]
    private Color newCamColor;

    /// <summary>
    /// When set, EnvironmentSpriteFactory.GetCameraColor overrides both newCamColor and fogColor.
    /// </summary>
    [SerializeField]
    private bool isFaveColor;

    [SerializeField]
    private bool enablePosterize;

    [SerializeField]
    private bool enableFog;

    [SerializeField]
    private Color fogColor;

    [SerializeField]
    private AudioClip transitionSound;

    /// <summary>
    /// When false, fog runs from 5 to 25 regardless of fogNear and fogFar.
    /// </summary>
    [SerializeField]
    private bool customFogSettings;

    [SerializeField]
    private float fogNear, fogFar;

    /// <summary>
    /// Performs the transition.
    /// </summary>
    public void Transition()
    {
        GetComponent<AudioSource>().PlayOneShot(transitionSound);
        // A transition during the glitch ending also stops tearing and clears the player camera's
        // scan-line jitter; ending is cleared in either case.
        if (Game3DGlitchManager.manager.ending)
        {
            Game3DGlitchManager.manager.canTear = false;
            Player3D.player.transform.GetChild(0).GetComponent<AnalogGlitch>().scanLineJitter = 0.0f;
        }

        Game3DGlitchManager.manager.ending = false;
        // Enabled here so the first Update frame already drives the resolution.
        GetComponent<RetroSize>().enabled = true;
        curTime = 0;
        transitioningIn = true;
        myUI.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (transitioningIn)
        {
            // Mathf.Lerp clamps t, so overshooting curTime on the last frame does not overshoot
            // the resolution; the int cast truncates.
            GetComponent<RetroSize>().horizontalResolution = (int)Mathf.Lerp(startHorizontal, endHorizontal, curTime);
            GetComponent<RetroSize>().verticalResolution = (int)Mathf.Lerp(startVertical, endVertical, curTime);
            GetComponent<RetroSize>().verticalResolution = (int)Mathf.Lerp(startVertical, endVertical, curTime);
            GetComponent<AnalogGlitch>().colorDrift = Mathf.Lerp(0.0f, 0.75f, curTime);

            curTime += Time.deltaTime * transitionSpeed;
            if (curTime >= 1)
            {
                transitioningIn = false;
                transitioningOut = true;

                // Environment changes happen once, at the midpoint, while the screen is most
                // degraded. Posterize is only toggled on cameras that have it.
                for (int i = 0; i < allCams.Length; i++)
                {
                    allCams[i].backgroundColor = newCamColor;
                    if (isFaveColor)
                    {
                        allCams[i].backgroundColor = EnvironmentSpriteFactory.GetCameraColor();
                    }

                    if (allCams[i].gameObject.GetComponent<Posterize>() != null)
                    {
                        allCams[i].gameObject.GetComponent<Posterize>().enabled = enablePosterize;
                    }
                }

                RenderSettings.fog = enableFog;
                if (isFaveColor)
                {
                    RenderSettings.fogColor = EnvironmentSpriteFactory.GetCameraColor();
                }
                else
                {
                    RenderSettings.fogColor = fogColor;
                }

                if (customFogSettings)
                {
                    RenderSettings.fogEndDistance = fogFar;
                    RenderSettings.fogStartDistance = fogNear;
                }
                else
                {
                    RenderSettings.fogEndDistance = 25.0f;
                    RenderSettings.fogStartDistance = 5.0f;
                }

                // The from objects are deactivated before the to objects are activated, so an
                // object listed in both ends up active.
                foreach (GameObject obj in from)
                {
                    obj.SetActive(false);
                }

                foreach (GameObject obj in to)
                {
                    obj.SetActive(true);
                }

                curTime = 0;
            }
        }
        else if (transitioningOut)
        {
            GetComponent<RetroSize>().horizontalResolution = (int)Mathf.Lerp(endHorizontal, startHorizontal, curTime);
            GetComponent<RetroSize>().verticalResolution = (int)Mathf.Lerp(endVertical, startVertical, curTime);
            GetComponent<AnalogGlitch>().colorDrift = Mathf.Lerp(0.75f, 0.0f, curTime);

            curTime += Time.deltaTime * transitionSpeed;

            if (curTime >= 1)
            {
                // RetroSize is switched off only after the resolution is back at its start values.
                GetComponent<RetroSize>().enabled = false;
                transitioningOut = false;
                myUI.gameObject.SetActive(false);
            }
        }
    }
}
