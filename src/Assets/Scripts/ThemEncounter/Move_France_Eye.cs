/*
 * Drives an "all seeing eye" friendly encounter move: a sequence of private steps arms the eye,
 * picks random enemy targets that each need a random letter tapped, and draws a fading stare line
 * on every hit. ActivateEye resets stareLines and starts a countdown of totalMoveTime, so it has
 * to run before PerformEyeSeeYouDamage or EndEyeSeeYou touch that list. Each frame Update fades
 * the scrolling eye background and its audio in or out with the eye's visibility, fades out stare
 * lines and ends the move once the countdown reaches zero. The base class's UpdateMove is then
 * called every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Move_France_Eye : FriendlyEncounterMove
{
	[SerializeField]
	GameObject eyeSymbol;
	[SerializeField]
	float totalMoveTime = 4f;

	[SerializeField]
	float panSpeed = 2.75f;

	float curMoveTime;
	bool movePerforming;
	EnemyEncounterActor curTarget;

	[SerializeField]
	GameObject stareLinePrefab;
	List<GameObject> stareLines;
	[SerializeField]
	MeshRenderer eyeBackground;
	[SerializeField]
	Transform stareLineOrigin;

	[Header("All Seeing Eye Sounds")]
	[SerializeField]
	AudioSource backgroundSrc;
	[SerializeField]
	AudioClip beginMoveSound;
	[SerializeField]
	AudioClip eyeOpenSound;
	[SerializeField]
	AudioClip eyeCloseSound;
	[SerializeField]
	AudioClip hitSound;
	[SerializeField]
	AudioClip missSound;
	[SerializeField]
	AudioClip readySound;


	public override void BeginMove()
	{
		PlaySound(readySound);
		base.BeginMove();
	}

	private void ActivateEye()
	{
		// A fresh list per activation; SetupLine adds to it, so it must exist before the first
		// hit.
		stareLines = new List<GameObject>();
		movePerforming = true;
		// The countdown is read in Update, which fades the eye sprite's alpha as curMoveTime /
		// totalMoveTime.
		curMoveTime = totalMoveTime;
		eyeSymbol.GetComponent<SpriteRenderer>().color = Color.white;
		eyeSymbol.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
		eyeSymbol.gameObject.SetActive(true);
		PlaySound(beginMoveSound);
	}

	private void DisableEye()
	{
		eyeSymbol.gameObject.SetActive(false);
	}

	private void PlayOpenEyeSound()
	{
		PlaySound(eyeOpenSound);
	}

	private void PlayCloseEyeSound()
	{
		PlaySound(eyeCloseSound);
	}

	private void BeginEyeSeeYou()
	{
		SetNewTarget();
		// Random.Range(int, int) excludes its upper bound, so 'z' + 1 makes every letter 'a' to
		// 'z' possible, and the lowercase character codes match Unity's letter KeyCodes.
		InitiateButtonTap((KeyCode)Random.Range('a', 'z' + 1),DefaultTapTime);
		GetComponent<Animator>().SetTrigger("move_all seeing eye_wait");
		GetComponent<Animator>().speed = 1;
	}


	protected override void Succeed()
	{
		buttonBox.gameObject.SetActive(false);
		base.Succeed();
	}

	private void PerformEyeSeeYouDamage()
	{
		PlaySound(hitSound);
		// The line ends centerHeight above the target's origin along its own up axis.
		SetupLine(curTarget.transform.position + curTarget.transform.up * curTarget.centerHeight);
		PerformDamage(false, curTarget, 0.1f, -1);
		if (RollChance(15))
			curTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Existential_Crisis,0);
    }

	private void SetupLine(Vector3 targetPos)
	{
		GameObject stareLine =  (Instantiate(stareLinePrefab, transform));
		stareLine.GetComponent<LineRenderer>().SetPosition(0, stareLineOrigin.position);
		stareLine.GetComponent<LineRenderer>().SetPosition(1, targetPos);

		stareLines.Add(stareLine);
	}

	protected override void Fail()
	{
		PlaySound(missSound);
		buttonBox.gameObject.SetActive(false);
		eyeSymbol.GetComponent<ObjectShaker>().InitiateShake(0.25f, true);
		base.Fail();
	}

	private void SetNewTarget()
	{
		curTarget = EncounterController.currentEncounter.GetRandomEnemyActor(curTarget);
		// The prompt box is placed over the new target's modifier icon viewer, so the key to tap
		// appears next to the enemy being stared at.
		Transform iconViewer = curTarget.GetComponent<ModifierController>().iconViewer.transform;
		buttonBox.transform.position = iconViewer.position;

		InitiateButtonTap((KeyCode)Random.Range('a', 'z' + 1), DefaultTapTime);
    }

	protected override void Critical()
	{
		buttonBox.gameObject.SetActive(false);
		base.Critical();
	}

	private void EndEyeSeeYou()
	{
		// Entries that Update has already destroyed still sit in the list and compare equal to
		// null, which is why they are skipped.
		foreach (GameObject stareLine in stareLines)
			if (stareLine != null)
				Destroy(stareLine.gameObject);
		buttonBox.SetActive(false);
		GetComponent<Animator>().speed = 1;
		EndMove();
	}

	void PanBackground()
	{
		Material modMat = eyeBackground.material;
		modMat.mainTextureOffset += new Vector2(0, panSpeed * Time.deltaTime);
	}

	// Update is called once per frame
	private void Update()
	{
		if (eyeSymbol.activeInHierarchy)
		{
			eyeBackground.sortingOrder = -1;
			Material modMat = eyeBackground.material;
			// Alpha rises at 2.75 per second and is clamped to 0.2, so a fade from 0 takes about
			// 0.07 s, and the background audio volume follows it up to 0.2.
			if (modMat.color.a < 0.2f)
				modMat.color += new Color(0, 0, 0, 2.75f * Time.deltaTime);
			else
                modMat.color = new Color(1, 1, 1, 0.2f);
			backgroundSrc.volume = modMat.color.a;
		}
		else
		{
			Material modMat = eyeBackground.material;
			if (modMat.color.a > 0)
				modMat.color -= new Color(0, 0, 0, 2.75f * Time.deltaTime);
			else
				modMat.color = new Color(1, 1, 1, 0.0f);
			backgroundSrc.volume = modMat.color.a;
		}

		PanBackground();

		if (stareLines != null && stareLines.Count > 0)
		{
			foreach (GameObject stareLine in stareLines)
			{
				if (stareLine != null)
				{
					// Both ends fade at 2.5 alpha per second, so a fully opaque line is destroyed
					// after about 0.4 s; the destroyed object stays in the list until
					// EndEyeSeeYou.
					stareLine.GetComponent<LineRenderer>().startColor -= new Color(0, 0, 0, 2.5f * Time.deltaTime);
					stareLine.GetComponent<LineRenderer>().endColor -= new Color(0, 0, 0, 2.5f * Time.deltaTime);

					if (stareLine.GetComponent<LineRenderer>().startColor.a <= 0)
					{ 
						Destroy(stareLine);
					}
				}
			}
		}

		if (movePerforming)
		{
			GetComponent<Animator>().speed = 1;
			curMoveTime -= Time.deltaTime;
			// With totalMoveTime 4 and 1 s left, the eye sprite is drawn at alpha 0.25.
			eyeSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, curMoveTime / totalMoveTime);
			if (curMoveTime <= 0)
			{
				// On expiry the prompt is hidden and movePerforming is cleared, so the end trigger
				// fires only once.
				buttonBox.SetActive(false);
				movePerforming = false;
				PlayCloseEyeSound();
				GetComponent<Animator>().SetTrigger("move_all seeing eye_end");
			}
		}

		UpdateMove();
	}

}
