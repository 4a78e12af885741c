using UnityEngine;

public class BlugsterSpinner : MonoBehaviour
{
    // Loops the roll sound once started, eases towards the max spin speed and rotates the arm around perpendicular to horizontal
    void Update()
    {
        if (!GetComponent<AudioSource>().isPlaying && curSpinSpeed > 0)
        {
            // The start clip plays once from OnEnable. When it ends, the loop clip takes over, but
            // only while spinning forward.
            GetComponent<AudioSource>().clip = rollLoopSnd;
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }

        if (curSpinSpeed != maxSpinSpeed)
            curSpinSpeed = Mathf.Lerp(curSpinSpeed, maxSpinSpeed, Time.deltaTime * 1.25f);

        transform.Rotate(Vector3.forward * Time.deltaTime * curSpinSpeed);
    }

    float curSpinSpeed;
    float spinTimer;

    // Blugster Arm Sounds
    [Header("Blugster Arm Sounds")]
    [SerializeField] AudioClip startRollSnd;
    [SerializeField] AudioClip rollLoopSnd;

    /// <summary>
    /// Both start at 0, but the start I think helps (?) to smoothly increase the arm's spin speed
    /// </summary>
    [SerializeField] float maxSpinSpeed = 800;    // Prototype shows it moving at 500

    private void OnEnable()
    {
        // Reset spin speed
        maxSpinSpeed = 800;
        curSpinSpeed = 0;
        spinTimer = 3;

        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().clip = startRollSnd;
        GetComponent<AudioSource>().Play();

        GetComponent<AudioSource>().volume = 1;
    }

    /// <summary>
    /// Sets both the current and the max spin speed at once
    /// </summary>
    public void SetSpinSpeed(float speed)
    {
        // Setting both skips the easing. A negative speed also keeps the loop sound from
        // restarting.
        maxSpinSpeed = speed;
        curSpinSpeed = speed;
    }
}
