/*
 * Moves the camera toward the player every frame. In follow mode it copies the player's position
 * directly. Otherwise it detaches from its parent unless an ObjectShaker is shaking, clamps the
 * target into the xMin..xMax and yMin..yMax box, and applies it. xLocked keeps the current x, and
 * yLocked keeps the current y.
 */
using UnityEngine;

public class Camera2D : MonoBehaviour {

    public Transform playerTransform;
    [SerializeField]
    private float xMin;
    [SerializeField]
    private float xMax;
    [SerializeField]
    private float yMin;
    [SerializeField]
    private float yMax;
    public bool xLocked;
    public bool yLocked;
    private float yOffset;
    public bool activateFollow;
    private Vector2 targetPos;

    void Update()
    {
        targetPos = playerTransform.position;

        if (activateFollow) {
            transform.position = targetPos;
        }
        else {
            // The camera stays parented while an ObjectShaker on it is shaking.
            if (GetComponent<ObjectShaker>() == null || !GetComponent<ObjectShaker>().isShaking) {
                transform.parent = null;
            }
            // Example: with xMin 0 and xMax 10, a player at x = -3 gives x = 0 and at x = 12 gives
            // x = 10; y is clamped the same way.
            if (targetPos.x < xMin) {
                targetPos = new Vector2(xMin, targetPos.y);
            }
            else if (targetPos.x > xMax) {

                targetPos = new Vector2(xMax, targetPos.y);
            }

            if (targetPos.y < yMin) {
                targetPos = new Vector2(targetPos.x, yMin);
            }
            else if (targetPos.y > yMax) {
                targetPos = new Vector2(targetPos.x, yMax);
            }

            // xLocked is checked first, so when both locks are set only y follows.
            if (xLocked) {
                transform.position = new Vector2(transform.position.x, targetPos.y);
            }
            else if (yLocked) {
                transform.position = new Vector2(targetPos.x, transform.position.y);
            }
            else if (!xLocked && !yLocked) {
                transform.position = targetPos;
            }
        }
    }
}
