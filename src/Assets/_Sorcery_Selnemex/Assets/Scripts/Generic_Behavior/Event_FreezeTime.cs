using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script that freezes time for a given amount. This is mainly used in 2D scenes. For 2_5D, check FreezeTime_2_5D
/// </summary>
public class Event_FreezeTime : NPC_Event
{
    [SerializeField] private float freezeTime;  // Amount of time to freeze it

	/// <summary>
	/// Set time to near-zero
	/// </summary>
	public override void DoEvent ()
    {
        StartCoroutine(LateStart(freezeTime));
	}

    /// <summary>
    /// Create a delay to unset the time scale
    /// </summary>
    private IEnumerator LateStart(float waitTime)
    {
        // At 0.01, one second of scaled game time takes 100 real seconds.
        Time.timeScale = 0.01f;
        // Real time is used because scaled time barely moves. For example, freezeTime 2 resumes
        // two real seconds later.
        float pauseEndTime = Time.realtimeSinceStartup + waitTime;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        // This always restores 1, not whatever scale was set before the freeze.
        Time.timeScale = 1;
        EndEvent();
    }
}
