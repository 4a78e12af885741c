/*
 * Enemy bite move. After BeginMove, Update triggers the bite animation at random intervals between
 * minBiteTimer and maxBiteTimer while moveRunning is true. AttemptDamage plays the bite sound and
 * deals damage. It stops further bites once biteCount reaches 3 or the target is perfect blocking.
 * Ending then waits half a second, and after that waits until the narrator is not reading.
 */
using UnityEngine;

public class Move_Raff_RaffAttack : EnemyEncounterMove
{
	[SerializeField]
	private float minBiteTimer;

	[SerializeField]
	private float maxBiteTimer;

	private float timer;

	[SerializeField]
	private GameObject attackIndicatorPrefab;

	[SerializeField]
	private Transform indicatorParent;

	private int biteCount;

	private bool moveRunning;

	private float waitTimer = 0.5f;

	private bool waitingToEnd;

	[Header("Raff Attack Sounds")]
	[SerializeField]
	private AudioClip openMouthSound;

	[SerializeField]
	private AudioClip fallSound;

	[SerializeField]
	private AudioClip biteSound;

	[SerializeField]
	private AudioClip impactSound;

	public override void BeginMove()
	{
		biteCount = 0;
		waitTimer = 0.5f;
		moveRunning = true;
		ResetBiteTimer();
		base.BeginMove();
		PlaySound(openMouthSound);
	}

	public override void RunToPerformPosition()
	{
		// Sets the walk-up speed before the base method runs.
		walkUpSpeed = 6.75f;
		base.RunToPerformPosition();
	}

	private void Update()
	{
		if (moveRunning)
		{
			timer -= Time.deltaTime;
			if (timer <= 0f)
			{
				PerformBite();
				biteCount++;
				ResetBiteTimer();
			}
		}
		if (waitingToEnd)
		{
			// After 0.5 s it keeps waiting while the narrator is reading, so EndMove never runs
			// mid-narration.
			if (waitTimer <= 0f)
			{
				if (!EncounterController.narratorReading)
				{
					waitingToEnd = false;
					EndMove();
				}
			}
			else
			{
				waitTimer -= Time.deltaTime;
			}
		}
		UpdateMove();
	}

	private void PerformBite()
	{
		GetComponent<Animator>().SetTrigger("raff_bite");
	}

	private void ShowBiteIndicator()
	{
		GameObject obj = Object.Instantiate(attackIndicatorPrefab, indicatorParent);
		obj.transform.localPosition = Vector3.zero;
	}

	private void AttemptDamage()
	{
		PlaySound(biteSound);
		// At 3 or more bites this is the last one. Random.Range(0, 3) excludes 3, so there is a
		// one-in-three chance to apply Stinky when the target isn't perfect blocking.
		if (biteCount >= 3)
		{
			if (biteCount > 0 && Random.Range(0, 3) == 0 && !currentFriendlyTarget.perfectBlocking)
			{
				currentFriendlyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Stinky);
			}
			moveRunning = false;
			waitingToEnd = true;
			GetComponent<Animator>().SetTrigger("raff_idlel");
		}
		// A perfect block ends the bite sequence early, whatever the count.
		if (currentFriendlyTarget.perfectBlocking)
		{
			if (biteCount > 0 && Random.Range(0, 4) == 0 && !currentFriendlyTarget.perfectBlocking)
			{
				currentFriendlyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Stinky);
			}
			moveRunning = false;
			waitingToEnd = true;
			GetComponent<Animator>().SetTrigger("raff_idlel");
		}
		if (!currentFriendlyTarget.perfectBlocking)
		{
			PlaySound(impactSound);
		}
		// Damage is dealt on every call, blocked or not; only the impact sound depends on
		// blocking.
		PerformDamage();
	}

	private void ResetBiteTimer()
	{
		timer = Random.Range(minBiteTimer, maxBiteTimer);
	}

	private void PlayCloseMouthSound()
	{
		PlaySound(fallSound);
	}
}
