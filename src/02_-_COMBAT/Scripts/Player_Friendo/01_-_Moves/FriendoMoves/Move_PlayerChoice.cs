/*
 * Runs the player's basic jump attack. Outside the tutorial, PerformPlayerEvent starts a timed key
 * tap. In the tutorial it freezes the animator, shows the key in its own box and plays a dialogue.
 * Update then waits for that dialogue to finish before accepting the key, which clears the
 * tutorial state and scores a critical.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Move_PlayerChoice : FriendlyEncounterMove
{
    [Header("Tutorial")]
    [SerializeField] private GameObject tutorialButtonBox;
    [SerializeField] private bool isTutorial;
    private bool tutorialActivated;
    [SerializeField] private NpcDialougeChain tutorialDialouge;
    private KeyCode targetKey;

    [Header("Player Move Sounds")]
    [SerializeField] private AudioClip jumpSound;
    [SerializeField] private AudioClip impactSound;

    public override void BeginMove()
    {
        PlaySound(jumpSound);
        base.BeginMove();
    }

    private void OnEnable()
    {
        // Build index 4 forces tutorial mode each time the component is enabled.
        if (SceneManager.GetActiveScene().buildIndex == 4)
        {
            isTutorial = true;
        }
    }

    public override void PerformPlayerEvent()
    {
        if (!isTutorial)
            InitiateButtonTap((KeyCode)UnityEngine.Random.Range(97, 123), DefaultTapTime);
        else
        {
            // Animator speed 0 holds the jump until the player presses the key.
            GetComponent<Animator>().speed = 0f;
            targetKey = (KeyCode)UnityEngine.Random.Range(97, 123);
            tutorialButtonBox.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)targetKey).ToString().ToUpper();
            tutorialButtonBox.SetActive(true);
            tutorialActivated = true;
            EncounterController.currentEncounter.GetComponent<NPC>().ReplaceDialouge(tutorialDialouge.dialogue);
            EncounterController.currentEncounter.GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }

    private void Update()
    {
        // Key presses are ignored while the NPC dialogue is still running.
        if (tutorialActivated && !EncounterController.currentEncounter.GetComponent<NPC>().initiated)
        {
            if (Input.GetKeyDown(targetKey))
            {
                // Clearing isTutorial makes later uses take the normal tap path, and the dialogue
                // is replaced with an empty list.
                isTutorial = false;
                tutorialActivated = false;
                tutorialButtonBox.gameObject.SetActive(false);
                EncounterController.currentEncounter.GetComponent<NPC>().ReplaceDialouge(new System.Collections.Generic.List<NPCMessage>());
                Critical();
            }
        }

        UpdateMove();
    }

    private void PerformDamage_PlayerChoice()
    {
        PlaySound(impactSound);
        PerformDamage(true, null, 0.075f);
    }

    private void EndMove_PlayerChoice()
    {
        EndMove();
    }
}
