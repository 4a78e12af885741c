/*
 * Fades all child sprites out quickly and fades the camera's color-drift glitch along with them,
 * then destroys itself once a child is fully transparent.
 */
using UnityEngine;

public class BWToColorShift : MonoBehaviour
{
    private bool shifting = false;
    private void OnEnable()
    {
        shifting = true;
        Shift();
    }
    private void Update()
    {
        if (shifting)
        {
            Shift();
        }
    }
    void Shift()
    {
        bool shiftComplete = false;
        float alpha = 0;
        foreach (Transform child in transform)
        {
            float colorA = child.GetComponent<SpriteRenderer>().color.a;
            // Alpha drops by 8 per second, so a child at full alpha 1 takes about 0.125 seconds to
            // vanish.
            colorA -= Time.deltaTime * 8;
            Color newA = child.GetComponent<SpriteRenderer>().color;
            newA.a = colorA;

            alpha = colorA;

            child.GetComponent<SpriteRenderer>().color = newA;

            if (colorA <= 0)
                shiftComplete = true;
        }
        // Drift follows the last child's alpha, so the glitch fades in step with the sprites.
        Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = alpha;

        if (shiftComplete)
        {
            Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
            Destroy(gameObject);
        }
    }
}
