/*
 * One segment of a chained stretching arm. Each arm scales up along local y until its hand passes
 * five units to the left of its target. It then spawns the next arm for a random remaining target,
 * or starts retracting when none remain. Retraction runs back down the chain: each arm shrinks,
 * sets returning on the arm that spawned it, and destroys itself, and the first arm calls
 * ReturnHand on the move. All arms in a chain share one possibleTargets list object, and each new
 * arm removes its own target from it. Hits arrive through the hand's collision calling AttemptHit.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadRaffArm : MonoBehaviour
{
	[SerializeField]
	private float growSpeed;

	[SerializeField]
	private float returnSpeed;

	private Transform hand;

	private RadRaffArm previousArm;

	private List<FriendlyEncounterActor> possibleTargets;

	private Move_RadRaff_ThumbsUp initiator;

	public FriendlyEncounterActor targetActor;

	[SerializeField]
	private GameObject armPrefab;

	private bool returning;

	private bool growing;

	private bool hit;

	[SerializeField]
	private AudioClip shootSound;

	[SerializeField]
	private AudioClip impactSound;

	[SerializeField]
	private AudioClip returnSound;

	private void Start()
	{
		// Setup or SetPrevious runs right after Instantiate, before Unity calls Start, so
		// initiator is set when the shoot sound plays.
		hand = base.transform.GetChild(0);
		hand.GetComponent<RadRaffHand>().parentArm = this;
		// The hand is detached while the scale changes so it keeps its world size, then reattached
		// at a fixed local offset. Grow and Return repeat this each frame.
		hand.parent = null;
		base.transform.localScale = new Vector3(1f, 1f, 1f);
		hand.parent = base.transform;
		hand.transform.localPosition = new Vector3(0.1f, 0.05f, 0f);
		initiator.PlaySound(shootSound);
	}

	public void Setup(Move_RadRaff_ThumbsUp src, List<FriendlyEncounterActor> possibleTargets, FriendlyEncounterActor target)
	{
		// Outside the final fight, the arm and hand take the initiator's current interpolation
		// value so their sprites match it. In the final fight the arm goes to the Overlay sorting
		// layer instead.
		if (!ThemBattleController.isFinalFight && GetComponent<CharacterSpriteInterpolater>() != null)
		{
			GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0f);
			GetComponent<CharacterSpriteInterpolater>().SetInterpolation(src.GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
			GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
			base.transform.GetChild(0).GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0f);
			base.transform.GetChild(0).GetComponent<CharacterSpriteInterpolater>().SetInterpolation(src.GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
			base.transform.GetChild(0).GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
		}
		if (ThemBattleController.isFinalFight)
		{
			GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
		}
		initiator = src;
		this.possibleTargets = possibleTargets;
		targetActor = target;
		growing = true;
	}

	private void CreateNewArm()
	{
		GameObject gameObject = Instantiate(armPrefab);
		gameObject.GetComponent<RadRaffArm>().SetPrevious(initiator, this, possibleTargets);
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.localEulerAngles = base.transform.localEulerAngles;
	}

	public void SetPrevious(Move_RadRaff_ThumbsUp src, RadRaffArm arm, List<FriendlyEncounterActor> possibleTargets)
	{
		previousArm = arm;
		initiator = src;
		this.possibleTargets = possibleTargets;
		// Integer Random.Range excludes the count, so index is valid. Removing it keeps later arms
		// off the same actor. CreateNewArm is only reached when the list is non-empty.
		int index = Random.Range(0, possibleTargets.Count);
		targetActor = this.possibleTargets[index];
		this.possibleTargets.RemoveAt(index);
		Vector3 position = targetActor.transform.position + targetActor.transform.up * targetActor.centerHeight;
		// Starts at the target's centre height and depth, 7.5 units right of the move's owner in
		// x.
		position.x = src.transform.position.x + 7.5f;
		base.transform.position = position;
		growing = true;
	}

	private void Update()
	{
		if (growing)
		{
			Grow();
		}
		if (returning)
		{
			Return();
		}
	}

	private void Return()
	{
		// Called on every retracting frame; the move's flag limits the sound to one play.
		initiator.PlayReturnSound();
		hand.parent = null;
		base.transform.localScale -= new Vector3(0f, returnSpeed * Time.deltaTime, 0f);
		hand.parent = base.transform;
		hand.transform.localPosition = new Vector3(0.1f, 0.05f, 0f);
		// Shrinks at returnSpeed per second until y scale reaches 0.05. For example, from scale 1
		// with returnSpeed 2 that takes about 0.475 s.
		if (base.transform.localScale.y <= 0.05f)
		{
			returning = false;
			// Control passes back one arm at a time, so the first arm, with no previousArm,
			// retracts last and hands back to the move.
			if (previousArm != null)
			{
				previousArm.returning = true;
			}
			else
			{
				initiator.ReturnHand();
			}
			Object.Destroy(base.gameObject);
		}
	}

	private void Grow()
	{
		hand.parent = null;
		base.transform.localScale += new Vector3(0f, growSpeed * Time.deltaTime, 0f);
		hand.parent = base.transform;
		hand.transform.localPosition = new Vector3(0.1f, 0.05f, 0f);
		// Stops once the hand is five units left of the target. Unless a hit stops it first, the
		// arm's facing must push the hand toward lower x, or growth continues.
		if (hand.transform.position.x <= targetActor.transform.position.x - 5f)
		{
			growing = false;
			if (possibleTargets.Count > 0)
			{
				CreateNewArm();
			}
			else
			{
				returning = true;
			}
		}
	}

	public void AttemptHit()
	{
		// The hit flag makes each arm deal damage once, even if the hand collides repeatedly.
		if (!hit)
		{
			hit = true;
			// A perfect block or an empty target list stops growth and starts retraction, so this
			// arm never spawns another.
			if (targetActor.perfectBlocking || possibleTargets.Count == 0)
			{
				growing = false;
				returning = true;
			}
			initiator.PlaySound(impactSound);
			initiator.IncreaseHitCount();
			initiator.PerformDamage(false, targetActor);
		}
	}
}
