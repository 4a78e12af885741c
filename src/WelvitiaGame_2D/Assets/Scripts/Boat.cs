/*
 * Keeps a static reference to the boat and starts its arrival dialogue one second after the scene
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Starts the boat arrival dialogue in the area Nibbley_Mines
public class Boat : MonoBehaviour
{
    public static bool isArriving;

    public static Boat boat;

    private void Awake()
    {
        boat = this;
    }

    void Start()
    {
        // The flag is set right before the check, so the coroutine always starts, and the flag
        // ends up false.
        isArriving = true;
        if (isArriving)
        {
            StartCoroutine(leaveBoat());
            isArriving = false;
        }
    }

    IEnumerator leaveBoat()
    {
        yield return new WaitForSeconds(1f);
        this.GetComponent<NPC>().InitiateDialouge(false, true);
    }
}
