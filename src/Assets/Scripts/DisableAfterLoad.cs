using UnityEngine;

public class DisableAfterLoad : MonoBehaviour
{
    [SerializeField]
    float delay;

    [SerializeField]
    bool performOnEnable;
    float d;

    // Start is called before the first frame update
    void Start()
    {
        // A zero delay hides the object at once. A negative delay never hides it, since Update
        // only counts down from above 0.
        if (delay == 0)
        {
            gameObject.SetActive(false);
        }
        d = delay;
    }

    // Update is called once per frame
    void Update()
    {
        // After firing, d stays at or below 0, so re-enabling the object does not start another
        // countdown.
        if (d > 0)
        {
            d -= Time.deltaTime;

            if (d <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
