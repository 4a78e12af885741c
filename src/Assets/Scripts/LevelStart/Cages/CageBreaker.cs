/*
 * A breakable cage that shows the next sprite phase on each Hit. After its last phase it saves
 * itself as broken under cageID, frees the creature held as its first child and destroys itself. A
 * cage already saved as broken is destroyed in Start unless ignoreSave is set.
 */
using UnityEngine;

public class CageBreaker : MonoBehaviour
{
    [SerializeField] private Sprite[] spritePhases;
    [SerializeField] private AudioClip cageHitSound;
    /// <summary>
    /// Counts hits and indexes spritePhases. With three sprites the cage shows phases 0, 1 and 2,
    /// and the third hit reaches 3, which equals the array length and calls Break.
    /// </summary>
    private int cageHealth;
    [SerializeField] private string cageID;
    [SerializeField] private bool ignoreSave;

    void Start()
    {
        cageHealth = 0;
        GetComponent<SpriteRenderer>().sprite = spritePhases[cageHealth];
        if (!ignoreSave && ZPlayerPrefs.GetInt(cageID) == 1)
        {
            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().volume = SoundVolumeManager.GeneralWorldVolume;
        }
    }

    public void Hit()
    {
        cageHealth++;
        if (cageHealth >= spritePhases.Length)
        {
            Break();
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = spritePhases[cageHealth];
        }

        SlashController.PlaySound(cageHitSound);
    }

    private void Break()
    {
        if (!ignoreSave)
        {
            ZPlayerPrefs.SetInt(cageID, 1);
        }
        if (transform.childCount > 0)
        {
            if (transform.GetChild(0).GetComponent<EyeBabyController>())
            {
                transform.GetChild(0).GetComponent<EyeBabyController>().Escape();
            }
            else if (transform.GetChild(0).GetComponent<NovakController_2D>())
            {
                transform.GetChild(0).GetComponent<NovakController_2D>().Escape();
            }
        }
        if (cageID == "Cage4")
        {
            ZPlayerPrefs.SetInt("BirthdayLadder_DialougeID", 1);
        }
        Destroy(this.gameObject);
    }
}
