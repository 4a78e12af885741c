using UnityEngine;

public class RallerenGlitchLoop : MonoBehaviour
{
    private bool looped;
    private float targetSoundPos;

    [SerializeField]
    private Material dissolveMat;
    private float brokenTimer = .075f;


    // Update is called once per frame
    void Update()
    {
        brokenTimer -= Time.deltaTime;

        // Every 0.075 s the dissolve jumps to a random value from 0.6 to 1. It writes the
        // referenced material, so every renderer that shares it flickers together.
        if(brokenTimer <= 0)
        {
            brokenTimer = .075f;
            dissolveMat.SetFloat("_DissolveValue", Random.Range(.6f, 1));
        }
    }

    //Called on source completion. Restarts it to give the illusion
    //something's wrong
    private void Loop()
    {
        if (!enabled)
            return;

        // The first call records the playback position, and every later call jumps back to it.
        if (!looped)
        {
            targetSoundPos = GetComponent<AudioSource>().time;
            looped = true;
        }
        else
        {
            GetComponent<AudioSource>().time = targetSoundPos;
        }
    }
}
