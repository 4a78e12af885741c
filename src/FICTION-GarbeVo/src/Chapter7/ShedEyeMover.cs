/*
 * Makes an object wander around its starting local position. It picks a random target up to 0.05
 * away on x and y, moves toward it at moveSpeed units per second, and picks a new target on
 * arrival.
 */
using UnityEngine;

public class ShedEyeMover : MonoBehaviour {
    private Vector3 startPos;
    private Vector3 targetPos;

    [SerializeField]
    float moveSpeed = 0.025f;

    private float maxOffset = 0.05f;

    
    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.localPosition;
        GetNewPos();
    }

    private void GetNewPos() {
        targetPos = startPos + new Vector3(
            UnityEngine.Random.Range(-maxOffset, maxOffset),
            UnityEngine.Random.Range(-maxOffset, maxOffset),
            0
            );
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition=Vector3.MoveTowards(transform.localPosition, targetPos, moveSpeed * Time.deltaTime);

        // MoveTowards lands exactly on the target when it is within one step, so this equality
        // test is reached.
        if (transform.localPosition==targetPos) {
            GetNewPos();
        }
    }
}
