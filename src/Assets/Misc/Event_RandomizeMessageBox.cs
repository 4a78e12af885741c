/*
 * Moves the NPC's message box to a random local X and Y within the serialized ranges, keeps its Z,
 * and ends the event at once.
 */
using UnityEngine;

/// <summary>
/// Randomizes the position of a MessageBox.
/// </summary>

public class Event_RandomizeMessageBox : NPC_Event
{

    [SerializeField]
    float minX = -0.0125f;
    [SerializeField]
    float maxX = 0.0125f;

    [SerializeField]
    float minY = -0.025f;
    [SerializeField]
    float maxY = 0.025f;


    public override void DoEvent()
    {
        float x = Random.Range(minX, maxX);
        float y = Random.Range(minY, maxY);
        float z = GetComponent<NPC>().MessageBoxObject.transform.localPosition.z;

        GetComponent<NPC>().MessageBoxObject.transform.localPosition = new Vector3(x, y, z);

        EndEvent();
    }
}
