/*
 * Makes a sprite character trail a target on the ground plane and fade with distance from it. Each
 * frame Update measures the flat XZ distance to the target, fades the sprite, then either walks
 * toward the target or, after a short delay, switches to idle. Walking and idle animations are
 * Animator triggers named from the lowercased object name, so "Pip" uses "pip_walkf" and
 * "pip_idlef". Kill stops the movement while the fade keeps running, and the spawned blood puddle
 * keeps copying that fade.
 */
using UnityEngine;

public class Follower3D : MonoBehaviour
{
    public Transform myFollowTarget;
    bool stopped;
    bool dead;
    [SerializeField]
    GameObject bloodSpillPrefab;
    /// <summary>
    /// Set only by Kill; holds the blood spill's renderer so it can share the body's fade.
    /// </summary>
    SpriteRenderer myPuddle;
    private float followDistance = 5.25f;
    private float walkSpeed = 7.5f;
    /// <summary>
    /// Seconds the follower must stay within followDistance before the idle trigger fires; after
    /// the first stop, each new walk re-arms it at 0.2.
    /// </summary>
    private float stopTimer = .5f;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlef");
    }

    // Update is called once per frame
    void Update()
    {
        if(myPuddle != null)
        {
            // The body's sprite is disabled after Kill, but its color still fades, so the puddle
            // fades with it.
            myPuddle.color = GetComponent<SpriteRenderer>().color;
        }

        if (myFollowTarget == null)
            return;

        float myDist = Vector3.Distance(new Vector3(transform.position.x, 0f, transform.position.z), new Vector3(myFollowTarget.transform.position.x, 0f, myFollowTarget.transform.position.z));

        // The color goes from opaque white at distance 0 to transparent white at 30, so at
        // distance 15 the alpha is 0.5.
        if (myDist < 30f)
        {
            GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), myDist / 30f);
        }
        else
        {
            GetComponent<SpriteRenderer>().color = Color.clear;
        }

        // The dead check comes after the fade so a killed follower still fades while it no longer
        // moves.
        if (dead || myFollowTarget == null)
            return;

        if (myDist > followDistance)
        {

            Follow();
        }
        else
        {
            Stop();
        }
    }

    void Stop()
    {
        if (stopTimer <= 0f)
        {
            // The stopped flag makes the idle trigger fire once per stop rather than every frame.
            if (!stopped)
            {
                // The walk trigger is reset first so a queued walk can't override the idle.
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkf");
                GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlef");
                stopped = true;
            }
        }
        else
        {
            stopTimer -= Time.deltaTime;
        }
    }

    void Follow()
    {
        if (stopped)
        {
            stopTimer = .2f;
            GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idlef");
            GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkf");
            stopped = false;
        }
        // The target's X and Z are used with the follower's own Y, so it moves only across the
        // ground at up to walkSpeed units per second.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(myFollowTarget.transform.position.x, transform.position.y, myFollowTarget.transform.position.z), Time.deltaTime * walkSpeed);
    }

    public void Kill()
    {
        dead = true;
        // Clears the player's enemy target so it no longer points at this body.
        Player3D.player.enemyTarget = null;

        GameObject bloodSpill = Instantiate(bloodSpillPrefab, transform);
        bloodSpill.transform.localPosition = new Vector3(0f, .5f, 0f);
        bloodSpill.transform.localEulerAngles = Vector3.zero;
        myPuddle = bloodSpill.GetComponent<SpriteRenderer>();

        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkf");
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlef");
        GetComponent<LookAtCam3D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        // Rotates the object -90 degrees about X, keeping its current Y and Z angles.
        transform.eulerAngles = new Vector3(-90f, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }
}
