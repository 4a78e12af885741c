/*
 * Reports collisions with its arm's current target to that arm and ignores every other object.
 */
using UnityEngine;

public class RadRaffHand : MonoBehaviour
{
	public RadRaffArm parentArm;

	private void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null && other.gameObject.GetComponent<FriendlyEncounterActor>() == parentArm.targetActor)
		{
			parentArm.AttemptHit();
		}
	}
}
