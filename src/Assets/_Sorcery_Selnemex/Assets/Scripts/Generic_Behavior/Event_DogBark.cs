using UnityEngine;

/// <summary>
/// Script used to make the dog bark
/// </summary>
public class Event_DogBark : NPC_Event
{
	/// <summary>
	/// Simply tells the dog to bark
	/// </summary>
	public override void DoEvent()
	{
		// The dog takes precedence. The follower barks only without a dog, and nothing happens
		// without either.
		if (DogFollow.dog != null)
		{
			DogFollow.dog.Bark();
		}

		else if (CompanionFollower.follower != null)
		{
			CompanionFollower.follower.Bark();
		}
		EndEvent();
	}
}
