/*
 * Turns this object every frame to face the serialized target, using world up as the up hint.
 */
using UnityEngine;

public class KingRaffLazer : MonoBehaviour
{
    [SerializeField]
    Transform target;

    public KingRaffLazer() { }

    private void Update()
    {
        transform.LookAt(target, Vector3.up);
    }
}
