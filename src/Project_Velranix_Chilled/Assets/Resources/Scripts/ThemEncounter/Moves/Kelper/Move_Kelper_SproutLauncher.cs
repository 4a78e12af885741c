/*
 * Launches rows of sprouts at the friendly team and ends the move once every sprout is gone.
 * BeginMove builds three sprouts per friendly actor. Every 2.5 to 4 seconds, Update sends the next
 * row. Each sprout calls removeSprout when it finishes, and the count reaching zero calls EndMove.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_Kelper_SproutLauncher : EnemyEncounterMove
{
    [SerializeField]
    GameObject sproutPrefab;

    List<KelperSprout> sprouts;

    float sendTimer;

    bool movePerforming;

    int sproutCount = 0;

    public Move_Kelper_SproutLauncher() { }

    public override void BeginMove()
    {
        sendTimer = 2.5f;
        movePerforming = true;
        RandomizeSendTimer();
        BuildSprouts();
    }

    void RandomizeSendTimer()
    {
        sendTimer = Random.Range(2.5f, 4);
    }

    void SendNext()
    {
        // Once all rows have been sent, the list is empty and later timer expiries do nothing.
        if (sprouts.Count > 0)
        {
            // Sprouts were added row by row, so sending team-size sprouts from the front sends one
            // row with one sprout per target. This holds while the team size matches the size used
            // in BuildSprouts.
            for (int i = 0; i < EncounterController.currentEncounter.friendlyTeam.Count; i++)
            {
                sprouts[0].Send();
                sprouts.RemoveAt(0);
            }
        }
    }

    public void removeSprout()
    {
        // sproutCount starts at the total built and only goes down, so EndMove fires when the last
        // sprout reports back.
        sproutCount--;
        if (sproutCount <= 0)
        {
            EndMove();
        }
    }

    void BuildSprouts()
    {
        sprouts = new List<KelperSprout>();
        float distance = 1;
        for (int a = 0; a < 3; a++)
        {
            foreach (FriendlyEncounterActor actor in EncounterController.currentEncounter.friendlyTeam)
            {
                GameObject sprt = Object.Instantiate(sproutPrefab, null);
                // Row offsets are 1, 0.75 and 0.5 units left of the attacker, each placed at its
                // own target's z.
                sprt.transform.position = new Vector3(transform.position.x - distance, transform.position.y, actor.transform.position.z);
                sprt.GetComponent<KelperSprout>().Setup(this, actor);
                sprouts.Add(sprt.GetComponent<KelperSprout>());
            }
            distance -= 0.25f;
        }

        sproutCount = sprouts.Count;
    }

    private void Update()
    {
        if (movePerforming)
        {
            sendTimer -= Time.deltaTime;
            if (sendTimer <= 0)
            {
                // The timer is rerolled before sending, so the next batch follows 2.5 to 4 seconds
                // later.
                RandomizeSendTimer();
                SendNext();
            }
        }

        UpdateMove();
    }
}
