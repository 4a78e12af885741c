using UnityEngine;

public class EndColorTear : MonoBehaviour
{
    [SerializeField]
    private float timer;

    /// <summary>
    /// Timer till we tear, timer is just for updating the shader.
    /// </summary>
    private float tearTimer;

    /// <summary>
    /// Visual resource to initialize.
    /// </summary>
    [SerializeField]
    private Material mat;

    [SerializeField]
    private AudioClip[] breakSounds;

    /// <summary>
    /// If the screen is currently tearing.
    /// </summary>
    private bool tearing;

    // Use this for initialization
    void Start()
    {
        RandomizeTimer();
        // This overrides the inspector value, so the first flicker comes 0.05 s into a tear.
        timer = 0.05f;
        tearing = false;
    }

    void RandomizeTimer()
    {
        // Idle gap of 1.75 to 4.75 s before the next tear.
        tearTimer = Random.Range(1.75f, 4.75f);
    }

    // Update is called once per frame
    void Update()
    {
        if(!tearing)
        {
            // The dissolve is held at 0 while idle, so the material shows no tear.
            mat.SetFloat("_DissolveValue", 0.0f);
            tearTimer -= Time.deltaTime;

            if(tearTimer <= 0.0f)
            {
                GetComponent<AudioSource>().PlayOneShot(breakSounds[Random.Range(0, breakSounds.Length)]);
                tearing = true;
                // The same timer is reused for the tear's length, 0.75 to 1.75 s.
                tearTimer = Random.Range(0.75f, 1.75f);
            }
        }
        else
        {
            timer -= Time.deltaTime;

            // Every 0.05 s the dissolve is re-rolled between 0.2 and 0.45, which makes it flicker.
            if (timer <= 0f)
            {
                timer = 0.05f;
                mat.SetFloat("_DissolveValue", Random.Range(0.2f, 0.45f));
            }

            tearTimer -= Time.deltaTime;

            if (tearTimer <= 0.0f)
            {
                // Stop halts everything on this AudioSource, not only the break sound.
                GetComponent<AudioSource>().Stop();
                tearing = false;
                RandomizeTimer();
            }
        }
    }
}
