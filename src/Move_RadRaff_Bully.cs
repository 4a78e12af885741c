using System.Collections.Generic;
using UnityEngine;

public class Move_RadRaff_Bully : EnemyEncounterMove
{
    [SerializeField]
    private GameObject indicatorPrefab;
    [SerializeField]
    private Transform indicatorTransform;

    [SerializeField]
    private GameObject liftedNPC;

    [SerializeField]
    private string[] insults;

    private bool insulting;
    private bool saidInsult;

    private bool charging;
    private float chargeTimer;

    [SerializeField]
    private MessageBox insultBox;

    [Header("Bully Sounds")]
    [SerializeField]
    private AudioClip pickupSound;
    [SerializeField]
    private AudioClip dropSound;

    public override void BeginMove()
    {
        // Setup insults
        if (currentFriendlyTarget.gameObject.name == "Friendo")
        {
            // insults must hold at least 14 entries; slots 12 and 13 are overwritten on every use.
            insults[12] = ZPlayerPrefs.GetString("Player_Name") + "? More like loser.";
            insults[13] = ZPlayerPrefs.GetString("Player_Name") + " sucks, pass it on.";
        }
        else
        {
            insults[12] = currentFriendlyTarget.gameObject.name + "? More like loser.";
            insults[13] = currentFriendlyTarget.gameObject.name + " sucks, pass it on.";
        }

        saidInsult = false;

        charging = true;
        // Random.Range with float bounds gives any duration from 1 to 4 seconds.
        chargeTimer = Random.Range(1f, 4f);
        GetComponent<Animator>().SetTrigger("move_bully_charge");
    }

    private void Update()
    {
        if (charging)
        {
            chargeTimer -= Time.deltaTime;
            if (chargeTimer <= 0)
            {
                charging = false;
                GetComponent<Animator>().SetTrigger("move_bully_indicate");
            }
        }
        

        // insulting is set only by SayInsult. Clearing it here means the damage and put-down
        // happen once, right after NPC dialogue reports it has finished.
        if (insulting && !GetComponent<NPC>().initiated)
        {
            PerformDamage();
            insulting = false;
            GetComponent<Animator>().SetTrigger("move_bully_putdown");
        }

        UpdateMove();
    }

    private void ShowIndicator()
    {
        GameObject indicator = Instantiate(indicatorPrefab, indicatorTransform);
        indicator.transform.localPosition = Vector3.zero;
    }

    private void AttemptPickup()
    {
        // A perfect block skips the pickup entirely and plays block particles with the end trigger
        // instead.
        if (!currentFriendlyTarget.perfectBlocking)
        {
            PlaySound(pickupSound);
            GetComponent<Animator>().SetTrigger("move_bully_pickup");
            // The real target is hidden while liftedNPC shows a copy of its current sprite.
            currentFriendlyTarget.gameObject.SetActive(false);
            liftedNPC.GetComponent<SpriteRenderer>().sprite = currentFriendlyTarget.GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            currentFriendlyTarget.ShowBlockParticles();
            GetComponent<Animator>().SetTrigger("move_bully_end");
        }
    }

    private void PutDown()
    {
        PlaySound(dropSound);
        // Puts the target back, reverses the pickup and clears its blocking state.
        currentFriendlyTarget.DisableBlocking();
        currentFriendlyTarget.gameObject.SetActive(true);
        liftedNPC.SetActive(false);
        liftedNPC.GetComponent<SpriteRenderer>().sprite = null;
    }

    private void EndBully()
    {
        liftedNPC.SetActive(false);
        EndMove();
    }

    private void SayInsult()
    {
        // saidInsult makes repeated calls within one move say only a single insult.
        if (saidInsult)
            return;

        saidInsult = true;
        NPCMessage message = new NPCMessage();
        message.animationTrigger = "radraff_talkl";
        message.idleTrigger = "radraff_idlel";
        // Any entry can be chosen, including the two name-based ones set in BeginMove.
        message.text = insults[Random.Range(0, insults.Length)];
        message.isBuddy = true;
        message.postPauseTime = 1f;
        message.specificMessageBox = insultBox;
        message.readSpeed = 0.025f;
        
        List<NPCMessage> messages = new List<NPCMessage>();
        messages.Add(message);
        GetComponent<NPC>().ReplaceDialouge(messages);
        insulting = true;
        GetComponent<NPC>().InitiateDialouge(false, true);
    }
}
