/*
 * Tells jokes in turn, one chain per event, and goes back to the first after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrankController_2D : NPC_Event
{
	[SerializeField] private List<NpcDialougeChain> jokes;
	private int currentJoke;

	// Start is called before the first frame update
	void Start()
    {
        
    }

    public override void DoEvent()
    {
		GetComponent<NPC>().AddDialouge(jokes[currentJoke].dialogue);
		currentJoke++;
		// With three jokes, the order runs 0, 1, 2, 0.
		if (currentJoke >= jokes.Count)
		{
			currentJoke = 0;
		}
		EndEvent();
	}

	public List<NpcDialougeChain> GetJokes()
	{
		return jokes;
	}
}
