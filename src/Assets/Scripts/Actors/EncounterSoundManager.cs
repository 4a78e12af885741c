/*
 * Holds the audio clips an encounter uses, assigned in the Unity inspector through private
 * serialized fields, and hands each one out through its own getter. Nothing here picks, plays or
 * changes a clip; callers fetch a clip and play it themselves, so each getter returns whatever was
 * assigned in the inspector.
 */
using UnityEngine;

/// <summary>
/// This script is used to manage sounds used for an encounter in TLW.
/// </summary>
public class EncounterSoundManager : MonoBehaviour
{
    /// <summary>
    /// The Header attributes only group the fields in the inspector; they have no effect on what
    /// the getters return.
    /// </summary>
    [Header("Basic Battle Sounds")]
    [SerializeField]
    private AudioClip weakHit;
    [SerializeField]
    private AudioClip strongHit;
    [SerializeField]
    private AudioClip blockSound;
    [SerializeField]
    private AudioClip blockImpactSound;
    [SerializeField]
    private AudioClip moveFailSound;
    [SerializeField]
    private AudioClip moveSucceedSound;
    [SerializeField]
    private AudioClip healSound;

    [Header("UI Sounds")]
    [SerializeField]
    private AudioClip moveSelectionSound;
    [SerializeField]
    private AudioClip selectSound;
    [SerializeField]
    private AudioClip backSound;
    [SerializeField]
    private AudioClip buffSound;
    [SerializeField]
    private AudioClip debuffSound;

    [Header("Chaser Sounds")]
    [SerializeField]
    private AudioClip chaseSound;
    [SerializeField]
    private AudioClip firstStrikeSound;

    public AudioClip GetChaseSound()
    {
        return this.chaseSound;
    }

    public AudioClip GetBuffSound()
    {
        return this.buffSound;
    }

    public AudioClip GetDebuffSound()
    {
        return this.debuffSound;
    }

    public AudioClip GetFirstStrikeSound()
    {
        return this.firstStrikeSound;
    }

    public AudioClip GetHealSound()
    {
        return this.healSound;
    }

    public AudioClip GetWeakHitSound()
    {
        return weakHit;
    }

    public AudioClip GetStrongHitSound()
    {
        return strongHit;
    }

    public AudioClip GetBlockSound()
    {
        return blockSound;
    }

    public AudioClip GetBlockImpactSound()
    {
        return blockImpactSound;
    }

    public AudioClip GetMoveFailSound()
    {
        return moveFailSound;
    }

    public AudioClip GetMoveSucceedSound()
    {
        return moveSucceedSound;
    }

    /// <summary>
    /// The UI getter names differ from their fields: confirm reads selectSound and move reads
    /// moveSelectionSound, so keep these pairs matched when renaming either side.
    /// </summary>
    public AudioClip GetUIConfirmSound()
    {
        return selectSound;
    }

    public AudioClip GetUIMoveSound()
    {
        return moveSelectionSound;
    }

    public AudioClip GetUIBackSound()
    {
        return backSound;
    }
}
