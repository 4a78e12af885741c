/*
 * Runs a timed compliment: a random SweetTalkEvent's lines play through the NPC dialogue, and
 * typing freezes at the '*' marker while a letter prompt and a timing bar appear. The key press
 * reads the bar's section, which picks the word spliced over the marker and, once the dialogue
 * closes, the damage and side effect dealt to the current enemy. beginningCompliment gates the
 * wait-and-press phase and finishingCompliment gates the wait for the dialogue to end;
 * AttemptCompliment switches from the first to the second.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_Grin_SweetTalk : FriendlyEncounterMove
{
    [SerializeField] private GameObject lineBar; // for the timed sweet talk
    [SerializeField] private List<SweetTalkEvent> complimentLines; // our writer's room
    [SerializeField] private MessageBox complimentMsgBox; // send them to our complimentMsgBox

    private bool beginningCompliment;
    /// <summary>
    /// Index of the first compliment line holding '*', and the marker's character index within that
    /// line; together they set where typing stops and where the chosen word goes.
    /// </summary>
    private int stopLine;
    private int stopChar;
    private SweetTalkEvent target;

    private bool finishingCompliment;
    private KeyCode targetKey;
    private MoveBar.Section damageSection;

    /// <summary>
    /// Seconds between bursts of random filler characters while typing is frozen; it is set back to
    /// the same value after each burst.
    /// </summary>
    private float breakTimer = 0.075f;

    // Sounds
    [Header("Sweet Talk Sounds")]
    [SerializeField] private AudioClip impactSound;
    [SerializeField] private AudioClip selectSnd;
    [SerializeField] private AudioClip appearSnd;

    public override void BeginMove()
    {
        beginningCompliment = true;

        // Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1 can be
        // picked.
        target = complimentLines[Random.Range(0, complimentLines.Count)];

        GetComponent<NPC>().ReplaceDialouge(target.compliment);
        GetComponent<NPC>().InitiateDialouge(false, true);

        finishingCompliment = false;

        // Only the first line containing '*' counts; the loop stops there.
        for(int i = 0; i < target.compliment.Count; i++)
        {
            if (target.compliment[i].text.Contains("*"))
            {
                stopLine = i;
                break;
            }
        }

        // The first '*' in that line is the stop point, e.g. "You look *!" gives stopChar 9.
        for (int i = 0; i < target.compliment[stopLine].text.Length; i ++)
        {
            if(target.compliment[stopLine].text[i] == '*')
            {
                stopChar = i;
                break;
            }
        }

    }

    public override void PerformPlayerEvent()
    {
        // generate random button to press, display, and listen
        targetKey = (KeyCode)Random.Range(97, 123);
        // KeyCode values 97 to 122 are the letter keys A to Z and match lowercase ASCII, so
        // casting to char and uppercasing gives the label, e.g. 104 shows "H".
        buttonBox.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)(int)targetKey).ToString().ToUpper();
        buttonBox.gameObject.SetActive(true);
    }

    void Update()
    {
        if (beginningCompliment)
        {
            // Matches once the box is on line stopLine and has typed up to just before the marker,
            // so for "You look *!" the player sees "You look " when the prompt appears.
            if (complimentMsgBox.currentMessage == stopLine && complimentMsgBox.GetCurrentString().Length == stopChar)
            {
                if (!buttonBox.gameObject.activeInHierarchy)
                    PerformPlayerEvent();

                // Disabling the message box halts its typing so the line stays at the marker while
                // the bar runs.
                complimentMsgBox.enabled = false;

                if (!lineBar.activeInHierarchy)
                {
                    lineBar.gameObject.SetActive(true);
                    PlaySound(appearSnd);
                }

                // Every 0.075 s a burst of six random characters is appended to the shown text.
                breakTimer -= Time.deltaTime;
                if(breakTimer <= 0)
                {
                    BreakFillText();
                    breakTimer = 0.075f;
                }

                if (Input.GetKeyDown(targetKey))
                {
                    PlaySound(selectSnd);
                    AttemptCompliment();
                }
            } 
        }

        if(finishingCompliment)
        {
            // Damage waits until the NPC dialogue has closed, so the finished compliment is read
            // first.
            if(!GetComponent<NPC>().initiated)
            {
                // PERFECT and GOOD both give the enemy a random effect from ApplyRandomBuff; only
                // PERFECT is marked critical.
                if (damageSection == MoveBar.Section.PERFECT)
                {
                    criticalDamage = 20;
                    baseDamage = 20;
                    critical = true;
                    ApplyRandomBuff();
                }
                else if(damageSection == MoveBar.Section.GOOD)
                {
                    criticalDamage = 12;
                    baseDamage = 12;
                    critical = false;
                    ApplyRandomBuff();
                }
                else if(damageSection == MoveBar.Section.BAD)
                {
                    // A BAD timing still deals 10 damage but marks the enemy Insecure instead of a
                    // random effect.
                    criticalDamage = 10;
                    baseDamage = 10;
                    currentEnemyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Insecure);
                }

                PlaySound(impactSound);
                PerformDamage(true, null, 0.075f);

                finishingCompliment = false;

                EndMove();
            }
        }

        UpdateMove();
    }

    void ApplyRandomBuff()
    {
        // Random.Range(0, 2) returns 0 or 1, so each of the two effects has an even chance.
        int random = Random.Range(0, 2);
        if (random == 0)
            currentEnemyTarget.GetComponent<ModifierController>().ApplyLoverMod(GetComponent<FriendlyEncounterActor>());
        else if(random == 1)
            currentEnemyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Butterflies);
    }

    void AttemptCompliment()
    {
        beginningCompliment = false;
        lineBar.gameObject.SetActive(false);
        buttonBox.gameObject.SetActive(false);
        // The section is read from the bar at the moment of the key press.
        damageSection = lineBar.GetComponent<MoveBar>().GetSection();
        // The marker is replaced by cutting the line around stopChar and dropping the '*' itself:
        // "You look *!" with stopChar 9 becomes "You look " + word + "!".
        if (damageSection == MoveBar.Section.BAD)
            complimentMsgBox.OverwriteTargetString(GetComponent<NPC>().GetDialogue()[stopLine].text.Substring(0, stopChar) + target.badWord + GetComponent<NPC>().GetDialogue()[stopLine].text.Substring(stopChar+1));
        else if (damageSection == MoveBar.Section.GOOD)
            complimentMsgBox.OverwriteTargetString(GetComponent<NPC>().GetDialogue()[stopLine].text.Substring(0, stopChar) + target.goodWord + GetComponent<NPC>().GetDialogue()[stopLine].text.Substring(stopChar + 1));
        else if (damageSection == MoveBar.Section.PERFECT)
            complimentMsgBox.OverwriteTargetString(GetComponent<NPC>().GetDialogue()[stopLine].text.Substring(0, stopChar) + target.perfectWord + GetComponent<NPC>().GetDialogue()[stopLine].text.Substring(stopChar + 1));

        finishingCompliment = true;

        // Re-enabling the box resumes typing with the rewritten line.
        complimentMsgBox.enabled = true;
    }

    void BreakFillText()
    {
        string msg = string.Empty;
        for(int i = 0; i < 6; i ++)
        {
            msg += GetRandomLetter();
        }

        complimentMsgBox.SetText(complimentMsgBox.GetCurrentString() + msg);
    }

    char GetRandomLetter()
    {
        // Character codes 32 through 122, covering space, digits, punctuation and letters.
        return (char)Random.Range(32, 123);
    }
}
