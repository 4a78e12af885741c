/*
 * A choppable tree whose sprite steps through spritePhases one hit at a time. On the hit that runs
 * past the last phase it falls: it hides its sprite and colliders, shows the particles in child 0
 * and saves treeID as 1. On Start, a tree already saved as fallen falls again without sound.
 */
using UnityEngine;

public class TreeChopper : MonoBehaviour
{
    [SerializeField] Sprite[] spritePhases;
    int treeHealth;
    [SerializeField] string treeID;
    [SerializeField] AudioClip treeHitSound;
    [SerializeField] AudioClip treeBreakSound;
    bool fallen;
    [SerializeField] BoxCollider[] colliders;


    // Start is called before the first frame update
    void Start()
    {
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
        treeHealth = 0;
        GetComponent<SpriteRenderer>().sprite = spritePhases[treeHealth];
        if (ZPlayerPrefs.GetInt(treeID) == 1)
        {
            Fall(true);
        }
    }

    private void Update()
    {
        if (GetComponent<AudioSource>() != null)
        {
            // Keeps the volume in step with the world volume setting.
            GetComponent<AudioSource>().volume = SoundVolumeManager.GeneralWorldVolume;
        }
    }

    public void Chop()
    {
        if (fallen)
        {
            return;
        }
        treeHealth++;

        // With three phases, hits 1 and 2 show phases 1 and 2 and hit 3 fells the tree, so felling
        // takes spritePhases.Length hits.
        if (treeHealth >= spritePhases.Length)
        {
            // Fall
            Fall();
        }
        else
        {
            // Chop sound
            GetComponent<SpriteRenderer>().sprite = spritePhases[treeHealth];
            SlashController.PlaySound(treeHitSound);
        }
    }

    void Fall(bool ignoreSound = false)
    {
        fallen = true;
        if (!ignoreSound) SlashController.PlaySound(treeBreakSound);

        // Sprite off
        GetComponent<SpriteRenderer>().enabled = false;
        foreach(BoxCollider col in colliders)
        {
            col.enabled = false;
        }

        // Particles on
        transform.GetChild(0).gameObject.SetActive(true);

        // Save state
        ZPlayerPrefs.SetInt(treeID, 1);

    }
}
