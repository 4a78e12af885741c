/*
 * Enemy move that burrows to the current friendly target, waits a random delay, erupts with
 * damage, and flies off the top before landing back at its start. BeginDigging resets state.
 * Update runs UpdateMoveState while digging is true, through three stages. Stage 0 travels to just
 * in front of the target. Stage 1 counts down and shows one indicator in the last half second.
 * Stage 2 moves raffLauncher until it is more than 15 units high. UpdateMove runs every frame.
 */
using UnityEngine;

public class Move_Raff_Dig : EnemyEncounterMove
{
	private int moveState;

	[SerializeField]
	private float digSpeed;

	private bool digging;

	private float prepareTimer;

	[SerializeField]
	private GameObject raffLauncher;

	[SerializeField]
	private float launchSpeed;

	[SerializeField]
	private GameObject indicatorPrefab;

	[SerializeField]
	private Transform digIndicatorParent;

	private bool indicating;

	[Header("Diggy Sounds")]
	[SerializeField]
	private AudioClip startSound;

	[SerializeField]
	private AudioClip launchSound;

	[SerializeField]
	private AudioClip fallSound;

	[SerializeField]
	private AudioClip impactSound;

	[SerializeField]
	private AudioSource moveSrc;

	private void BeginDigging()
	{
		indicating = false;
		// The same timer covers the indicator lead and the wait, so the indicator appears 0.25 to
		// 1 second after arrival.
		prepareTimer = Random.Range(0.75f, 1.5f);
		moveState = 0;
		digging = true;
		if (moveSrc != null)
		{
			moveSrc.Play();
		}
	}

	public override void BeginMove()
	{
		PlaySound(startSound);
		base.BeginMove();
	}

	private void Update()
	{
		if (digging)
		{
			UpdateMoveState();
		}
		UpdateMove();
	}

	private void UpdateMoveState()
	{
		if (moveState == 0)
		{
			// The stop point is 0.1 units back along world z from the target.
			Vector3 vector = currentFriendlyTarget.transform.position - Vector3.forward * 0.1f;
			base.transform.position = Vector3.MoveTowards(base.transform.position, vector, Time.deltaTime * digSpeed);
			if (Vector3.Distance(base.transform.position, vector) <= 0.1f)
			{
				moveState++;
				if (moveSrc != null)
				{
					moveSrc.Stop();
				}
			}
		}
		else if (moveState == 1)
		{
			prepareTimer -= Time.deltaTime;
			if (prepareTimer <= 0.5)
			{
				ShowIndicator();
			}
			if (prepareTimer <= 0f)
			{
				PlaySound(launchSound);
				PlaySound(impactSound);
				PerformDamage();
				GetComponent<Animator>().SetTrigger("move_dig_clear");
				// The launcher's parent is switched on and the launcher is reset to a fixed local
				// offset before stage 2 moves it.
				raffLauncher.transform.parent.gameObject.SetActive(value: true);
				raffLauncher.transform.localPosition = new Vector3(-0.3f, 0f, 0.1f);
				moveState++;
			}
		}
		else if (moveState == 2)
		{
			// Translate moves along the launcher's own left axis, but the exit check uses world
			// height. Its orientation must carry it upward, or stage 2 does not finish.
			raffLauncher.transform.Translate(Vector3.left * Time.deltaTime * launchSpeed);
			if (raffLauncher.transform.position.y > 15f)
			{
				PlaySound(fallSound);
				// Returns to startPositionVector, hides the launcher and stops the staged updates.
				// EndRaffDig is the method that calls EndMove.
				base.transform.position = startPositionVector;
				raffLauncher.transform.parent.gameObject.SetActive(value: false);
				digging = false;
				GetComponent<Animator>().SetTrigger("move_dig_land");
			}
		}
	}

	private void EndRaffDig()
	{
		EndMove();
	}

	private void ShowIndicator()
	{
		// ShowIndicator is called on every frame of the last half second; this guard keeps it to
		// one spawn.
		if (!indicating)
		{
			indicating = true;
			GameObject obj = Object.Instantiate(indicatorPrefab);
			obj.transform.position = digIndicatorParent.transform.position;
		}
	}
}
