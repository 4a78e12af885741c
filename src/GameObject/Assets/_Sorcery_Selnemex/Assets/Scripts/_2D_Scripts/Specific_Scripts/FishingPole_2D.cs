using UnityEngine;

/// <summary>
/// Script for detecting if the player's fishing pole is near the bubbles
/// </summary>
public class FishingPole_2D : MonoBehaviour
{
	public static FishingPole_2D fishingPole;

	public bool nearBubbles;

	private void Awake()
	{
		nearBubbles = false;
	
		// The last instance to awaken takes the static slot.
		fishingPole = this;
	}

	private void OnDisable()
	{
		// Apart from Awake, disabling is the only thing that sets this back to false.
		nearBubbles = false;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Only an object named exactly FishingSpot counts, so renaming it stops detection.
		if (other.gameObject.name.Equals("FishingSpot"))
		{
			print("NEAR BUBBLES");
			nearBubbles = true;
		}
	}
}
