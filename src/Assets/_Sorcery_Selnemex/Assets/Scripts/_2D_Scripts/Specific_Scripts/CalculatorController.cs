using UnityEngine;

/// <summary>
/// Script made for the calculator item
/// </summary>
public class CalculatorController : NPC_Event
{
	/// <summary>
	/// Create two random numbers and calculate the sum.
	/// </summary>
	public override void DoEvent()
	{
		// Generate random numbers
		int one = Random.Range(1, 11);
		// The integer Range excludes its maximum, so each number is 1 to 10 and the sum is 2 to
		// 20.
		int two = Random.Range(1, 11);
		int solution = one + two;

		// Update the dialouge of the NPC to reflect the two random numbers and their sum
		GetComponent<NPC>().GetDialogue()[2].text = "Who knew that " + one + " + " + two + " = " + solution + "?";

		EndEvent();
	}
}
