/*
 * Runs in edit mode and only holds five inspector booleans; Start does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NPC_Helper : MonoBehaviour
{
    public bool setAllToObject;
    public bool setAllToNPC;
    public bool clearAll;
    public bool checkUsesPlayerPrefs;

    public bool fixNightNPCS;
    // Use this for initialization
    void Start()
    {

    }

   
}
