/*
 * Keeps an object drifting in a local rectangle. It moves toward a random point within minX to
 * maxX and minY to maxY at local z 0, and picks a new point on arrival.
 */
using UnityEngine;

public class CylinderShapes : MonoBehaviour
{
    [SerializeField] private float moveSpeed;
    [SerializeField] private float minX;
    [SerializeField] private float maxX;
    [SerializeField] private float minY;
    [SerializeField] private float maxY;
    private Vector3 targetPos;

    // Use this for initialization
    void Start()
    {
        GetNextPos();
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, Time.deltaTime * moveSpeed);
        // The arrival threshold is 0.025 local units, at which point a new point is chosen.
        if (Vector3.Distance(transform.localPosition, targetPos) < 0.025f)
        {
            GetNextPos();
        }
    }

    private void GetNextPos()
    {
        float randomX = Random.Range(minX, maxX);
        float randomY = Random.Range(minY, maxY);
        targetPos = new Vector3(randomX, randomY, 0);
    }
}
