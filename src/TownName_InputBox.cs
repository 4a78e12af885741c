/*
 * Takes a town name of up to 12 characters and unlocks the town-naming Steam achievement. It then
 * writes the trimmed name into the speaking NPC's line at index 9 and saves it as Town_Name.
 */
using UnityEngine;

public class TownName_InputBox : InputBox {
  public NPC speakingNPC;

  public TownName_InputBox() {
  }

  private void OnEnable () {
    maxTotal = 12;
    SetupBox();
  }

  public override void SubmitInput() {
    SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.OUR_NEW_TOWN);
    speakingNPC.GetDialogue()[9].text = "What a wonderful name! " + currentInput.Trim() + ". I love it!";
    ZPlayerPrefs.SetString("Town_Name", currentInput.Trim());
    base.SubmitInput();
  }
}
