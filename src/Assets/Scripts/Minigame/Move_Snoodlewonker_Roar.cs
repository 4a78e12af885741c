/*
 * Runs a roar attack from per-frame timers. BeginMove arms them, and Update fires Roar 0.5 seconds
 * in and then every 1.5 seconds. Each roar plays a random clip, makes the child controller roar,
 * spawns a sound-wave object set up with this move and wiggles the tongue.
 */
using UnityEngine;

public class Move_Snoodlewonker_Roar : EnemyEncounterMove
{
    bool movePlaying;
    int roarCount;
    [SerializeField] GameObject roarSoundPrefab;
    float roarTimer;

    bool moveEnding;
    float endTimer;

    [SerializeField]
    private SnoodlewonkerTongueWiggler wiggler;

    [SerializeField]
    private AudioClip[] roarSounds;
    public override void BeginMove()
    {
        movePlaying = true;
        roarCount = 0;
        roarTimer = 0.5f;
        endTimer = 3f;
    }
    // Update is called once per frame
    void Update()
    {
        if (movePlaying)
        {
            roarTimer -= Time.deltaTime;
            if (roarTimer <= 0f)
            {
                Roar();
                roarTimer = 1.5f;
            }
        }

        if (moveEnding)
        {
            endTimer -= Time.deltaTime;
            if (endTimer <= 0f)
            {
                moveEnding = false;
                EndMove();
            }
        }

        UpdateMove();
    }
    private void Roar()
    {
        PlaySound(roarSounds[Random.Range(0, roarSounds.Length)]);
        transform.GetChild(0).GetComponent<SnoodlewonkerController_V2>().Roar(0.75f);
        GameObject go = Instantiate(roarSoundPrefab, transform);
        go.GetComponent<SnoodlewonkerSoundWave>().Setup(this);
        go.transform.localPosition = new Vector3(0f, 0f, 0f);
        go.transform.localEulerAngles = new Vector3(60f, 0f, -60f);
        wiggler.Wiggle();
        roarCount++;

        // The count rises before this check, so the fourth roar is the last: roars land near 0.5,
        // 2, 3.5 and 5 seconds, and endTimer's 3 seconds put EndMove near 8.
        if (roarCount > 3)
        {
            moveEnding = true;
            movePlaying = false;
        }
    }
}
