/*
 * Keeps an old-asset sprite restless. Every 2 to 7.5 seconds it swaps to a random sprite from the
 * parent OldAssetManager. On a separate 2 to 7.5 second timer it jumps to a random point near
 * tortley. On a third cycle it waits, then glitches by snapping between two nearby random
 * rotations every 0.05 s, and then waits again. The static glitchTimerSpeed scales the waits for
 * all instances at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class OldAssetBreaker : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every instance; each instance's Start resets it to 800.
    /// </summary>
    public static float glitchTimerSpeed;

    Vector3 startAngle;
    [SerializeField] float waitTime;
    [SerializeField] float glitchTime;
    [SerializeField] Transform tortley;
    float waitTimer;
    float glitchTimer;

    bool glitching;
    float snapTimer;
    Vector3 rotA;
    Vector3 rotB;
    bool targetingA;
    List<Vector3> originalVertices;
    public bool shatterMesh;
    public float meshShatterPointOffset = 0.025f;
    float teleportTimer;
    float spriteSwapTimer;

    void Start()
    {
        glitchTimerSpeed = 800;
        // Integer Range gives 10 to 19. Scaled by 800, the first glitch starts after roughly
        // 0.0125 to 0.024 s.
        waitTime = Random.Range(10, 20);
        startAngle = transform.localEulerAngles;
        // The first glitch lasts the inspector glitchTime. SetGlitchRotations picks a new
        // glitchTime only after this timer is set, so each random duration applies to the
        // following glitch.
        glitchTimer = glitchTime;
        waitTimer = waitTime;
        targetingA = true;
        originalVertices = new List<Vector3>();

        // Places and skins the object immediately instead of waiting for the first timers.
        Teleport();
        SwapSprite();
    }

    void Update()
    {
        spriteSwapTimer -= Time.deltaTime;
        if (spriteSwapTimer <= 0)
        {
            SwapSprite();
        }

        teleportTimer -= Time.deltaTime;
        if (teleportTimer <= 0)
        {
            Teleport();
        }

        if (waitTimer > 0)
        {
            // Later waits of 100 to 399 divided by 800 give pauses of about 0.125 to 0.5 s.
            waitTimer -= Time.deltaTime * glitchTimerSpeed;

            if (waitTimer <= 0)
            {
                SetGlitchRotations();
                glitching = true;
            }
        }

        if (glitching)
        {
            if (targetingA == true)
            {
                transform.localEulerAngles = rotA;
            }
            else
            {
                transform.localEulerAngles = rotB;
            }

            // snapTimer starts at 0, so the first flip is immediate; after that the pose
            // alternates every 0.05 s, about 20 times a second.
            snapTimer -= Time.deltaTime;

            if (snapTimer <= 0)
            {
                if (targetingA == true)
                {
                    targetingA = false;
                }
                else
                {
                    targetingA = true;
                }

                snapTimer = 0.05f;
            }

            glitchTimer -= Time.deltaTime;

            if (glitchTimer <= 0)
            {
                FixMesh();
                glitchTimer = glitchTime;
                // Integer Range excludes the maximum, so the wait is 100 to 399 before scaling.
                waitTime = Random.Range(100, 400);

                waitTimer = waitTime;
                glitching = false;
            }
        }
    }

    public void SwapSprite()
    {
        GetComponent<SpriteRenderer>().sprite = transform.parent.GetComponent<OldAssetManager>().GetRandomSprite();
        spriteSwapTimer = Random.Range(2f, 7.5f);
    }

    public void Teleport()
    {
        // X always lands 10 to 60 units on the negative side of tortley; y is 0 to 40 above; z is
        // 10 to 60 to either side. With tortley at the origin, rolls of 30, 10 and 20 with a
        // flipped sign give (-30, 10, -20).
        float xPos = Random.Range(10f, 60f);
        xPos *= -1;
        xPos = tortley.transform.position.x + xPos;

        float yPos = Random.Range(0f, 40f);
        yPos = tortley.position.y + yPos;

        float zPos = Random.Range(10f, 60f);
        // Integer Range(0, 2) returns 0 or 1, a coin flip.
        if (Random.Range(0, 2) == 0)
        {
            zPos *= -1;
        }
        zPos = tortley.position.z + zPos;

        transform.position = new Vector3(xPos, yPos, zPos);

        teleportTimer = Random.Range(2f, 7.5f);
    }

    void SetGlitchRotations()
    {
        // Center angles are whole degrees from 0 to 359. Offsets are -5 to 4 on each axis, so the
        // two poses differ by at most 9 degrees per axis.
        Vector3 center = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        rotA = center + new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));
        rotB = center + new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));

        glitchTime = Random.Range(0.1f, 0.75f);

        if (shatterMesh == true)
        {
            BreakMesh();
        }
    }

    void BreakMesh()
    {
    }

    void FixMesh()
    {
    }
}
