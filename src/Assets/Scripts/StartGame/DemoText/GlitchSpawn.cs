/*
 * Shows this object's sprite as a fast-changing glitch for waitTime seconds after GlitchAppear is
 * called, or on repeat while keepActive is set. When the time runs out, the sprite is hidden.
 * Depending on the flags, the grandparent object is then destroyed or the parent's sprite is shown
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlitchSpawn : MonoBehaviour
{
    [SerializeField]
    private Sprite[] glitches;

    private float currentTime;

    [SerializeField]
    private float waitTime = 0.15f;

    [SerializeField]
    private bool active;

    [SerializeField]
    private bool destroyParent;

    [SerializeField]
    private bool hasParent = true;

    [SerializeField]
    private bool keepActive;

    // Use this for initialization
    void Start()
    {
        currentTime = waitTime;
        GetComponent<SpriteRenderer>().sprite = glitches[Random.Range(0, glitches.Length - 1)];
    }

    // Update is called once per frame
    void Update()
    {
        // While running, a new random sprite is picked every frame, not once per waitTime.
        if (active || keepActive)
        {
            GetComponent<SpriteRenderer>().sprite = glitches[Random.Range(0, glitches.Length - 1)];
            GetComponent<SpriteRenderer>().enabled = true;
            currentTime -= Time.deltaTime;

            if (currentTime < 0)
            {
                // With keepActive, the sprite is shown again on the next frame, so it stays hidden
                // for one frame and the cycle repeats every waitTime.
                if (keepActive)
                {
                    currentTime = waitTime;
                }

                active = false;

                currentTime = waitTime;
                GetComponent<SpriteRenderer>().enabled = false;

                if (destroyParent)
                {
                    // Destroys the parent's parent, so this object needs two levels of parents
                    // when destroyParent is set.
                    Destroy(gameObject.transform.parent.parent.gameObject);
                }

                if (hasParent)
                {
                    transform.parent.GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }
    }

    public void GlitchAppear()
    {
        active = true;
    }
}
