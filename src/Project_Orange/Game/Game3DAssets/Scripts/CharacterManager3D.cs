/*
 * Activates a list of characters one by one, each after its own delay, and drives music and glitch
 * effects from how many are left. After each spawn the manager sets paused, and nothing here
 * clears it. Both MusicController and Game3DGlitchManager must already exist, because their
 * singletons are used directly. When two characters remain, a one-time tease runs: the audio
 * pauses, the view goes black and white, and then both come back. An empty list starts the ending.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
class CharacterInfo3D
{
    public GameObject character;
    public float spawnDelay;
}
public class CharacterManager3D : MonoBehaviour
{
    [SerializeField]
    List<CharacterInfo3D> characterSpawnOrder;
    float currentTimer;
    /// <summary>
    /// Public so other code can clear it and let the next spawn countdown continue.
    /// </summary>
    public bool paused;
    public static CharacterManager3D manager;

    [SerializeField]
    DowngradeTransition3D toBW;
    [SerializeField]
    DowngradeTransition3D toColor;

    bool teasing;
    float teaseDelay = 2.75f;
    float teaseTimer = 1.75f;

    bool hasTeased;

    void Awake()
    {
        // Set in Awake so other scripts can use the static reference from their Start.
        manager = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Start reads the first entry, so the list must not be empty.
        currentTimer = characterSpawnOrder[0].spawnDelay;
    }

    float pitchChangeSpeed = 0.075f;
    // Update is called once per frame
    void Update()
    {
        // The tease runs even when paused: 2.75 s of waiting, then black and white for 1.75 s.
        if (teasing)
        {
            if (teaseDelay > 0f)
            {
                teaseDelay -= Time.deltaTime;

                if(teaseDelay <= 0f)
                {
                    MusicController.controller.GetComponent<AudioSource>().Pause();
                    Game3DGlitchManager.manager.GetComponent<AudioSource>().Pause();
                    toBW.Transition();
                }
            }
            else
            {
                teaseTimer -= Time.deltaTime;

                if(teaseTimer <= 0f)
                {
					MusicController.controller.GetComponent<AudioSource>().UnPause();
					Game3DGlitchManager.manager.GetComponent<AudioSource>().UnPause();
					toColor.Transition();
                    teasing = false;
                }
            }
        }


        if (!paused)
        {
            // With 9 left the factor is 0, and with 3 left it is 1 - 3/9 ≈ 0.667, giving a music
            // pitch target of 0.4 + 2.6 × 0.667 ≈ 2.13. The targets move at 0.075 per second.
            if (!Game3DGlitchManager.manager.ending && characterSpawnOrder.Count <= 9)
            {
                MusicController.controller.GetComponent<AudioSource>().pitch = Mathf.MoveTowards(MusicController.controller.GetComponent<AudioSource>().pitch,
                    Mathf.Lerp(.4f, 3f, 1f - (characterSpawnOrder.Count) / 9f), Time.deltaTime * pitchChangeSpeed);

				Game3DGlitchManager.manager.GetComponent<AudioSource>().volume = Mathf.MoveTowards(Game3DGlitchManager.manager.GetComponent<AudioSource>().volume,
					Mathf.Lerp(0f, 1f, 1f - (characterSpawnOrder.Count) / 9f), Time.deltaTime * pitchChangeSpeed);

				Game3DGlitchManager.manager.GetComponent<AudioSource>().pitch = Mathf.MoveTowards(Game3DGlitchManager.manager.GetComponent<AudioSource>().pitch,
					Mathf.Lerp(1f, 3f, 1f - (characterSpawnOrder.Count) / 9f), Time.deltaTime * pitchChangeSpeed);
            }

            if (characterSpawnOrder.Count > 0)
            {
                currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    paused = true;
                    // The head entry is activated and then removed, so index 0 is always the next
                    // character.
                    characterSpawnOrder[0].character.SetActive(true);
                    characterSpawnOrder.RemoveAt(0);
                    // Fog scales with the characters left out of 12, so 6 left gives 0.5; the cast
                    // keeps the division in floats.
                    Game3DGlitchManager.manager.UpdateFog((float)characterSpawnOrder.Count / 12f);
                    Game3DGlitchManager.manager.UpdateGlitchData();
                    if (characterSpawnOrder.Count > 0)
                    {
                        currentTimer = characterSpawnOrder[0].spawnDelay;
                    }
                }
            }
            else
            {
                // Setting paused keeps the ending from being started again on later frames.
                paused = true;
                Game3DGlitchManager.BeginEndBreak();
            }

            // This check runs in the same frame as the spawn that leaves two, so the tease begins
            // right after that spawn.
            if(characterSpawnOrder.Count == 2 && !hasTeased)
            {
                teasing = true;
                hasTeased = true;
            }
        }


    }


}
