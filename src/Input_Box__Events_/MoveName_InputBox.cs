/*
 * Name-entry box for the player's move. It stores the trimmed text under Player_Move and writes it
 * into two later lines of the listener's NPC dialogue before the base submit.
 */
using UnityEngine;

public class MoveName_InputBox : InputBox
{
    [SerializeField]
    YesNo_InputBox confirmationBox;

    private void Start()
    {
        maxTotal = 16;
    }

    public override void SubmitInput()
    {
        ZPlayerPrefs.SetString("Player_Move", currentInput.Trim());
        listener.GetComponent<NPC>().GetDialogue()[listener.GetComponent<NPC>().GetNPCMessageBox().currentMessage + 1].text = "You want to call it " + currentInput.ToUpper().Trim() + "?";

        // If user adds 'the' at the start, drop it
        if (currentInput.Split()[0].ToLower().Equals("the") && currentInput.Trim().Length > 3)
        {
            // For example, "the big hit" becomes "big hit", giving "Ah yes, the legendary BIG
            // HIT!".
            currentInput = currentInput.Substring(4);
        }

        listener.GetComponent<NPC>().GetDialogue()[listener.GetComponent<NPC>().GetNPCMessageBox().currentMessage + 3].text = "Ah yes, the legendary " + currentInput.ToUpper().Trim() + "!";

        base.SubmitInput();
    }
}
