/*
 * A friendly encounter move that runs a bubble emitter with random bubble sounds while the base
 * move's button tap plays out. Critical and Succeed stop the emitter and launch one homing
 * projectile at the current enemy target; Fail only stops the emitter. Any of these, or
 * EndBubbleBlast, sets endingMove. Update then waits endDelay, 1 second, before calling the base
 * EndMove, and it calls the base UpdateMove every frame.
 */
using System;
using UnityEngine;

public class Move_Arbor_BubbleBlast : FriendlyEncounterMove
{
	public override void BeginMove()
	{
		this.bubbleTimer = 0.5f;
		this.movePlaying = true;
		this.endDelay = 1f;
		this.bubbleEmitter.Play();
		base.BeginMove();
	}

	public void LaunchBubble()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.bubbleImpactParticles);
		gameObject.transform.position = this.bubbleSpawnSrc.position;
		gameObject.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
		UnityEngine.Object.Destroy(gameObject.gameObject, 0.4f);
		GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.bubbleBlastProjectile);
		gameObject2.transform.position = this.bubbleSpawnSrc.position;
		gameObject2.GetComponent<ArborBubbleProjectile>().Setup(this, this.currentEnemyTarget, true, this.bubbleImpactSound);
		this.PlaySound(this.bubbleLaunchSound);
		if (base.RollChance(15))
		{
			// The modifier goes on the same enemy the projectile was launched at.
			this.currentEnemyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Awkward_Silence, 0, false);
		}
	}

	private void PerformBubbleBlastEvent()
	{
		// The tap key is a random letter key, since 97 to 122 covers KeyCode A to Z.
		base.InitiateButtonTap((KeyCode)UnityEngine.Random.Range(97, 123), DefaultTapTime);
	}

	private void PlayBubbleParticleSounds()
	{
		// The first sound plays 0.5 seconds after BeginMove, then one every 0.175 seconds while
		// the emitter plays.
		this.bubbleTimer -= Time.deltaTime;
		if (this.bubbleTimer <= 0f)
		{
			this.PlaySound(this.bubbleEmitterSounds[UnityEngine.Random.Range(0, this.bubbleEmitterSounds.Length)]);
			this.bubbleTimer = 0.175f;
		}
	}

	private void Update()
	{
		if (this.endingMove)
		{
			this.endDelay -= Time.deltaTime;
			if (this.endDelay <= 0f)
			{
				// Clearing endingMove along with movePlaying makes EndMove run once per ending
				// rather than every frame.
				this.movePlaying = false;
				this.endingMove = false;
				base.EndMove();
			}
		}
		if (this.bubbleEmitter.isPlaying && !this.endingMove && this.movePlaying)
		{
			this.PlayBubbleParticleSounds();
		}
		base.UpdateMove();
	}

	protected override void Critical()
	{
		this.bubbleEmitter.Stop();
		this.endingMove = true;
		this.LaunchBubble();
		base.Critical();
	}

	protected override void Succeed()
	{
		this.bubbleEmitter.Stop();
		this.endingMove = true;
		this.LaunchBubble();
		base.Succeed();
	}

	protected override void Fail()
	{
		this.endingMove = true;
		this.bubbleEmitter.Stop();
		base.Fail();
	}

	public void EndBubbleBlast()
	{
		this.endingMove = true;
	}

	[SerializeField]
	private GameObject bubbleBlastProjectile;

	[SerializeField]
	private Transform bubbleSpawnSrc;

	[SerializeField]
	private GameObject bubbleImpactParticles;

	[SerializeField]
	private ParticleSystem bubbleEmitter;

	private bool endingMove;

	private bool movePlaying;

	[Header("Bubble Blast Sounds")]
	[SerializeField]
	private AudioClip[] bubbleEmitterSounds;

	[SerializeField]
	private AudioClip bubbleLaunchSound;

	[SerializeField]
	private AudioClip bubbleImpactSound;

	private float endDelay = 1f;

	private float bubbleTimer = 0.175f;
}
