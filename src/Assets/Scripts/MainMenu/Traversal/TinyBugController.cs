/*
 * Makes an object wander between random points around its starting position, picking a new point
 * whenever it comes within 0.1 of the current one.
 */
using UnityEngine;

public class TinyBugController : MonoBehaviour
{
    [SerializeField] private float flySpeed;
    [SerializeField] private float maxDistance;
    private Vector3 startPosition;
    private Vector3 targetPosition;

    void Start()
    {
        startPosition = transform.position;
        SetNewTargetPosition();
    }

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * flySpeed);
        if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
        {
            SetNewTargetPosition();
        }
    }

    private void SetNewTargetPosition()
    {
        // Each axis varies on its own, so targets fill a cube of side 2 × maxDistance centred on
        // the start.
        targetPosition = startPosition + new Vector3(Random.Range(-maxDistance, maxDistance), Random.Range(-maxDistance, maxDistance), Random.Range(-maxDistance, maxDistance));
    }
}
