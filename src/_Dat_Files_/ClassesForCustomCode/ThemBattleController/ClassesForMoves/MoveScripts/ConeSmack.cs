/*
 * Runs the firing half of a cone move. The shooter tilts up to 90 degrees on z, slides to line up
 * with one friendly target at a time, fires ConeProjectile instances and cycles targets, then
 * returns to where it started and ends the move. Begin must be called first. Update then runs the
 * firing phase while performing is true and the return phase while ending is true. With one
 * friendly actor it fires three shots a second apart. With larger teams it fires five shots, each
 * as soon as it lines up, then pauses one second.
 */
using UnityEngine;

public class ConeSmack : MonoBehaviour
{
	private int previousTargetIndex;

	private int currentTargetIndex;

	private FriendlyEncounterActor currentTarget;

	private Move_ShapeGang_ConeSmack initiator;

	private bool performing;

	[SerializeField]
	private float rotSpeed;

	private Vector3 startPos;

	[SerializeField]
	private GameObject fireParticles;

	[SerializeField]
	private GameObject coneProjectile;

	[SerializeField]
	private float moveSpeed = 4.25f;

	private float reloadTime = 1f;

	private int fireCount;

	private bool ending;

	[SerializeField]
	private AudioClip beginSound;

	[SerializeField]
	private AudioClip fireSound;

	private int teamCount;

	public void Begin(Move_ShapeGang_ConeSmack src, FriendlyEncounterActor target)
	{
		initiator = src;
		performing = true;
		startPos = base.transform.position;
		reloadTime = 1f;
		ending = false;
		currentTargetIndex = -1;
		currentTargetIndex = 0;
		// previousTargetIndex starts at 1, so the NextTarget call in Begin aims at index 2. With
		// three actors the five shots land on 2, 0, 1, 0, 2.
		previousTargetIndex = 1;
		fireCount = 0;
		currentTarget = EncounterController.currentEncounter.friendlyTeam[currentTargetIndex];
		teamCount = EncounterController.currentEncounter.friendlyTeam.Count;
		src.PlaySound(beginSound);
		NextTarget();
	}

	private void Update()
	{
		if (performing)
		{
			if (base.transform.localEulerAngles.z < 90f)
			{
				base.transform.localEulerAngles += new Vector3(0f, 0f, Time.deltaTime * rotSpeed);
			}
			// The aim point keeps x fixed one unit left of the start and takes y from the target's
			// centre height and z from the target. Only y and z change as targets cycle.
			if (Vector3.Distance(base.transform.position, new Vector3(startPos.x - 1f, (currentTarget.transform.position + currentTarget.transform.up * currentTarget.centerHeight).y, currentTarget.transform.position.z)) > 0.1f)
			{
				base.transform.position = Vector3.MoveTowards(base.transform.position, new Vector3(startPos.x - 1f, (currentTarget.transform.position + currentTarget.transform.up * currentTarget.centerHeight).y, currentTarget.transform.position.z), Time.deltaTime * moveSpeed);
			}
			else if (teamCount == 1)
			{
				// With one target the shooter stays put once aligned, so the timer spaces the
				// shots. Shots land about 1, 2 and 3 seconds after alignment, and the move ends
				// when the timer next expires, at about 4 seconds.
				if (reloadTime <= 0f)
				{
					if (fireCount >= 3)
					{
						ending = true;
						performing = false;
						return;
					}
					else
					{
						Fire();
						NextTarget();
						reloadTime = 1f;
					}
				}
				else
				{
					reloadTime -= Time.deltaTime;
				}
			}
			else if (fireCount >= 5)
			{
				// After the fifth shot, the 1-second reload set by the last Fire gives a pause
				// before the return phase. The return skips the ending block for this frame.
				reloadTime -= Time.deltaTime;
				if (reloadTime <= 0f)
				{
					ending = true;
					performing = false;
				}
				return;
			}
			else
			{
				// With two or more actors a shot fires on the frame the shooter lines up, and
				// NextTarget moves the aim at once. The slide to the next target is the only gap
				// between shots.
				Fire();
				NextTarget();
				reloadTime = 1f;
			}
		}
		if (!ending)
		{
			return;
		}
		// Rotation snaps back to zero rather than easing, so the check below effectively waits
		// only on position.
		base.transform.localEulerAngles = Vector3.zero;
		base.transform.position = Vector3.MoveTowards(base.transform.position, startPos, Time.deltaTime * moveSpeed);
		if (base.transform.localEulerAngles.z <= 0f && Vector3.Distance(base.transform.position, startPos) <= 0.1f)
		{
			ending = false;
			initiator.EndMove();
		}
	}

	/// <summary>
	/// Chooses the next index from team size. With three actors, index 0 goes to 2 or 1,
	/// alternating by previousTargetIndex, and any other index returns to 0. With two actors it
	/// toggles between 0 and 1. Any other team size stays on 0.
	/// </summary>
	private void NextTarget()
	{
		if (teamCount == 3 && currentTargetIndex == 0)
		{
			if (previousTargetIndex == 1)
			{
				currentTargetIndex = 2;
				previousTargetIndex = 2;
			}
			else if (previousTargetIndex == 2)
			{
				currentTargetIndex = 1;
				previousTargetIndex = 1;
			}
		}
		else if (teamCount == 2)
		{
			if (currentTargetIndex == 0)
			{
				currentTargetIndex = 1;
			}
			else
			{
				currentTargetIndex = 0;
			}
		}
		else
		{
			currentTargetIndex = 0;
		}
		currentTarget = EncounterController.currentEncounter.friendlyTeam[currentTargetIndex];
	}

	private void Fire()
	{
		GameObject obj = Object.Instantiate(fireParticles);
		// The muzzle particles and the projectile both spawn at the first child's position, so
		// that child must exist.
		obj.transform.position = base.transform.GetChild(0).transform.position;
		obj.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
		Object.Destroy(obj, 0.5f);
		GameObject obj2 = Object.Instantiate(coneProjectile);
		obj2.GetComponent<CharacterSpriteInterpolater>().copyFrom = GetComponent<CharacterSpriteInterpolater>();
		obj2.transform.position = base.transform.GetChild(0).transform.position;
		obj2.GetComponent<ConeProjectile>().Setup(initiator, currentTarget);
		initiator.PlaySound(fireSound);
		// fireCount drives the three-shot and five-shot stop checks in Update.
		fireCount++;
	}
}
