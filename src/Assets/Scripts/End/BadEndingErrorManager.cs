/*
 * Reveals its child error objects one every 0.25 seconds while shaking all of them, and publishes
 * itself through a static field so the bad-ending crash can hide the whole group.
 */
using UnityEngine;

public class BadEndingErrorManager : MonoBehaviour
{
    private int index;
    private float outputTime = 0.25f, timer;

    public static GameObject BadEndingErrors;

    void Start()
    {
        // Other scripts reach this object through the static field, so they must not use it before
        // this Start runs.
        BadEndingErrors = gameObject;
    }

    void Update()
    {
        foreach (Transform child in transform)
        {
            child.GetComponent<ObjectShaker>().InitiateShake(0.05f, true);
        }

        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }

        // timer starts at 0, so the first child appears on the first frame; with four children the
        // last one appears about 0.75 seconds later.
        if (timer <= 0 && index < transform.childCount)
        {
            transform.GetChild(index).gameObject.SetActive(true);
            index++;
            timer = outputTime;
        }
    }
}
