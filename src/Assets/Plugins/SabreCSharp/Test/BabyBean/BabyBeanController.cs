/*
 * Moves a sprite toward a target point in local space each frame, flipping it to face the target
 * and keeping its AudioSource volume matched to the dialogue volume setting. In RANDOM mode it
 * picks a new random point on each arrival and wanders with no end. In HOLE mode it walks to a
 * point set from outside and destroys itself when it gets there.
 */
using UnityEngine;

public class BabyBeanController : MonoBehaviour
{
    [SerializeField] private Vector3 minCorner;
    [SerializeField] private Vector3 maxCorner;
    [SerializeField] private float moveSpeed;
    private Vector3 targetPoint;

    public enum mode { RANDOM, HOLE };
    [SerializeField] private mode myMode;

    [SerializeField] private AudioClip beanSound;

    // Start is called before the first frame update
    void Start()
    {
        if (myMode == mode.RANDOM)
        {
            // Only RANDOM picks its own first point. A HOLE bean keeps the target its spawner gave
            // it, because SetMode and SetTargetPoint run right after Instantiate, before Start.
            TargetNewPoint();
        }

        gameObject.GetComponent<AudioSource>().volume = SoundVolumeManager.DialougeVolume;
        gameObject.GetComponent<AudioSource>().PlayOneShot(beanSound);
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.GetComponent<AudioSource>().volume = SoundVolumeManager.DialougeVolume;

        if (targetPoint.x >= transform.localPosition.x)
        {
            gameObject.GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            gameObject.GetComponent<SpriteRenderer>().flipX = true;
        }

        if (Vector3.Distance(transform.localPosition, targetPoint) < .0015f)
        {
            if (myMode == mode.RANDOM)
            {
                TargetNewPoint();
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPoint, Time.deltaTime * moveSpeed);
        }
    }

    private void TargetNewPoint()
    {
        targetPoint = new Vector3(Random.Range(minCorner.x, maxCorner.x), Random.Range(minCorner.y, maxCorner.y), 1f);
    }

    public void SetMode(mode m)
    {
        myMode = m;
    }

    public void SetTargetPoint(Vector3 targetPoint)
    {
        this.targetPoint = targetPoint;
    }
}
