/*
 * Runs King Raff's hair attack on the friendly team. BeginMove shows one head hair per friendly
 * actor and pans the battle camera up. InitiateDangle places a dangling hair 25 units above each
 * friendly actor and gives each a distinct, shuffled attack time. Each hair calls ReturnHair when
 * it finishes, and once all have returned the move's animator plays its end trigger. EndHairDangle
 * finishes the move through the base EndMove.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_KingRaff_HairDangle : EnemyEncounterMove
{
    [SerializeField]
    GameObject[] headHairs;

    [SerializeField]
    GameObject[] dangleHairs;

    [SerializeField]
    GameObject crashParticles;

    bool canHit;

    int returnedHairCount = 0;

    [Header("Hair Dangle Sounds")]
    [SerializeField] AudioClip flyUpSound;
    [SerializeField] AudioClip crashEnterSound;
    [SerializeField] AudioClip hairReturnSound;

    public Move_KingRaff_HairDangle() { }

    public override void BeginMove()
    {
        foreach (GameObject gObj in headHairs)
        {
            gObj.SetActive(false);
        }

        // Hairs are indexed by team position, so headHairs needs at least as many entries as the
        // friendly team.
        for (int i = 0; i < EncounterController.currentEncounter.friendlyTeam.Count; i++)
        {
            headHairs[i].SetActive(true);
        }

        returnedHairCount = 0;
        canHit = true;
        EncounterController.currentEncounter.battleCam.panningUp = true;
        PlaySound(flyUpSound);
        base.BeginMove();
    }

    void InitiateDangle()
    {
        List<float> attackTimes = new List<float>();
        attackTimes.Add(1);
        attackTimes.Add(2);
        attackTimes.Add(3);
        
        // This is a Fisher–Yates shuffle: each slot swaps with a random slot at or after it, so
        // [1,2,3] can become, for example, [3,1,2], with every order equally likely.
        for (int i = 0; i < attackTimes.Count; i++)
        {
            float temp = attackTimes[i];
            int randomIndex = Random.Range(i, attackTimes.Count);
            attackTimes[i] = attackTimes[randomIndex];
            attackTimes[randomIndex] = temp;
        }

        // Each pass takes and removes the front time, handing the times out in shuffled order.
        // With only three times, the team can have at most three members here, and dangleHairs
        // needs one entry per member.
        for (int i = 0; i < EncounterController.currentEncounter.friendlyTeam.Count; i++)
        {
            FriendlyEncounterActor target = EncounterController.currentEncounter.friendlyTeam[i];
            Vector3 startHairPosition = target.transform.position + target.transform.up * 25;
            dangleHairs[i].transform.position = startHairPosition;

            dangleHairs[i].gameObject.SetActive(true);

            dangleHairs[i].GetComponent<KingRaffHair>().Setup(this, target, attackTimes[0]);
            attackTimes.RemoveAt(0);
        }
    }

    public void HairCrash()
    {
        PlaySound(crashEnterSound);
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.15f, false);
        GameObject particles = Instantiate(crashParticles);
        particles.transform.position = transform.position + transform.up * 7.25f;
        Destroy(particles.gameObject, 1f);
    }

    void EndHairDangle()
    {
        base.EndMove();
    }

    public void ReturnHair()
    {
        // The camera stops panning on the first hair's return, not the last.
        EncounterController.currentEncounter.battleCam.panningUp = false;

        returnedHairCount += 1;
        // With a team of three, the third ReturnHair call plays the return sound and the end
        // trigger; returnedHairCount resets only in BeginMove.
        if (returnedHairCount >= EncounterController.currentEncounter.friendlyTeam.Count)
        {
            PlaySound(hairReturnSound);
            GetComponent<Animator>().SetTrigger("move_hair dangle_end");
        }

    }
}
