/*
 * A bubble spawned by the Bubble Blitz move. After Setup it glides to its slot position. Once
 * there, holding its random letter key inflates it and letting go deflates it. The inflation
 * amount, from 0 to 1, drives both its scale and how hard it shakes. At 1 it pops: it fires one
 * projectile at every enemy in the current encounter, plays its effects, reports the pop to the
 * initiating move and destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArborBlitzBubble : MonoBehaviour
{
	private void Start()
	{
		this.currentPopAmount = 0f;
		// Random.Range with ints excludes the upper bound, so this picks 97 to 122, the Unity
		// KeyCode values for the letter keys A to Z. Casting the same value to char gives the
		// letter shown on the child TextMesh.
		this.myKey = (KeyCode)UnityEngine.Random.Range(97, 123);
		this.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)this.myKey).ToString().ToUpper();
	}

	public void Setup(Move_Arbor_BubbleBlitz src, Vector3 startPos, AudioClip popSound, AudioClip impactSound)
	{
		this.initiator = src;
		this.startPos = startPos;
		this.popSound = popSound;
		this.impactSound = impactSound;
		this.movingToStart = true;
	}

	private void Update()
	{
		// Key input is ignored until the bubble is within 0.1 units of startPos. It travels there
		// at 4.75 units per second.
		if (this.movingToStart)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, this.startPos, Time.deltaTime * 4.75f);
			if (Vector3.Distance(base.transform.position, this.startPos) <= 0.1f)
			{
				this.movingToStart = false;
			}
			return;
		}
		if (Input.GetKey(this.myKey))
		{
			this.Grow();
		}
		else
		{
			this.Shrink();
		}
		this.UpdateVisual();
	}

	private void UpdateVisual()
	{
		// Scale runs from 1 at amount 0 to 1.5 at amount 1; for example, 0.4 gives 1.2.
		base.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(1.5f, 1.5f, 1.5f), this.currentPopAmount);
		base.GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0f, 0.1f, this.currentPopAmount), true);
	}

	private void Grow()
	{
		// Holding from empty pops the bubble after 1 / expandSpeed seconds; with expandSpeed 2
		// that is half a second.
		this.currentPopAmount += Time.deltaTime * this.expandSpeed;
		if (this.currentPopAmount >= 1f)
		{
			this.Pop();
		}
	}

	private void Shrink()
	{
		if (this.currentPopAmount > 0f)
		{
			// This can dip slightly below zero for one frame, and the next call clamps it back to
			// 0.
			this.currentPopAmount -= Time.deltaTime * this.expandSpeed;
			return;
		}
		this.currentPopAmount = 0f;
	}

	private void Pop()
	{
		using (List<EnemyEncounterActor>.Enumerator enumerator = EncounterController.currentEncounter.GetAllEnemyActors().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				EnemyEncounterActor enemyEncounterActor = enumerator.Current;
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.bubbleProjectilePrefab);
				gameObject.transform.position = base.transform.position;
				gameObject.GetComponent<ArborBubbleProjectile>().Setup(this.initiator, enemyEncounterActor, false, this.impactSound);
			}
		}
		this.initiator.PlaySound(this.popSound);
		Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.15f, false);
		GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.particlesPrefab);
		gameObject2.transform.position = base.transform.position;
		gameObject2.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		UnityEngine.Object.Destroy(gameObject2.gameObject, 0.4f);
		// AddPop comes before Destroy. On the fourth pop the initiator ends the move, which
		// removes any bubbles still present.
		this.initiator.AddPop();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	[SerializeField]
	private GameObject bubbleProjectilePrefab;

	private float currentPopAmount;

	private KeyCode myKey;

	[SerializeField]
	private float expandSpeed;

	private Move_Arbor_BubbleBlitz initiator;

	private Vector3 startPos;

	private bool movingToStart;

	private AudioClip popSound;

	private AudioClip impactSound;

	[SerializeField]
	private GameObject particlesPrefab;
}
