using UnityEngine;
using Kino;

/// <summary>
/// Start and Update here perform no work.
/// </summary>
public class ChaseHouseRoomEnabler : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
