/*
 * Smashes every friendly actor once, in a shuffled order. The cube flies to a point above the
 * current target, waits one second, shows an indicator a quarter second before the end and
 * triggers the smash animation. Smash then deals damage and drops that target from the list. When
 * the list is empty the cube glides back to its start and ends the move. Begin must be called
 * first. Smash must be invoked after the smash trigger, since only Smash sets smashing and
 * advances the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeSmash : MonoBehaviour
{
	private List<FriendlyEncounterActor> targets;

	private bool performing;

	private bool movingToTarget;

	[SerializeField]
	private float moveSpeed;

	private bool smashing;

	private float preSmashTimer = 1f;

	private float smashTimer = 0.25f;

	private Move_ShapeGang_CubeSmash initiator;

	private bool ending;

	private Vector3 originalPos;

	[SerializeField]
	private AudioClip smashSound;

	[SerializeField]
	private AudioClip impactSound;

	[SerializeField]
	private GameObject indicatorObject;

	private bool indicated;

	[SerializeField]
	private GameObject myParticles;

	public void Begin(Move_ShapeGang_CubeSmash src)
	{
		initiator = src;
		targets = new List<FriendlyEncounterActor>();
		foreach (FriendlyEncounterActor item in EncounterController.currentEncounter.friendlyTeam)
		{
			targets.Add(item);
		}
		performing = true;
		movingToTarget = true;
		indicated = false;
		// Fisher-Yates shuffle on the copied list. Integer Random.Range excludes its upper bound,
		// so every index is valid, and the encounter's own team list keeps its order.
		for (int i = 0; i < targets.Count; i++)
		{
			FriendlyEncounterActor value = targets[i];
			int index = Random.Range(i, targets.Count);
			targets[i] = targets[index];
			targets[index] = value;
		}
		preSmashTimer = 1f;
		originalPos = base.transform.position;
	}

	private void ShowIndicator()
	{
		GameObject obj = Object.Instantiate(indicatorObject);
		obj.transform.position = base.transform.position + base.transform.up * 0.35f;
		indicated = true;
	}

	private void Update()
	{
		if (performing)
		{
			if (movingToTarget)
			{
				// Hovers 1.25 units above targets[0]. The countdown starts only once the cube is
				// within 0.1 of that point.
				base.transform.position = Vector3.MoveTowards(base.transform.position, targets[0].transform.position + targets[0].transform.up * 1.25f, Time.deltaTime * moveSpeed);
				if (Vector3.Distance(base.transform.position, targets[0].transform.position + targets[0].transform.up * 1.25f) < 0.1f)
				{
					preSmashTimer -= Time.deltaTime;
					// The indicated flag limits the indicator to one spawn per target; Smash
					// clears it for the next one.
					if (preSmashTimer <= 0.25f && !indicated)
					{
						ShowIndicator();
					}
					if (preSmashTimer <= 0f)
					{
						initiator.PlaySound(smashSound);
						GetComponent<Animator>().SetTrigger("smash");
						// With movingToTarget false, the cube does nothing more until Smash sets
						// smashing.
						movingToTarget = false;
					}
				}
			}
			if (smashing)
			{
				smashTimer -= Time.deltaTime;
				if (smashTimer <= 0f)
				{
					smashing = false;
					// Smash has already removed the target it hit, so an empty list means every
					// actor has been smashed.
					if (targets.Count == 0)
					{
						ending = true;
						performing = false;
						return;
					}
					else
					{
						preSmashTimer = 1f;
						movingToTarget = true;
					}
				}
			}
		}
		if (!ending)
		{
			return;
		}
		base.transform.position = Vector3.MoveTowards(base.transform.position, originalPos, Time.deltaTime * moveSpeed);
		if (Vector3.Distance(base.transform.position, originalPos) <= 0.1f)
		{
			ending = false;
			initiator.EndMove();
		}
	}

	private void Burst()
	{
		GameObject obj = Object.Instantiate(myParticles);
		obj.transform.position = targets[0].transform.position + targets[0].transform.up * targets[0].centerHeight;
		Object.Destroy(obj, 0.5f);
	}

	public void Smash()
	{
		Burst();
		smashing = true;
		// The post-impact pause is 0.15 s, not the field's initial 0.25 s.
		smashTimer = 0.15f;
		// Snaps onto the target's base for the impact. The next approach starts from this spot.
		base.transform.position = targets[0].transform.position;
		initiator.PlaySound(impactSound);
		initiator.PerformDamage(false, targets[0]);
		// Removing index 0 makes the next shuffled target current for the following approach.
		targets.RemoveAt(0);
		indicated = false;
	}
}
