/*
 * Maps a distance ratio onto three serialized min-to-max ranges for volume, tap timing and shake
 * strength.
 */
using UnityEngine;
[System.Serializable]
class TapData
{
    [SerializeField] private float minVolume;
    [SerializeField] private float maxVolume;    [SerializeField] private float minTapTime;
    [SerializeField] private float maxTapTime;

    [SerializeField] private float minShake;
    [SerializeField] private float maxShake;

    public float GetVolume(float curDistance, float maxDistance)
    {
        // Lerp clamps the ratio to 0..1. With min 0.2 and max 1, a distance of 5 out of 10 gives
        // 0.6, and anything past maxDistance gives 1.
        return Mathf.Lerp(minVolume, maxVolume, curDistance / maxDistance);
    }
    public float GetTapTime(float curDistance, float maxDistance)
    {
        return Mathf.Lerp(minTapTime, maxTapTime, curDistance / maxDistance);
    }
    public float GetShakeIntensity(float curDistance, float maxDistance)
    {
        return Mathf.Lerp(minShake, maxShake, curDistance / maxDistance);
    }
}
