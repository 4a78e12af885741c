/*
 * Animates one background star that drifts down and to the right and respawns at a random spot
 * above. Move_Scroobert_StawLaunch sets its brightness through SetOpacity. Its first child holds a
 * TrailRenderer, which is hidden for a moment after each respawn.
 */
using UnityEngine;

public class ScroobertStar : MonoBehaviour
{
    private float timer;
    private float lineStopTimer;

    private float fallSpeed = 1.75f;

    private void Start() {
        SetOpacity(0f);
        // The first respawn waits for the 10 s timer or for the star to fall below -4.
        timer = 10f;
    }

    private void Update() {
        // Translate moves in local space, so when unrotated and unscaled y drops by fallSpeed each
        // second. At 1.75 from a height of 7.5, the star crosses -4 after about 6.6 s, before the
        // timer runs out.
        transform.Translate(new Vector3(1f, -1f) * fallSpeed * Time.deltaTime);
        timer -= Time.deltaTime;
        if (timer <= 0f || transform.localPosition.y < -4f) {
            Spawn();
        }
        if (lineStopTimer > 0f) {
            lineStopTimer -= Time.deltaTime;
            if (lineStopTimer <= 0f) {
                // Turns the trail back on once it has been off for 1 s.
                transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets the sprite and both ends of the trail to white with the given alpha.
    /// </summary>
    public void SetOpacity(float amnt) {
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, amnt);
        transform.GetChild(0).GetComponent<TrailRenderer>().startColor = new Color(1f, 1f, 1f, amnt);
        transform.GetChild(0).GetComponent<TrailRenderer>().endColor = new Color(1f, 1f, 1f, amnt);
    }

    private void Spawn() {
        fallSpeed = Random.Range(1.25f, 3.5f);
        timer = 10f;
        float randOffset = Random.Range(-10f, 0f);
        float height = Random.Range(5f, 7.5f);
        // The trail is turned off before the jump so it does not draw a streak from the old
        // position. lineStopTimer turns it back on after 1 s.
        transform.GetChild(0).gameObject.SetActive(false);
        // x is random from -10 to 0 and height from 5 to 7.5, and z is kept.
        transform.localPosition = new Vector3(randOffset, height, transform.localPosition.z);
        lineStopTimer = 1f;
    }

}
