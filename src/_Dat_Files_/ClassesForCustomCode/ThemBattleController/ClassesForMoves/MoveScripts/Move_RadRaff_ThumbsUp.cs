/*
 * Enemy move that fires a chain of stretching arms at friendly actors and counts the hits they
 * report back. BeginStretching spawns the first RadRaffArm at armStartTransform, parents it to
 * this enemy and gives it the current target plus a list of the other actors for later arms. When
 * the first arm finishes retracting it calls ReturnHand, which stops this enemy's audio and
 * triggers the end animation. EndThumbsUp then ends the move. PlayReturnSound plays at most once
 * per move, and only when more than one hit landed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_RadRaff_ThumbsUp : EnemyEncounterMove
{
	[SerializeField]
	private Transform armStartTransform;

	[SerializeField]
	private GameObject stretchArmPrefab;

	private bool playedReturnSound;

	[Header("Thumbs Up Sounds")]
	[SerializeField]
	private AudioClip armsUpSound;

	[SerializeField]
	private AudioClip armsDownSound;

	[SerializeField]
	private AudioClip returnSound;

	private int hitCount;

	private void BeginStretching()
	{
		hitCount = 0;
		playedReturnSound = false;
		GameObject gameObject = Instantiate(stretchArmPrefab);
		// When this enemy uses SpriteColorUpdater, the arm and its hand child turn off
		// interpolation and copy that colour component instead, so both parts follow this enemy's
		// colouring.
		if (GetComponent<SpriteColorUpdater>() != null)
		{
			gameObject.GetComponent<CharacterSpriteInterpolater>().enabled = false;
			gameObject.AddComponent<SpriteColorUpdater>();
			gameObject.GetComponent<SpriteColorUpdater>().baseSprite = gameObject.GetComponent<SpriteRenderer>().sprite;
			gameObject.GetComponent<SpriteColorUpdater>().CopyComponent(GetComponent<SpriteColorUpdater>(), true);
			gameObject.transform.GetChild(0).GetComponent<CharacterSpriteInterpolater>().enabled = false;
			gameObject.transform.GetChild(0).gameObject.AddComponent<SpriteColorUpdater>();
			gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteColorUpdater>().baseSprite = gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
			gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteColorUpdater>().CopyComponent(GetComponent<SpriteColorUpdater>(), true);
		}
		gameObject.transform.position = armStartTransform.position;
		// The position is set before parenting, and parenting keeps the world position. Later arms
		// parent to this same enemy through CreateNewArm.
		gameObject.transform.parent = base.transform;
		List<FriendlyEncounterActor> list = new List<FriendlyEncounterActor>();
		foreach (FriendlyEncounterActor item in EncounterController.currentEncounter.friendlyTeam)
		{
			list.Add(item);
		}
		int index = Random.Range(0, list.Count);
		// The first arm gets the current target directly, so only the other actors stay in the
		// list for chained arms. With a one-actor team the list is empty, and the first arm
		// retracts after reaching or hitting its target.
		list.Remove(currentFriendlyTarget);
		gameObject.GetComponent<RadRaffArm>().Setup(this, list, currentFriendlyTarget);
	}

	protected override Vector3 GetCustomPosition()
	{
		// Stands one unit left of the target's party slot, found by partyMemberOrder under the
		// encounter's third child. It keeps its own height and takes the target's depth.
		return new Vector3(EncounterController.currentEncounter.transform.GetChild(2).GetChild(currentFriendlyTarget.partyMemberOrder).position.x - 1f, base.transform.position.y, currentFriendlyTarget.transform.position.z);
	}

	public void ReturnHand()
	{
		GetComponent<AudioSource>().Stop();
		GetComponent<Animator>().SetTrigger("move_thumbs up_end");
	}

	public void EndThumbsUp()
	{
		EndMove();
	}

	private void PlayArmsDownSound()
	{
		PlaySound(armsDownSound);
	}

	private void PlayArmsUpSound()
	{
		PlaySound(armsUpSound);
	}

	public void PlayReturnSound()
	{
		// With hitCount at 0 or 1 the sound is skipped. The flag is still set, so later calls in
		// the same move stay silent.
		if (!playedReturnSound && hitCount > 1)
		{
			PlaySound(returnSound);
		}
		playedReturnSound = true;
	}

	public void IncreaseHitCount()
	{
		hitCount++;
	}
}
