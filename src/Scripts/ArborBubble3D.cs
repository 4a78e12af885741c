/*
 * A bubble that rises and grows until its lifetime runs out, then fades and shrinks until its
 * alpha reaches zero and destroys itself. Pop hides it at once and asks its ArborController3D to
 * speak.
 */
using UnityEngine;

public class ArborBubble3D : MonoBehaviour
{
    public ArborController3D arbor;
    [SerializeField] float bubbleSpeed = 2.5f;
    [SerializeField] float lifeTimer = 1.75f;
    [SerializeField] float fadeSpeed = 4.75f;
    [SerializeField] float maxSize = 0.2f;
    [SerializeField] float growSpeed = 0.75f;

    private void Update()
    {
        // Rise up
        transform.Translate(Vector3.up * bubbleSpeed * Time.deltaTime);

        // Manage lifespan
        lifeTimer -= Time.deltaTime;
        if(lifeTimer <= 0)
        {
            // Shrink and fade
            GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, Time.deltaTime * fadeSpeed);
            transform.localScale -= new Vector3(1, 1, 1) * Time.deltaTime * .5f;
            if (GetComponent<SpriteRenderer>().color.a <= 0)
            {
                Destroy(gameObject);
            }
        }
        else if(transform.localScale.x < maxSize)
        {
            // Grow
            transform.localScale += new Vector3(1, 1, 1) * Time.deltaTime * growSpeed;
        }
    }

    public void Pop()
    {
        gameObject.SetActive(false);
        arbor.Speak();
    }
}
