/*
 * Runs a tooth-firing attack. BeginMove pairs each tooth slot under teethSrcParent with a random
 * friendly actor, shows all slots, starts the intro animation and tilts the head to -15 degrees.
 * While the slots are active, Update turns each one to face its actor's centre every frame.
 * FireTooth launches a projectile from one slot at its paired actor and hides that slot.
 * EndToothFire hides the whole set and tilts the head back, and EndMove runs once that return
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_Snoodlewonker_ToothFire : EnemyEncounterMove
{
    [SerializeField] GameObject toothProjectile;
    [SerializeField] Transform teethSrcParent;

    Dictionary<int, FriendlyEncounterActor> characterTooth;

    bool firing;
    bool rotatingOut;
    bool rotatingIn;

    float headStartTime;

    [SerializeField]
    private AudioClip sparkleSound;
    [HeaderAttribute("Impale Sounds")]
    [SerializeField]
    private AudioClip readySound;
    [SerializeField]
    private AudioClip endSound;
    [SerializeField]
    private AudioClip fireSound;
    
    public override void BeginMove()
    {//set transition/attack animation
        headStartTime = 0f;
        rotatingOut = true;

        characterTooth = new Dictionary<int, FriendlyEncounterActor>();

        for (int i = 0; i < teethSrcParent.childCount; i++)
        {
            // Keys are the slot indexes 0 to childCount-1, matching GetChild in Update and
            // FireTooth. The int Random.Range excludes its max, so any actor can be drawn and
            // several teeth may share one; an empty team makes the indexing fail.
            characterTooth.Add(i, EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)]);
        }
        foreach (Transform child in teethSrcParent)
        {
            child.gameObject.SetActive(true);
        }

        GetComponent<Animator>().SetTrigger("move_toothfire_intro");
        PlaySound(readySound);

    }

    // Update is called once per frame
    void Update()
    {
        if (rotatingOut)
        {
            Quaternion toRotPos = Quaternion.Euler(new Vector3(0f, 0f, -15f));
            transform.GetChild(0).transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0f,0f,0f), toRotPos, Mathf.SmoothStep(0f, 1f, headStartTime));


            // Progress rises 2.5 per second, so the tilt takes 0.4 seconds, and SmoothStep clamps
            // it so the head lands on -15.
            headStartTime += Time.deltaTime * 2.5f;

            if(headStartTime >= 1f)
            {
                rotatingOut = false;
            }
        }

        if (rotatingIn)
        {
            Quaternion toRotPos = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            transform.GetChild(0).transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0f, 0f, -15f), toRotPos, Mathf.SmoothStep(0f, 1f, headStartTime));
            headStartTime += Time.deltaTime * 2.5f;

            if(headStartTime >= 1f)
            {
                rotatingIn = false;
                EndMove();
            }
        }
        if (teethSrcParent.gameObject.activeInHierarchy)
        {
            for (int i = 0; i < teethSrcParent.childCount; i++)
            {
                Vector3 target = characterTooth[i].transform.position + characterTooth[i].transform.up * characterTooth[i].centerHeight;
                Vector3 dir = (target - teethSrcParent.GetChild(i).transform.position).normalized;
                // Pointing the slot's right axis away from the target aims its negative X axis at
                // it.
                teethSrcParent.GetChild(i).transform.right = -dir;

            }
        }
        UpdateMove();
    }

    private void FireTooth(int index)
    {
        PlaySound(fireSound);
        GameObject tooth = Instantiate(toothProjectile, transform);
        // The tooth is spawned half a unit behind the slot along the slot's forward axis and
        // copies the rotation of the slot's first child.
        tooth.transform.position = teethSrcParent.GetChild(index).GetChild(0).position + teethSrcParent.GetChild(index).forward * -0.5f;
        tooth.transform.eulerAngles = teethSrcParent.GetChild(index).GetChild(0).eulerAngles;
        teethSrcParent.GetChild(index).gameObject.SetActive(false);
        tooth.GetComponent<SnoodlewonkerTooth>().Setup(this, characterTooth[index]);
    }

    private void PlaySparkleSound()
    {
        PlaySound(sparkleSound);
    }

    private void EndToothFire()
    {
        PlaySound(endSound);
        rotatingIn = true;
        // Hiding the parent stops the aiming loop in Update and hides any teeth not yet fired.
        teethSrcParent.gameObject.SetActive(false);

        headStartTime = 0f;
    }
}
