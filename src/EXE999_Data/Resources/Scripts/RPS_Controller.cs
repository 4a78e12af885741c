/*
 * Runs a scripted rock-paper-scissors match drawn as ASCII art in UI text. TakeTurn takes the
 * player's move and picks the buddy's move from a fixed per-round table. It stores both moves. It
 * then either animates the hands and reveals them after handTime through
 * RPS_UpdateHands.UpdateHands, or, on the seventh turn, reveals at once and records a memory.
 * UpdateHands draws the stored shapes and calls back into UpdateScores, which awards the round and
 * shows both moves in capitals. TakeTurn blocks terminal line changes and UpdateScores allows them
 * again, so each turn holds the terminal until its reveal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RPS_Controller : MonoBehaviour
{
    /// <summary>
    /// Round wins per side. Only UpdateScores increments them, a tie changes neither, and Update
    /// redraws them every frame.
    /// </summary>
    public int playerRounds;
    public int buddyRounds;

    public string playerRock;
    public string playerPaper;
    public string playerScissors;
    public string buddyRock;
    public string buddyPaper;
    public string buddyScissors;
    public string playerShape;
    public string buddyShape;
    public GameObject hands;
    public GameObject playerScoreText;
    public GameObject buddyScoreText;
    public GameObject playerTurnText;
    public GameObject buddyTurnText;
    /// <summary>
    /// Set true only on the turn taken while roundsPlayed is 6; nothing here clears it.
    /// </summary>
    public bool canContinue;
    /// <summary>
    /// Moves as TakeTurn stored them. playerIn keeps the caller's casing and is trimmed and
    /// lowercased in UpdateScores, while buddyIn is compared as is against lowercase names.
    /// </summary>
    private string playerIn;
    private string buddyIn;
    /// <summary>
    /// Counts TakeTurn calls and indexes the buddy's scripted reply. It is incremented after the
    /// turn, so the first turn uses 0.
    /// </summary>
    public int roundsPlayed;

    private GameObject m_terminal;

    private const float handTime = 1.3f;

    private void Start()
    {
        m_terminal = Terminal.terminal.gameObject;

        playerRock =        @"    _______
---'   ____)
      (_____)
      (_____)
      (____)
---.__(___)";

        playerPaper =       @"    _______
---'   ____)____
          ______)
          _______)
         _______)
---.__________)
";

        playerScissors = @"    _______
---'   ____)____
          ______)
       __________)
      (____)
---.__(___)
";

        buddyRock =        @"  _______     
 (____   '--- 
(_____)       
(_____)       
 (____)       
  (___)__.--- 
";

        buddyPaper =       @"       _______    
  ____(____   '---
 (______          
(_______         
 (_______        
   (__________'---";

        buddyScissors = @"       _______     
  ____(____   '--- 
 (______           
(__________        
     (____)       
      (___)__.--- 
";

        // Tints the hand labels with the terminal's current text color, read once here: child 0 is
        // the player and child 1 is the buddy, the same order RPS_UpdateHands uses. The four score
        // and turn labels get the same color.
        hands.transform.GetChild(0).GetComponent<Text>().color = m_terminal.GetComponent<ColorChanger>().currentTextColor;
        hands.transform.GetChild(1).GetComponent<Text>().color = m_terminal.GetComponent<ColorChanger>().currentTextColor;

        playerScoreText.GetComponent<Text>().color = m_terminal.GetComponent<ColorChanger>().currentTextColor;
        buddyScoreText.GetComponent<Text>().color = m_terminal.GetComponent<ColorChanger>().currentTextColor;

        playerTurnText.GetComponent<Text>().color = m_terminal.GetComponent<ColorChanger>().currentTextColor;
        buddyTurnText.GetComponent<Text>().color = m_terminal.GetComponent<ColorChanger>().currentTextColor;
    }

    void Update()
    {
        playerScoreText.GetComponent<Text>().text = ZPlayerPrefs.GetString("Player_Name") + "\nRounds won: " + this.playerRounds.ToString();
        buddyScoreText.GetComponent<Text>().text = ZPlayerPrefs.GetString("Buddy_Name") + "\nRounds won: " + this.buddyRounds.ToString();
    }

    public void TakeTurn(string pTurn, string bTurn)
    {
        playerTurnText.GetComponent<Text>().text = string.Empty;
        buddyTurnText.GetComponent<Text>().text = string.Empty;

        // Stays blocked until UpdateScores runs at the reveal.
        Terminal.canChangeLine = false;
        // The seventh turn ignores its pTurn argument and replays the previous turn's player move.
        if (roundsPlayed == 6)
        {
            pTurn = playerIn;
        }

        // The buddy's reply comes from the round and the player's move, not from bTurn. By round,
        // the player loses (0), wins (1), ties (2), wins (3), loses (4 and 5) and wins (6). With
        // recognized input, the first seven turns therefore end at three wins each. Example: in
        // round 0, "Rock" lowers to rock, bTurn becomes paper, and the buddy wins.
        switch (pTurn.ToLower())
        {
            case "rock":
                playerShape = playerRock;

                if (roundsPlayed == 0)
                {
                    bTurn = "paper";
                }
                else if (roundsPlayed == 1)
                {
                    bTurn = "scissors";
                }
                else if (roundsPlayed == 2)
                {
                    bTurn = "rock";
                }
                else if (roundsPlayed == 3)
                {
                    bTurn = "scissors";
                }
                else if (roundsPlayed == 4)
                {
                    bTurn = "paper";
                }
                else if (roundsPlayed == 5)
                {
                    bTurn = "paper";
                }
                else if (roundsPlayed == 6)
                {
                    bTurn = "scissors"; 
                }

                break;

            case "paper":
                playerShape = playerPaper;

                if (roundsPlayed == 0)
                {
                    bTurn = "scissors";
                }
                else if (roundsPlayed == 1)
                {
                    bTurn = "rock";
                }
                else if (roundsPlayed == 2)
                {
                    bTurn = "paper";
                }
                else if (roundsPlayed == 3)
                {
                    bTurn = "rock";
                }
                else if (roundsPlayed == 4)
                {
                    bTurn = "scissors";
                }
                else if (roundsPlayed == 5)
                {
                    bTurn = "scissors";
                }
                else if (roundsPlayed == 6)
                {
                    bTurn = "rock";
                }
                break;

            case "scissors":
                playerShape = playerScissors;

                if (roundsPlayed == 0)
                {
                    bTurn = "rock";
                }
                else if (roundsPlayed == 1)
                {
                    bTurn = "paper";
                }
                else if (roundsPlayed == 2)
                {
                    bTurn = "scissors";
                }
                else if (roundsPlayed == 3)
                {
                    bTurn = "paper";
                }
                else if (roundsPlayed == 4)
                {
                    bTurn = "rock";
                }
                else if (roundsPlayed == 5)
                {
                    bTurn = "rock";
                }
                else if (roundsPlayed == 6)
                {
                    bTurn = "paper";
                }
                break;

            // Unrecognized input draws rock and leaves bTurn as it was passed in.
            default:
                playerShape = playerRock;
                break;
        }

        switch (bTurn.ToLower())
        {
            case "rock":
                buddyShape = buddyRock;
                break;
            case "paper":
                buddyShape = buddyPaper;
                break;
            case "scissors":
                buddyShape = buddyScissors;
                break;
            default:
                buddyShape = buddyRock;
                break;
        }

        // Read later by UpdateScores at the reveal and by the seventh turn's replay.
        playerIn = pTurn;
        buddyIn = bTurn;

        // A normal turn shows both fists, starts the "moveHands" animation and reveals after
        // handTime. The seventh turn instead reveals at once, sets canContinue and captures the
        // RockPaperScissors memory.
        if (roundsPlayed != 6)
        {
            hands.GetComponent<RPS_UpdateHands>().ResetHands();
            hands.GetComponent<Animator>().SetTrigger("moveHands");
            StartCoroutine(TakingTurn());
        }
        else
        {
            canContinue = true;
            hands.GetComponent<RPS_UpdateHands>().UpdateHands();
            MemoryManager.CaptureMemory(MemoryManager.MemoryID.RockPaperScissors);
        }
        // Incremented last so the checks above see this turn's index. Past 6, the table no longer
        // applies and bTurn is used as passed.
        roundsPlayed++;
    }


    private IEnumerator TakingTurn()
    {
        yield return new WaitForSeconds(handTime);
        hands.GetComponent<RPS_UpdateHands>().UpdateHands();
    }

    /// <summary>
    /// Awards the round from playerIn against buddyIn, and matching moves give no point. Example:
    /// playerIn "Paper " trims and lowers to paper, and buddyIn "rock" adds one to playerRounds.
    /// </summary>
    public void UpdateScores()
    {
        switch (this.playerIn.Trim().ToLower())
        {
            case "rock":
                if (this.buddyIn.Equals("paper"))
                    this.buddyRounds++;
                else if (this.buddyIn.Equals("scissors"))
                    this.playerRounds++;
                break;
            case "paper":
                if (this.buddyIn.Equals("rock"))
                    this.playerRounds++;
                else if (this.buddyIn.Equals("scissors"))
                    this.buddyRounds++;
                break;
            case "scissors":
                if (this.buddyIn.Equals("rock"))
                    this.buddyRounds++;
                else if (this.buddyIn.Equals("paper"))
                    this.playerRounds++;
                break;
            default:
                playerShape = playerRock;
                break;
        }

        // Fills the labels that TakeTurn cleared at the start of the turn.
        this.playerTurnText.GetComponent<Text>().text = playerIn.ToUpper();
        this.buddyTurnText.GetComponent<Text>().text = buddyIn.ToUpper();

        // Releases the lock set in TakeTurn.
        Terminal.canChangeLine = true;
    }
}
