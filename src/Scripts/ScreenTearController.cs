/*
 * Shows tearParent for a random 1-3.75 seconds, then hides it for a random 4.75-8.75 seconds,
 * drawing each length when the state flips. Both timers start at zero, so the first frame flips
 * whatever state the scene began in.
 */
using UnityEngine;

public class ScreenTearController : MonoBehaviour
{
    float waitTime;
    float tearTime;

    [SerializeField]
    GameObject tearParent;

    void Update()
    {
        if (tearParent.activeInHierarchy)
        {
            tearTime -= Time.deltaTime;
            if (tearTime <= 0)
            {
                waitTime = Random.Range(4.75f, 8.75f);
                tearParent.gameObject.SetActive(false);
            }
        }
        else
        {
            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                tearTime = Random.Range(1f, 3.75f);
                tearParent.gameObject.SetActive(true);
            }
        }
    }
}
