/*
 * Takes a song name of up to 12 characters and copies the trimmed text to the Bimmy_Song
 * preference, the static NPC.bimmySong, the listener's dialogue line at index 17 and a line in its
 * dialogue customizer.
 */
using UnityEngine;

public class SongName_InputBox : InputBox {
  public SongName_InputBox() {
  }

  private void OnEnable () {
    maxTotal = 12;
    SetupBox();
  }

  public override void SubmitInput () {
    ZPlayerPrefs.SetString("Bimmy_Song", currentInput.Trim());
    NPC.bimmySong = currentInput.Trim();
    listener.GetComponent<NPC>().GetDialogue()[17].text = currentInput.Trim() + ". I love it!";
    listener.GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[1].text = "I keep getting requests to play \"" + currentInput.Trim() + ".\"";
    base.SubmitInput();
  }
}
