/*
 * Registers a static instance, spikes the player camera's scan-line jitter to 0.5 and shows the
 * buddy hand at start, then decays the jitter toward a floor.
 */
using UnityEngine;
using Kino;

public class GiantThem : MonoBehaviour
{
    public static GiantThem them;
    private void Awake()
    {
        them = this;
    }
    void Start()
    {
        Player3D.player.transform.GetChild(0).GetComponent<AnalogGlitch>().scanLineJitter = 0.5f;
        BuddyHandController3D.buddyHand.gameObject.SetActive(true);
    }

    void Update()
    {
        // Decays at 0.5 per second and stops at or just below 0.15, which takes about 0.7 s from
        // 0.5.
        if (Player3D.player.transform.GetChild(0).GetComponent<AnalogGlitch>().scanLineJitter > 0.15f)
        {
            Player3D.player.transform.GetChild(0).GetComponent<AnalogGlitch>().scanLineJitter -= Time.deltaTime * 0.5f;
        }
    }
}
