/*
 * Calls SecureSaveSetup.Unlock at startup and sets a 1920×1080 borderless full-screen window;
 * Force lets other code reapply that resolution.
 */
using UnityEngine;
using SharpAESCrypt;


public class ForceResolution : MonoBehaviour
{
    void Start()
    {
        SecureSaveSetup.Unlock();
        Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
    }

    public static void Force()
    {
        Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
    }
}
