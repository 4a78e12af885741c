/*
 * Caps the game at 60 frames per second as soon as this object awakes.
 */
using UnityEngine;

public class FrameRateLimiter : MonoBehaviour
{
    void Awake()
    {
        // Unity ignores targetFrameRate while vSync is on, so vSync is turned off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }
}
