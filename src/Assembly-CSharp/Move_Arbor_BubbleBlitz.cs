/*
 * A friendly encounter move that spawns one ArborBlitzBubble under each of the first four children
 * of blitzTransformParent, each with its own pop and impact sound. While the move plays, Update
 * drifts those children toward random points within 0.25 of their original local positions and
 * counts down five seconds. The move ends when time runs out or when the bubbles report four pops
 * through AddPop. EndMove destroys any bubble still present and returns the children to their
 * original positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Move_Arbor_BubbleBlitz : FriendlyEncounterMove
{
	public override void BeginMove()
	{
		this.Focus(base.GetComponent<FriendlyEncounterActor>());
		this.popCount = 0;
		this.movePlaying = true;
		this.bubbleEmitter.Play();
		this.bubbleParentPositions = new List<Vector3>();
		this.bubbleTargetPositions = new List<Vector3>();
		this.moveTime = 5f;
		this.holdText.gameObject.SetActive(true);
		// blitzTransformParent needs at least four children, and both sound arrays need at least
		// four entries. Index i lines up bubbles, sounds and both position lists.
		for (int i = 0; i < 4; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.blitzBubblePrefab, this.blitzTransformParent.GetChild(i));
			// Each bubble starts at the actor's position and glides to its parent child's world
			// position.
			gameObject.transform.position = base.transform.position;
			gameObject.GetComponent<ArborBlitzBubble>().Setup(this, this.blitzTransformParent.GetChild(i).transform.position, this.bubblePopSound[i], this.bubbleImpactSound[i]);
			this.bubbleParentPositions.Add(this.blitzTransformParent.GetChild(i).localPosition);
			this.bubbleTargetPositions.Add(this.GetNextPosition(i));
		}
		this.bubbleLoopSrc.Play();
		base.BeginMove();
	}

	private void Update()
	{
		if (this.movePlaying)
		{
			this.UpdateBubbles();
			this.moveTime -= Time.deltaTime;
			if (this.moveTime <= 0f)
			{
				this.EndMove();
			}
		}
		base.UpdateMove();
	}

	private void UpdateBubbles()
	{
		// childCount is expected to match the four entries in bubbleTargetPositions.
		for (int i = 0; i < this.blitzTransformParent.childCount; i++)
		{
			// Children drift at 0.25 units per second. Once a child is within 0.1 of its target, a
			// new random target is chosen.
			this.blitzTransformParent.GetChild(i).localPosition = Vector3.MoveTowards(this.blitzTransformParent.GetChild(i).localPosition, this.bubbleTargetPositions[i], Time.deltaTime * 0.25f);
			if (Vector3.Distance(this.blitzTransformParent.GetChild(i).localPosition, this.bubbleTargetPositions[i]) <= 0.1f)
			{
				this.bubbleTargetPositions[i] = this.GetNextPosition(i);
			}
		}
	}

	private Vector3 GetNextPosition(int index)
	{
		// For example, a child whose original position is (1, 2, 0) gets x in 0.75 to 1.25 and y
		// in 1.75 to 2.25, with z kept at 0.
		float x = this.bubbleParentPositions[index].x + UnityEngine.Random.Range(-0.25f, 0.25f);
		float y = this.bubbleParentPositions[index].y + UnityEngine.Random.Range(-0.25f, 0.25f);
		float z = this.bubbleParentPositions[index].z;
		return new Vector3(x, y, z);
	}

	public override void EndMove()
	{
		this.UnFocus();
		this.bubbleLoopSrc.Stop();
		this.holdText.gameObject.SetActive(false);
		for (int i = 0; i < this.blitzTransformParent.childCount; i++)
		{
			if (this.blitzTransformParent.GetChild(i).childCount > 0)
			{
				UnityEngine.Object.Destroy(this.blitzTransformParent.GetChild(i).GetChild(0).gameObject);
			}
			// bubbleParentPositions is null if EndMove runs before any BeginMove, and the position
			// reset is skipped then.
			if (this.bubbleParentPositions != null)
			{
				this.blitzTransformParent.GetChild(i).transform.localPosition = this.bubbleParentPositions[i];
			}
		}
		this.movePlaying = false;
		this.bubbleEmitter.Stop();
		base.EndMove();
	}

	public void AddPop()
	{
		this.popCount++;
		// Four pops means every bubble spawned in BeginMove has popped.
		if (this.popCount >= 4)
		{
			this.EndMove();
		}
	}

	[SerializeField]
	private GameObject blitzBubblePrefab;

	[SerializeField]
	private Transform blitzTransformParent;

	[SerializeField]
	private ParticleSystem bubbleEmitter;

	private List<Vector3> bubbleParentPositions;

	private List<Vector3> bubbleTargetPositions;

	private bool movePlaying;

	[SerializeField]
	private GameObject holdText;

	private int popCount;

	[Header("Bubble Blitz Sounds")]
	[SerializeField]
	private AudioSource bubbleLoopSrc;

	[SerializeField]
	private AudioClip[] bubblePopSound;

	[SerializeField]
	private AudioClip[] bubbleImpactSound;

	private float moveTime = 5f;
}
