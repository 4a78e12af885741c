/*
 * Takes a recipe name of up to 12 characters and capitalizes its first letter. It writes the name
 * into the NPC's dialogue line at index 7, saves it lowercased and trimmed, and renames the recipe
 * equipment entry.
 */
using UnityEngine;

public class RecipeName_InputBox : InputBox {
  public NPC speakingNPC;

  public RecipeName_InputBox() {
  }

  private void OnEnable() {
    maxTotal = 12;
    SetupBox();
  }

  public override void SubmitInput() {
    string newInput = currentInput[0].ToString().ToUpper() + currentInput.Substring(1);
    speakingNPC.GetDialogue()[7].text = newInput.Trim() + ". I love it!";
    ZPlayerPrefs.SetString("RecipeName", currentInput.ToLower().Trim());
    EquipmentManager.SetRecipeName(newInput);
    base.SubmitInput();
  }
}
