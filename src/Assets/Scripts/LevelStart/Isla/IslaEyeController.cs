/*
 * Moves a pupil toward random nearby points and pauses between looks. It also fires a blink
 * trigger on a sibling object at random intervals of 2 to 8 seconds.
 */
using UnityEngine;

public class IslaEyeController : MonoBehaviour
{
    private float timer;
    private Vector3 targetPupilPosition;
    [SerializeField] private float lookSpeed;
    private GameObject blinker;
    private bool looking;
    private float blinkTimer;

    // Start is called before the first frame update
    void Start()
    {
        // The blink Animator sits on the parent's second child, so this object's place in the
        // hierarchy matters.
        blinker = transform.parent.GetChild(1).gameObject;
        blinkTimer = Random.Range(2f, 8f);
        LookSomewhere();
    }

    // Update is called once per frame
    void Update()
    {
        if (looking)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPupilPosition, Time.deltaTime * lookSpeed);
            if (Vector3.Distance(transform.localPosition, targetPupilPosition) < 0.01f)
            {
                looking = false;
            }
        }
        else
        {
            // timer is set when a look starts but only counts down after the pupil has arrived, so
            // it gives the 0.5 to 3 second pause before the next look.
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                LookSomewhere();
            }
        }
        blinkTimer -= Time.deltaTime;
        if (blinkTimer <= 0)
        {
            Blink();
        }
    }

    private void Blink()
    {
        blinker.GetComponent<Animator>().SetTrigger("blink");
        blinkTimer = Random.Range(2f, 8f);
    }

    private void LookSomewhere()
    {
        timer = Random.Range(0.5f, 3);
        looking = true;
        targetPupilPosition = new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(0.1f, 0.2f), 0);
    }
}
