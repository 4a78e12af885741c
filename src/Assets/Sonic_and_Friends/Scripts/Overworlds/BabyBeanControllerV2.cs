/*
 * Walks a spawned bean in a straight line toward a target hole at 4.5 units per second, keeping
 * its own height, and destroys it once it is within 0.1 units.
 */
using UnityEngine;

public class BabyBeanControllerV2 : MonoBehaviour
{
    private Vector3 targetPosition;
    private float moveSpeed = 4.5f;

    public void SetTargetHole(Transform target)
    {
        targetPosition = target.transform.position;
        targetPosition.y = transform.position.y;
        // A target to the left flips the sprite to face it.
        if(transform.position.x - targetPosition.x > 0)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
    }

    private void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
        if(Vector3.Distance(transform.position, targetPosition) < 0.1f)
        {
            Destroy(gameObject);
        }
    }
}
