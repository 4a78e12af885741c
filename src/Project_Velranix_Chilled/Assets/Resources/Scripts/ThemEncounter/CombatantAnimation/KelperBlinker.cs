/*
 * Makes a sprite blink at random: after a wait of 4 to 8 seconds it shows blinkingKelper for a
 * quarter second, then hides it and rolls a new wait, with both countdowns driven by frame time in
 * Update.
 */
using UnityEngine;

public class KelperBlinker : MonoBehaviour
{
    private float blinkMinTimer = 4;
    private float blinkMaxTimer = 8;

    float timer;

    [SerializeField]
    GameObject blinkingKelper;

    float closeTimer = 0.25f;

    public KelperBlinker() { }

    // Start is called before the first frame update
    void Start()
    {
        timer = Random.Range(blinkMinTimer, blinkMaxTimer);
    }

    private void Update()
    {
        // While the blink is showing, the wait timer stays at or below zero, so this branch runs
        // every frame until closeTimer runs out.
        if (timer <= 0)
        {
            blinkingKelper.gameObject.SetActive(true);
            closeTimer -= Time.deltaTime;
            if (closeTimer <= 0)
            {
                blinkingKelper.gameObject.SetActive(false);
                closeTimer = 0.25f;
                timer = Random.Range(blinkMinTimer, blinkMaxTimer);
            }

        }
        else
            timer -= Time.deltaTime;
    }
}
