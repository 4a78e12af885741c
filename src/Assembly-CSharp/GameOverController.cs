/*
 * Runs the game-over sequence as a staged state machine in Update, started by the static
 * InitiateGameOver through the instance registered in Awake. Stage 0 slows time and fades in a
 * white overlay while adding glitch jitter. Once the overlay is opaque, it ends the encounter,
 * respawns, heals and saves the party, and shows the game-over parts. Stages 1 to 3 wait, fade the
 * overlay out, wait again and open a dialogue. That dialogue's DoEvent calls Respawn, and stage 5
 * then fades everything out and returns control to the player and party.
 */
using System;
using System.Collections.Generic;
using Kino;
using UnityEngine;

public class GameOverController : NPC_Event
{
	private void Awake()
	{
		GameOverController.controller = this;
	}

	private void Update()
	{
		if (this.gameOver)
		{
			if (this.gameOverStage == 0)
			{
				// deltaTime is scaled too, so the 2.75-per-second fade needs about 0.36 scaled
				// seconds, roughly 2.4 real seconds at this time scale.
				Time.timeScale = 0.15f;
				this.whiteFade.color += new Color(0f, 0f, 0f, 2.75f * Time.deltaTime);
				if (Camera.main.GetComponent<AnalogGlitch>().scanLineJitter < 0.075f)
				{
					Camera.main.GetComponent<AnalogGlitch>().scanLineJitter += Time.deltaTime * 0.5f;
				}
				if ((double)this.whiteFade.color.a >= 1.0)
				{
					MusicController.ChangeMusic(this.gameOverMusic, false, 1f, false, 0.5f);
					AmbienceSoundController.Paused = true;
					EncounterController.currentEncounter.EndEncounter(true, true);
					this.SetupGameOverScreen();
					this.gameOverStage++;
					this.timer = 1f;
					// Time scale is restored before the later timers run, so those count normal
					// seconds.
					Time.timeScale = 1f;
					return;
				}
			}
			else if (this.gameOverStage == 1)
			{
				this.timer -= Time.deltaTime;
				if (this.timer <= 0f)
				{
					this.gameOverStage++;
					return;
				}
			}
			else if (this.gameOverStage == 2)
			{
				this.whiteFade.color -= new Color(0f, 0f, 0f, 2.75f * Time.deltaTime);
				if ((double)this.whiteFade.color.a <= 0.0)
				{
					this.timer = 0.75f;
					this.gameOverStage++;
					return;
				}
			}
			else if (this.gameOverStage == 3)
			{
				this.timer -= Time.deltaTime;
				if (this.timer <= 0f)
				{
					// Stage 4 has no branch, so the sequence idles there until Respawn, reached
					// through DoEvent, jumps to stage 5.
					this.PromptGameOver();
					this.gameOverStage++;
					return;
				}
			}
			else if (this.gameOverStage == 5)
			{
				// flag stays true only when every game-over part that has a SpriteRenderer has
				// faded to alpha 0 or below. Parts without a SpriteRenderer never hold the
				// sequence back.
				bool flag = true;
				Camera.main.GetComponent<AnalogGlitch>().scanLineJitter -= Time.deltaTime * 1.75f;
				using (List<GameObject>.Enumerator enumerator = this.gameOverParts.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						GameObject gameObject = enumerator.Current;
						if (gameObject.GetComponent<SpriteRenderer>() != null)
						{
							gameObject.GetComponent<SpriteRenderer>().color -= new Color(0f, 0f, 0f, Time.deltaTime * 2.25f);
							if (gameObject.GetComponent<SpriteRenderer>().color.a > 0f)
							{
								flag = false;
							}
						}
					}
					if (!flag)
					{
						return;
					}
					Camera.main.GetComponent<AnalogGlitch>().scanLineJitter = 0f;
					// The player and party followers are re-enabled only after every part has
					// finished fading.
					Player2_5D.player.enabled = true;
					Player2_5D.player.UnfreezePlayer();
					for (int i = 0; i < PartyManager.manager.transform.childCount; i++)
					{
						PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().enabled = true;
						PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>().followingParty = true;
					}
					this.gameOver = false;
				}
			}
		}
	}

	private void SetupGameOverScreen()
	{
		foreach (GameObject gameObject in this.gameOverParts)
		{
			if (gameObject.GetComponent<SpriteRenderer>() != null)
			{
				// Alpha is forced back to 1 so parts faded out by an earlier game over show fully
				// again.
				gameObject.GetComponent<SpriteRenderer>().color = new Color(gameObject.GetComponent<SpriteRenderer>().color.r, gameObject.GetComponent<SpriteRenderer>().color.g, gameObject.GetComponent<SpriteRenderer>().color.b, 1f);
			}
			gameObject.SetActive(true);
		}
		EncounterController.currentEncounter.RespawnPlayer();
		foreach (object obj in PartyManager.manager.transform)
		{
			Transform transform = (Transform)obj;
			if (transform.GetComponent<PartyMember>() != null)
			{
				transform.GetComponent<PartyMember>().ResetCooldowns();
			}
		}
		PartyManager.HealAll();
		PartyManager.SaveAll();
	}

	private void PromptGameOver()
	{
		// The int Random.Range can pick any index of buddyResponses, which must not be empty. The
		// game-over prompt is then appended after the chosen response.
		base.GetComponent<NPC>().ReplaceDialouge(this.buddyResponses[UnityEngine.Random.Range(0, this.buddyResponses.Count)].dialogue);
		base.GetComponent<NPC>().AddDialouge(this.gameOverPrompt);
		base.GetComponent<NPC>().ParsePlayerPrefs();
		base.GetComponent<NPC>().InitiateDialouge(false, true);
	}

	private void Respawn()
	{
		EncounterController.currentEncounter.ReEnableInitaitor();
		this.gameOverStage = 5;
	}

	private void LeaveGame()
	{
		PauseController_2D.controller.PerformGoodbye();
	}

	/// <summary>
	/// Runs when the game-over dialogue event fires. It clears isGameOver and restores the original
	/// music, then Respawn moves the Update sequence to stage 5.
	/// </summary>
	public override void DoEvent()
	{
		GameOverController.isGameOver = false;
		MusicController.ChangeMusic(this.originalMusic, false, 1f, true, 0.15f);
		AmbienceSoundController.Paused = false;
		this.Respawn();
		this.EndEvent();
	}

	/// <summary>
	/// Requires Awake to have set controller. The overlay is reset to white at alpha 0 so stage 0
	/// fades it in from clear.
	/// </summary>
	public static void InitiateGameOver()
	{
		GameOverController.isGameOver = true;
		GameOverController.controller.GetComponent<AudioSource>().PlayOneShot(GameOverController.controller.deathSound);
		GameOverController.controller.gameOverStage = 0;
		GameOverController.controller.gameOver = true;
		GameOverController.controller.whiteFade.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		GameOverController.controller.whiteFade.gameObject.SetActive(true);
		Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.2f, true);
	}

	public static GameOverController controller = null;

	private bool gameOver;

	private int gameOverStage;

	private float timer;

	[SerializeField]
	private SpriteRenderer whiteFade;

	[SerializeField]
	private List<GameObject> gameOverParts;

	[SerializeField]
	private List<NpcDialougeChain> buddyResponses;

	[SerializeField]
	private List<NPCMessage> gameOverPrompt;

	[SerializeField]
	private AudioClip gameOverMusic;

	[SerializeField]
	public AudioClip originalMusic;

	[SerializeField]
	private AudioClip deathSound;

	public static bool isGameOver;
}
