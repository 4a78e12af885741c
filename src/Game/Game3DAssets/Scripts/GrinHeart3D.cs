/*
 * Bobs an object up and down between its starting height and 0.25 units above it. It moves at
 * 0.175 units per second along its local up axis, so each leg takes about 1.4 seconds, and it
 * flips direction when it passes either limit.
 */
using UnityEngine;

public class GrinHeart3D : MonoBehaviour
{
    float minY;
    float maxY;
    float bobSpeed = .175f;
    bool movingUp = true;
    // Start is called before the first frame update
    void Start()
    {
        minY = transform.position.y;
        maxY = transform.position.y + .25f;
    }

    // Update is called once per frame
    void Update()
    {
        if (movingUp)
        {
            transform.Translate(Vector3.up * bobSpeed * Time.deltaTime);
            if(transform.position.y >= maxY)
            {
                movingUp = false;
            }
        }
        else
        {
            transform.Translate(Vector3.down * bobSpeed * Time.deltaTime);
            if (transform.position.y <= minY)
            {
                movingUp = true;
            }
        }
    }
}
