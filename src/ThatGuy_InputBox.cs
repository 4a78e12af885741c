/*
 * Puts the trimmed answer into two of the listener NPC's dialogue lines, the third from last and
 * the one at index 8.
 */
using UnityEngine;

public class ThatGuy_InputBox : InputBox {
  public ThatGuy_InputBox() {
	}

  public override void SubmitInput() {
    listener.GetComponent<NPC>().GetDialogue()[listener.GetComponent<NPC>().GetDialogue().Count - 3].text = "Thanks though, " + currentInput.Trim() + ".";
    listener.GetComponent<NPC>().GetDialogue()[8].text = currentInput.Trim() + ", eh?";
    base.SubmitInput();
  }
}
