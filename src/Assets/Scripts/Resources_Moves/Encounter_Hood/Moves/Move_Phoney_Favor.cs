/*
 * Runs a four-digit phone-dial minigame. BeginMove picks four random digit keys, shows the first
 * button and fades the other friendly actors. Update works through button1 to button4 in order,
 * each with its own 2.5 second timer; a correct key moves on, while a wrong key or a timeout hides
 * every button and ends the move. After the fourth digit the phone dialogue plays, and once it
 * finishes a SkewerFavor is spawned, which later calls EndFavor to unfade the team and end the
 * move.
 */
using UnityEngine;
using System.Collections.Generic;

public class Move_Phoney_Favor:FriendlyEncounterMove
{
    [SerializeField]
    private GameObject button1;
    private KeyCode key1;
    [SerializeField]
    private GameObject button2;
    private KeyCode key2;
    [SerializeField]
    private GameObject button3;
    private KeyCode key3;
    [SerializeField]
    private GameObject button4;
    private KeyCode key4;
    /// <summary>
    /// Set after the fourth digit; when the NPC dialogue is no longer initiated it triggers
    /// SummonSkewer once and is cleared.
    /// </summary>
    private bool summoning;

    [SerializeField]
    private List<NPCMessage> phoneCallDialouge;

    [SerializeField]
    private GameObject skewerPrefab;

    /// <summary>
    /// Seconds left for the current digit; reset to 2.5 in BeginMove and after each correct press.
    /// </summary>
    private float moveTimer = 2.5f;

    [Header("Favor Sounds")]
    [SerializeField]
    private AudioClip[] phoneKeySounds;
    [SerializeField]
    private AudioClip callSound;
    public override void BeginMove()
    {
        GenerateKeys();
        // Only the first button is shown; Update tracks progress by which button is currently
        // active.
        button1.gameObject.SetActive(true);

        foreach (FriendlyEncounterActor a in EncounterController.currentEncounter.friendlyTeam)
        {
            if (a != GetComponent<FriendlyEncounterActor>())
            {
                // Fades every other friendly actor during the minigame; EndFavor clears the flag
                // again.
                a.fading = true;
            }
        }
        moveTimer = 2.5f;
        base.BeginMove();
    }

    private void Update()
    {
        // The else-if chain handles only the first active button, so one digit is checked per
        // frame.
        if (button1.activeInHierarchy)
        {
            moveTimer -= Time.deltaTime;
            if (moveTimer <= 0)
            {
                HideAllButtons();
                EndMove();
            }

            // Accepts the digit from either the number row or the keypad.
            if (Input.GetKeyDown(key1) || Input.GetKeyDown(GetKeypadVariant(key1)))
            {
                PlaySound(phoneKeySounds[0]);
                moveTimer = 2.5f;
                button1.gameObject.SetActive(false);
                button2.gameObject.SetActive(true);
            }
            else if (Input.anyKeyDown)
            {
                HideAllButtons();
                EndMove();
            }
        }
        else if (button2.activeInHierarchy)
        {
            moveTimer -= Time.deltaTime;
            if (moveTimer <= 0)
            {
                HideAllButtons();
                EndMove();
            }

            if (Input.GetKeyDown(key2) || Input.GetKeyDown(GetKeypadVariant(key2)))
            {
                PlaySound(phoneKeySounds[1]);
                moveTimer = 2.5f;
                button2.gameObject.SetActive(false);
                button3.gameObject.SetActive(true);
            }
            else if (Input.anyKeyDown)
            {
                HideAllButtons();
                EndMove();
            }
        }
        else if (button3.activeInHierarchy)
        {
            moveTimer -= Time.deltaTime;
            if (moveTimer <= 0)
            {
                HideAllButtons();
                EndMove();
            }

            if (Input.GetKeyDown(key3) || Input.GetKeyDown(GetKeypadVariant(key3)))
            {
                PlaySound(phoneKeySounds[2]);
                moveTimer = 2.5f;
                button3.gameObject.SetActive(false);
                button4.gameObject.SetActive(true);
            }
            else if (Input.anyKeyDown)
            {
                HideAllButtons();
                EndMove();
            }
        }
        else if (button4.activeInHierarchy)
        {
            moveTimer -= Time.deltaTime;
            if (moveTimer <= 0)
            {
                HideAllButtons();
                EndMove();
            }

            if (Input.GetKeyDown(key4) || Input.GetKeyDown(GetKeypadVariant(key4)))
            {
                moveTimer = 2.5f;
                PlaySound(phoneKeySounds[3]);
                // The last digit plays its key sound and the call sound together.
                PlaySound(callSound);
                button4.gameObject.SetActive(false);
                // Swaps in the phone-call lines and starts them; summoning then waits for that
                // dialogue to end.
                GetComponent<NPC>().ReplaceDialouge(phoneCallDialouge);
                GetComponent<NPC>().InitiateDialouge(false, true);
                summoning = true;
            }
            else if (Input.anyKeyDown)
            {
                HideAllButtons();
                EndMove();
            }
        }

        // Runs once the NPC reports its dialogue is over, so the skewer appears only after the
        // call.
        if (summoning && !GetComponent<NPC>().initiated)
        {
            summoning = false;
            SummonSkewer();
        }

        UpdateMove();
    }

    private void HideAllButtons()
    {
        button1.SetActive(false);
        button2.SetActive(false);
        button3.SetActive(false);
        button4.SetActive(false);
    }
    protected override Vector3 GetCustomPosition()
    {
        // Places this move 1.25 units right of the first friendly team member.
        return EncounterController.currentEncounter.friendlyTeam[0].transform.position + (Vector3.right * 1.25f);
    }

    /// <summary>
    /// Maps a number-row key to its keypad twin; any other key falls through to Keypad1.
    /// </summary>
    private KeyCode GetKeypadVariant(KeyCode k)
    {

        if (k == KeyCode.Alpha1)
        {
            return KeyCode.Keypad1;
        }
        else if (k == KeyCode.Alpha0)
        {
            return KeyCode.Keypad0;
        }
        else if (k == KeyCode.Alpha2)
        {
            return KeyCode.Keypad2;
        }
        else if (k == KeyCode.Alpha3)
        {
            return KeyCode.Keypad3;
        }
        else if (k == KeyCode.Alpha4)
        {
            return KeyCode.Keypad4;
        }
        else if (k == KeyCode.Alpha5)
        {
            return KeyCode.Keypad5;
        }
        else if (k == KeyCode.Alpha6)
        {
            return KeyCode.Keypad6;
        }
        else if (k == KeyCode.Alpha7)
        {
            return KeyCode.Keypad7;
        }
        else if (k == KeyCode.Alpha8)
        {
            return KeyCode.Keypad8;
        }
        else if (k == KeyCode.Alpha9)
        {
            return KeyCode.Keypad9;
        }

        return KeyCode.Keypad1;
    }

    private void GenerateKeys()
    {
        // Integer Random.Range excludes 58, giving 48 to 57, which are Unity's Alpha0 to Alpha9;
        // casting that value to char gives the digit shown on the button's first-child TextMesh.
        key1 = (KeyCode)Random.Range(48, 58);
        button1.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)key1).ToString();
        key2 = (KeyCode)Random.Range(48, 58);
        button2.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)key2).ToString();
        key3 = (KeyCode)Random.Range(48, 58);
        button3.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)key3).ToString();
        key4 = (KeyCode)Random.Range(48, 58);
        button4.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)key4).ToString();
    }

    private void SummonSkewer()
    {
        // Spawned as a child of this actor, 1.5 right and 5 up in local space, and given this move
        // so it can play sounds and call EndFavor.
        GameObject newSkewer = Instantiate(skewerPrefab, transform);
        newSkewer.transform.localPosition = new Vector3(1.5f, 5, 0);
        newSkewer.GetComponent<SkewerFavor>().Setup(this);
        newSkewer.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Callback that SkewerFavor calls after its launch; restores the other actors' fading, then
    /// ends the move.
    /// </summary>
    public void EndFavor()
    {
        foreach (FriendlyEncounterActor a in EncounterController.currentEncounter.friendlyTeam)
        {
            if (a != GetComponent<FriendlyEncounterActor>())
            {
                a.fading = false;
            }
        }
        EndMove();
    }

}
