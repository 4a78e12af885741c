using UnityEngine;

public class RazorRhythmKey : MonoBehaviour
{
    [SerializeField] Move_TheBand_RazorRhythm src;

    [SerializeField] Transform targetTapZone;   // The tap zone for hitting the key, or missing it
    KeyCode key;                                // The keycode to tap

    [SerializeField] float missDistance = 1.5f;  // How far above the tap zone until a key is considered missed
    float moveSpeed = 2.25f;            // Units moved per second

    float perfectZone = 0.25f;

    private void OnEnable()
    {
        // Not super necessary one time this object is disabled when unused
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // Each time it is enabled, it starts at its parent's origin, transparent, with a fresh
        // random letter.
        transform.localPosition = Vector3.zero;
        SetKeyCode();
    }

    // Check for movements, keydowns, or misses
    void Update()
    {
        // Fade in
        if (GetComponent<SpriteRenderer>().color.a < 1)
            GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, 3.75f * Time.deltaTime);

        // Rises 2.25 units per second. Alpha climbs 3.75 per second, so it is opaque in about 0.27
        // s.
        transform.Translate(Vector3.up * moveSpeed * Time.deltaTime);

        // Keydown check
        if (Input.GetKeyDown(key))
        {
            float dist = Mathf.Abs(transform.position.y - targetTapZone.transform.position.y);
            // Within 0.25 units of the zone counts as perfect. Below the zone is early, and above
            // it is late.
            if (dist > perfectZone)
            {
                if (transform.position.y < targetTapZone.transform.position.y)
                    src.Early(targetTapZone); // The player was early for pressing the key
                else
                    src.Late(targetTapZone); // The player was late for pressing the key
            }
            else
                src.Perfect(targetTapZone); // The player pressed it almost precisely at it hit the tap zone

            gameObject.SetActive(false);
        }

        // Missed once it is 1.5 units above the zone, about 0.67 s after passing it at this speed.
        if (transform.position.y > targetTapZone.position.y + missDistance)
        {
            src.Miss(targetTapZone);
            gameObject.SetActive(false);
        }
    }

    // Randomly choses a keycode from the letters and sets the text to it
    void SetKeyCode()
    {
        // int Random.Range excludes 123, which gives 97–122, Unity's letter keycodes. Cast to char
        // they are lowercase, hence ToUpper for display.
        key = (KeyCode)Random.Range(97, 123);
        transform.GetChild(0).GetComponent<TextMesh>().text = ((char)key).ToString().ToUpper();
    }
}
