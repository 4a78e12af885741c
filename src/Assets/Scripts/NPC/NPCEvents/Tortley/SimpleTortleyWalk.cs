/*
 * Moves the object by xSpeed and ySpeed units per second every frame, scaled by Time.deltaTime.
 * Each time it is enabled, it hides the sprite of previousTortley if one is assigned.
 */
using UnityEngine;

public class SimpleTortleyWalk : MonoBehaviour
{
    [SerializeField]
    private float xSpeed, ySpeed;

    [SerializeField]
    private GameObject previousTortley;

    private void OnEnable()
    {
        if(previousTortley != null)
        {
            previousTortley.GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    private void Update()
    {
        this.transform.Translate(new Vector3(xSpeed * Time.deltaTime, ySpeed * Time.deltaTime, 0));
    }
}
