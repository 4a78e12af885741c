/*
 * Flickers random glitch sprites with a pitch-shifted sound every 0.05 seconds. After EndGame, it
 * counts down from 5. At 1.75 it turns off the camera's AnalogGlitch, mutes the camera audio and
 * hides this object. At -3 it moves TextAdventure to the next line, lets it change line and
 * destroys itself.
 */
using UnityEngine;


public class GlitchEffect : MonoBehaviour
{
    [SerializeField]
    private Sprite[] glitchSprites;

    private float currentDelay;

    [SerializeField]
    private AudioClip glitchSound;

    private bool isEnding;
    private float endDelay;

    /// <summary>
    /// Seconds between sprite and sound changes.
    /// </summary>
    private float frameTime = 0.05f;

    // Use this for initialization
    void Start()
    {
        currentDelay = frameTime;
        GetComponent<SpriteRenderer>().sprite = glitchSprites[Random.Range(0, glitchSprites.Length - 1)];
        endDelay = 5f;
    }

    // Update is called once per frame
    void Update()
    {
        currentDelay -= Time.deltaTime;

        if (currentDelay <= 0)
        {
            // Pitch is changed at every frame swap, but a new clip starts only when the previous
            // one has finished.
            GetComponent<AudioSource>().pitch = Random.Range(1f, 1.5f);

            if (!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().PlayOneShot(glitchSound);
            }

            int index = Random.Range(0, glitchSprites.Length - 1);
            GetComponent<SpriteRenderer>().sprite = glitchSprites[index];
            currentDelay = frameTime;

            // Frames picked at indexes above 18 are shown silent; lower indexes play at volume
            // 0.6.
            if (index > 18)
            {
                GetComponent<AudioSource>().volume = 0f;
            }

            else
            {
                GetComponent<AudioSource>().volume = 0.6f;
            }
        }

        if (isEnding)
        {
            endDelay -= Time.deltaTime;

            // Reached 3.25 seconds after EndGame; these disables then repeat every frame until the
            // end.
            if (endDelay <= 1.75f)
            {
                Camera.main.GetComponent<Kino.AnalogGlitch>().enabled = false;
                Camera.main.GetComponent<AudioSource>().volume = 0f;
                GetComponent<Animator>().enabled = false;
                GetComponent<SpriteRenderer>().enabled = false;
                GetComponent<AudioSource>().enabled = false;
            }

            // Reached 8 seconds after EndGame.
            if (endDelay <= -3f)
            {
                TextAdventure.currentLine++;
                TextAdventure.canChangeLine = true;
                Destroy(this.gameObject);
            }
        }
    }

    public void EndGame()
    {
        isEnding = true;
    }
}
