using UnityEngine;

/// <summary>
/// Script made for the picture item
/// </summary>
public class PictureController : MonoBehaviour
{
	// Set the player's animal text for when you examine the picture
    void Start()
    {
		// Entry 1 of the localized animal list replaces the placeholder. The lookup key is the
		// saved animal in lower case.
		GetComponent<Player2DInventoryItem>().examineDialouge[0].text =
			GetComponent<Player2DInventoryItem>().examineDialouge[0].text.Replace("[AN ANIMAL]",
			LocalizationManager.GetTextList(0, "Animals", ZPlayerPrefs.GetString("Player_Animal").ToLower(), 0)[1]);
	}

	/// <summary>
	/// Simple method used to determine how to use the word "an" or "a"
	/// </summary>
	private bool beginsWithVowel(string word)
	{
		switch (word[0])
		{
			case 'a': return true;
			case 'e': return true;
			case 'i': return true;
			case 'o': return true;
			case 'u': return true;
			default: return false;
		}
	}
}
