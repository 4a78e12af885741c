/*
 * Creates a glitch effect. Every changeTimer seconds it scatters each CameraChunks object to a
 * random local offset between -6 and 6 on x and y, and seeks this object's audio to a random point
 * in glitchClip. When loopMusic is set it also keeps seeking the shared music source back to the
 * time recorded in OnEnable, so the music repeats one short spot.
 */
using UnityEngine;

public class CameraBreakEffect : MonoBehaviour {

    [SerializeField]
    private GameObject[] CameraChunks;

    [SerializeField]
    private float changeTimer;
    private float curTimer;

    [SerializeField]
    private AudioClip glitchClip;

    [SerializeField]
    private bool loopMusic;
    private float loopSecond;
    [SerializeField]
    private float loopTime = 0.075f;

    void OnEnable()
    {
        if (MusicController.controller != null) {
            // The loop in Update returns to this recorded music time.
            loopSecond = MusicController.controller.GetComponent<AudioSource>().time;
        }
    }

	// Use this for initialization
	void Awake () {
        // Awake scatters the chunks immediately, so the effect starts without waiting for the
        // first timer.
        curTimer = changeTimer;
        Shake();
	}
	
	// Update is called once per frame
	void Update () {
        if (GetComponent<AudioSource>() != null) {
            GetComponent<AudioSource>().volume = SoundVolumeManager.MusicVolume;
        }

        curTimer -= Time.deltaTime;
        if (curTimer <= 0) {
            Shake();
            curTimer = changeTimer;
        }

        if (loopMusic) {
            // The first seek waits for the serialized loopTime; after that, it repeats every 0.015
            // seconds.
            loopTime -= Time.deltaTime;
            if(loopTime <= 0) {
                loopTime = 0.015f;
                MusicController.controller.GetComponent<AudioSource>().time = loopSecond;
            }
        }
	}

    public void Shake() {
        foreach (GameObject chunk in CameraChunks) {
            chunk.transform.localPosition = new Vector3(Random.Range(-6f, 6f), Random.Range(-6f, 6f), chunk.transform.localPosition.z);
        }
        if (glitchClip != null) {
            // When glitchClip is assigned, this needs an AudioSource on the same object.
            GetComponent<AudioSource>().time = Random.Range(0f, glitchClip.length);
        }
    }
}
