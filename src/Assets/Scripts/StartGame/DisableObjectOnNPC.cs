/*
 * Holds two public boolean flags, forceBuddy and disableBuddy, and has no methods.
 */
using UnityEngine;

public class DisableObjectOnNPC : MonoBehaviour
{
    public bool forceBuddy;

    public bool disableBuddy;
}
