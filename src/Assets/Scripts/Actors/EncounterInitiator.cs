using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// The Encounter Initiator class is used for initiating a battle scene by serializing
/// enemy objects, encounter xp values, and enemy x/z positions. When used, the Encounter Initiator
/// is placed as its own gameobject so that it can be destroyed later on if so desired.
///
/// </summary>
public class EncounterInitiator : MonoBehaviour
{
    public string encounterID;
    public EnemyActorSetting.BATTLE_POSITION originalPosition;
    public GameObject originalActor;
    public bool usesCustomActorPosition;
    public Vector3 customActorPosition;

    //
    //  These fields are for when creating bosses or set pieces as encounters,
    //  in the inspector, these can be a bunch of objects that are a part of the
    //  encounter.
    public List<EnemyActorSetting> enemyActors;
    
    public float EncounterXP;
    public bool UsesCustomPosition;
    
    public Vector3 customFightPosition;

    public NPC postFightNPC;

    [Header("Checkpoint Settings")]
    public Vector3 playerRespawnPos;
    public Vector3 memberARespawnPos;
    public Vector3 memberBRespawnPos;
    public Vector3 companionRespawnPos;
    public GameObject sceneToHide;
    public GameObject sceneToShow;

    [Header("Music Settings")]
    public AudioClip battleMusic;

    public AudioClip originalMusic;

    void Start()
    {
        // The object is destroyed when this encounter's ID reads back as 1 from ZPlayerPrefs,
        // except for "FinalFight", which is kept even then.
        if(ZPlayerPrefs.GetInt(encounterID) == 1 && encounterID != "FinalFight")
            Destroy(gameObject);
    }

    /// <summary>
    /// When enabled, if the actor model is a wanderer or chaser, have them start idling.
    /// This is for cases where an encounter is made available at the start of the game, but wont be initiated
    /// for a long time, so the enemies go back to their idle states.
    /// </summary>
    void OnEnable()
    {
        // OnEnable runs before Start, so this check is repeated here. Destroy takes effect only at
        // the end of the frame, so the rest of this method still runs.
        if(ZPlayerPrefs.GetInt(encounterID) == 1 && encounterID != "FinalFight")
            Destroy(gameObject);

        // Only the first child is treated as the actor model. With no children there is nothing to
        // reset.
        if (transform.childCount == 0)
            return;

        // Wandering is switched back on and chasing off, so a re-enabled actor goes back to idle
        // movement.
        if (transform.GetChild(0) != null && transform.GetChild(0).GetComponent<EnemyWander>() != null)
        {
           transform.GetChild(0).GetComponent<EnemyWander>().enabled = true;
        }

        if (transform.GetChild(0) != null && transform.GetChild(0).GetComponent<EnemyChaser>() != null)
        {
            transform.GetChild(0).GetComponent<EnemyChaser>().enabled = false;
        }
    }
}

/// <summary>
/// This is an NPC Message chain to start an encounter.
/// </summary>
[System.Serializable]
public class EnemyEncounterDialougeInfo
{
    public int requiredHealth;
    public NpcDialougeChain dialouge;
}
