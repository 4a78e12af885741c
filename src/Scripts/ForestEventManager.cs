/*
 * Runs a fixed, timed scare sequence, step by step in Update, once canBegin is set. currentEvent
 * names the stage and currentTimer counts down the seconds before that stage acts. Timed stages
 * spawn enemies in a ring around the player. Other stages wait on the player: first a follower is
 * removed while it is out of view, then its body is placed ahead of the player to be found. Each
 * finding advances the buddy's dialogue chain through SayNextDialouge, which keeps its own index.
 * The last stage spawns enemies without end.
 */
using UnityEngine;
using System.Collections.Generic;

public class ForestEventManager : MonoBehaviour
{
    public static ForestEventManager manager;

    public bool canBegin;

    [SerializeField]
    private GameObject[] allEnemies;
    public Follower3DFetcher followerController;

    /// <summary>
    /// Stage of the sequence in Update: -1 is the opening line, and 13 is the final stage, which
    /// repeats.
    /// </summary>
    private int currentEvent = -1;
    /// <summary>
    /// The first 10 seconds here are the delay before the first enemy, because Awake does not reset
    /// this field.
    /// </summary>
    private float currentTimer = 10f;

    [SerializeField]
    private float bodySpawnDist = 2.75f;
    [SerializeField]
    private List<NpcDialougeChain> buddyResponses;
    /// <summary>
    /// Index of the next buddyResponses entry to speak; it only moves forward.
    /// </summary>
    private int curDialougeIndex;

    /// <summary>
    /// True while a body has been placed and is waiting to be seen; the discovery methods clear it
    /// so the body is placed again.
    /// </summary>
    private bool bodyReady;

    void Awake()
    {
        manager = this;

        currentEvent = -1;
    }

    public void SetMemberDialouge(string memberNameA, string memberNameB)
    {
        buddyResponses[3].dialogue[0].text = buddyResponses[3].dialogue[0].text.Replace("[NAME]", memberNameA);
        buddyResponses[5].dialogue[0].text = buddyResponses[5].dialogue[0].text.Replace("[NAME]", memberNameB);

        buddyResponses[5].dialogue[3].text = ZPlayerPrefs.GetString("Player_Name") + " and " + ZPlayerPrefs.GetString("Buddy_Name") + " against the world!";
    }

    public void SayNextDialouge()
    {
        // Once every entry has been said, later calls do nothing.
        if (curDialougeIndex < buddyResponses.Count)
        {
            GetComponent<NPC>().ReplaceDialouge(buddyResponses[curDialougeIndex].dialogue);
            GetComponent<NPC>().InitiateDialouge(false, true);
            Player3D.UnFreeze();

            curDialougeIndex++;
        }
    }

    void Update()
    {
        if (!canBegin)
            return;

        // Each timed stage subtracts the frame time and checks the timer in the same frame, so it
        // acts on the frame its timer reaches zero or below. Stages that wait on the player leave
        // the timer at or below zero and retry every frame. For example, the first enemy comes 10
        // s after canBegin, two more come 16 s later, and the first follower can be removed 10 s
        // after that.
        switch (currentEvent)
        {
            case -1: //buddy thinks something is off here
                SayNextDialouge();
                currentEvent++;
                break;
            case 0: //first enemy
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    currentTimer = 16f;
                    currentEvent++;
                }
                break;
            case 1: //a couple more
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    SpawnEnemy();
                    currentEvent++;
                    currentTimer = 10f;
                }
                break;
            case 2: //first party leaves
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                    WaitForFirstPartyRemoval();
                break;
            case 3: //first party discovery
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                    WaitForFirstBodyDiscovery();
                break;
            // This stage passes on after one frame. The 12.75 seconds set by the first discovery
            // carries over as the delay before the second wave.
            case 4:
                currentEvent++;
                break;
            case 5: //second wave
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    currentTimer = 5f;
                    currentEvent++;
                }
                break;
            case 6:
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    currentTimer = 4f;
                    currentEvent++;
                }
                break;
            case 7:
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    currentTimer = 10f;
                    currentEvent++;
                }
                break;
            case 8: //second party leaves
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                    WaitForSecondPartyRemoval();
                break;
            case 9: //second party discovery
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                    WaitForSecondBodyDiscovery();
                break;
            case 10: //third wave
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    currentTimer = 5f;
                    currentEvent++;
                }
                break;
            case 11:
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    currentTimer = 5f;
                    currentEvent++;
                }
                break;
            case 12:
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    currentTimer = 3f;
                    currentEvent++;
                }
                break;
            // currentEvent never advances here, so from this point an enemy spawns every 0.75
            // seconds for as long as the manager runs.
            case 13:
                if (currentTimer > 0f)
                    currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    SpawnEnemy();
                    currentTimer = 0.75f;
                }
                break;
            default:
                break;
        }
    }

    private void WaitForFirstPartyRemoval()
    {
        // The vector from followerB to the camera is within 90 degrees of the camera's forward
        // only when followerB is behind the camera, so the kill happens out of the player's sight.
        if (Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - followerController.followerB.transform.position) < 90f)
        {
            followerController.followerB.Kill();
            currentTimer = 7.5f;
            currentEvent++;
        } 
    }

    private void WaitForSecondPartyRemoval()
    {
        if (Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - followerController.followerA.transform.position) < 90f)
        {
            followerController.followerA.Kill();
            currentTimer = 7.5f;
            currentEvent++;
        }
    }

    /// <summary>
    /// The first call moves the hidden body bodySpawnDist in front of the player, 0.15 above
    /// followerB's current height, and shows its sprite; later calls wait for it to be found.
    /// </summary>
    private void WaitForFirstBodyDiscovery()
    {
        if (!bodyReady)
        {
            bodyReady = true;
            Vector3 spawnPos = Player3D.player.transform.position + (Player3D.player.transform.forward * bodySpawnDist);
            spawnPos.y = followerController.followerB.transform.position.y + 0.15f;
            followerController.followerB.transform.position = spawnPos;

            followerController.followerB.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            float diff = Vector3.Distance(Player3D.player.transform.position, followerController.followerB.transform.position);
            // An angle over 120 degrees means the body lies within 60 degrees of the camera's view
            // direction. The body counts as found only when it is also within 12.75 units.
            if (diff < 12.75f && Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - followerController.followerB.transform.position) > 120f)
            {
                SayNextDialouge();
                currentTimer = 12.75f;
                currentEvent++;
                bodyReady = false;
            }
            // If the player moves more than 80 units away, the next call places the body ahead of
            // them again.
            if (diff > 80f)
                bodyReady = false;
        }
    }

    /// <summary>
    /// Same steps as the first discovery but with followerA. bodyReady stays set on success, and no
    /// later stage reads it.
    /// </summary>
    private void WaitForSecondBodyDiscovery()
    {
        if (!bodyReady)
        {
            bodyReady = true;
            Vector3 spawnPos = Player3D.player.transform.position + (Player3D.player.transform.forward * bodySpawnDist);
            spawnPos.y = followerController.followerA.transform.position.y + 0.15f;
            followerController.followerA.transform.position = spawnPos;

            followerController.followerA.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            float diff = Vector3.Distance(Player3D.player.transform.position, followerController.followerA.transform.position);
            if (diff < 12.75f && Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - followerController.followerA.transform.position) > 120f)
            {
                SayNextDialouge();
                currentTimer = 15.75f;
                currentEvent++;
            }
            if (diff > 80f)
                bodyReady = false;
        }
    }

    /// <summary>
    /// The integer Random.Range leaves out its upper bound, so every prefab index it picks is
    /// valid; the new enemy is parented to this object.
    /// </summary>
    private void SpawnEnemy()
    {
        GameObject obj = (GameObject)Instantiate(allEnemies[Random.Range(0, allEnemies.Length)], transform);
        float signX = Random.Range(-1f, 1f);
        float signZ = Random.Range(-1f, 1f);
        float addValue = Random.Range(30f, 40f);
        // Two random draws form an x/z direction, which is normalized to length one and then
        // scaled to 30-40 units. For example, draws of 0.6 and -0.8 at distance 35 give an offset
        // of (21, 0, -28). If both draws are zero, the direction stays zero and the enemy lands on
        // the player.
        obj.transform.position = Player3D.player.transform.position + (new Vector3(signZ, 0f, signX).normalized * addValue);
        // The height is set in local space, so 0.15 is measured in this manager's coordinates, not
        // the world's.
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, 0.15f, obj.transform.localPosition.z);
    }
}
