/*
 * Runs a final boss fight as a single enemy actor that stands in for a chain of child forms and
 * swaps to the next form on every hit. Start gathers battle UI transforms by their fixed hierarchy
 * positions, shuffles every form except the first, and takes the form count as the number of hits
 * needed to win. After the fight starts, each TakeDamage call raises characterCount, and several
 * effects scale with characterCount / totalCount: camera glitch, pulse rate, background speed, UI
 * scrambling and screen flips. Update keeps this actor's position on the current form and sends
 * animation triggers to that form's Animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemBattleController : EnemyEncounterActor
{
	/// <summary>
	/// Set in Start so other code can reach the running fight.
	/// </summary>
	public static ThemBattleController battleController = null;

	public EnemyEncounterActor currentForm;
	[SerializeField]
	List<GameObject> allEnemies;

	[SerializeField]
	TextMesh nameTag;

	int currentFormIndex;
	/// <summary>
	/// Seconds between name tag scrambles; Update resets it to the same 0.075.
	/// </summary>
	float updateTimer = 0.075f;

	List<Transform> battleUI;
	List<Transform> playerTurnUI;
	List<Transform> playerMoveButtons;

	public static bool canStart;
	bool attemptingToStart;

	/// <summary>
	/// Counts the hits taken so far; it only increases and is the numerator of every effect ratio.
	/// </summary>
	int characterCount;
	int totalCount;

	float maxPulseIntensity = 0.75f;
	float minPulseIntensity;

	float minPulseTime = 1.25f;
	float maxPulseTime = 8f;

	float pulseTimer;

	float screenFlipTimer;
	bool screenFlipActive;
	/// <summary>
	/// Its sign is flipped on each screen flip and passed to PerspectiveSwitcher.MoveToOrtho.
	/// </summary>
	float curOrtho = 4f;
	MessageBox encounterBox;
	[SerializeField]
	List<MessageBox> brokenBoxes;
	Transform blackBar;
	public static bool isFinalFight;
	[SerializeField]
	List<NpcDialougeChain> messages;
	[SerializeField]
	List<Transform> modifierParents;
	bool hasStarted;
	[SerializeField]
	bool forceStart;
	bool waitingToStart;
	float startDelayTimer = 2.5f;

	void Awake()
	{
		// Awake runs before any Start in the loaded scene, so other objects can read the flag
		// during their own Start.
		isFinalFight = true;
	}

	void Start()
	{
		battleController = this;
		if (CompanionFollower.follower != null)
			CompanionFollower.follower.gameObject.SetActive(false);
		isFinalFight = true;
		battleUI = new List<Transform>();
		blackBar = GameObject.Find("BlackBar_Top").transform;
		blackBar.GetComponent<SpriteRenderer>().enabled = false;
		blackBar.GetChild(0).gameObject.SetActive(false);
        // These index chains assume the exact child layout of the BlackBar_Top object and of the
        // encounter UI; reordering those children breaks them.
        battleUI.Add(blackBar.GetChild(1).GetChild(0).GetChild(0)); //bottom left
		battleUI.Add(blackBar.GetChild(1).GetChild(0).GetChild(1)); //bottom right
		battleUI.Add(blackBar.GetChild(1).GetChild(0).GetChild(0).GetChild(0)); //dad
		battleUI.Add(blackBar.GetChild(1).GetChild(0).GetChild(0).GetChild(0)); //dad
		battleUI.Add(blackBar.GetChild(1).GetChild(0).GetChild(1).GetChild(0)); //mom

		playerTurnUI = new List<Transform>();
		playerTurnUI.Add(EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(3).GetChild(0));//enemy class text
		playerTurnUI.Add(EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(3).GetChild(1));//enemy level text
		playerTurnUI.Add(EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(3).GetChild(2));//enemy difficulty text
		playerTurnUI.Add(EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(3).GetChild(3));//enemy difficulty slider
		screenBreakEffect = GameObject.Find("Screen Break Effect");

		allEnemies = new List<GameObject>();
		foreach (Transform i in transform.GetChild(3))
			allEnemies.Add(i.gameObject);

		// The first form is removed before the shuffle and put back at index 0 afterwards, so it
		// always opens the fight.
		allEnemies.RemoveAt(0);


		for (int i = 0; i < allEnemies.Count; i++)
		{
			GameObject temp = allEnemies[i];
			// Fisher–Yates shuffle: the int overload excludes the upper bound, so index i swaps
			// with some slot from i to Count - 1.
			int randomIndex = Random.Range(i, allEnemies.Count);
			allEnemies[i] = allEnemies[randomIndex];
			allEnemies[randomIndex] = temp;
		}

		allEnemies.Insert(0,transform.GetChild(3).GetChild(0).gameObject);

		encounterBox = EncounterController.currentEncounter.GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>();
		encounterBox.gameObject.AddComponent<MessageBoxBreaker>();
		encounterBox.gameObject.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);

		// Dialogue started on this NPC goes to the encounter's message box, which now also has a
		// MessageBoxBreaker.
		GetComponent<NPC>().MessageBoxObject = encounterBox.gameObject;

		foreach (MessageBox i in brokenBoxes)
			i.gameObject.AddComponent<MessageBoxBreaker>();

		EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetComponent<CharacterSpriteInterpolater>().enabled = false;
		if (EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).gameObject.GetComponent<SpriteColorUpdater>() == null)
			EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).gameObject.AddComponent<SpriteColorUpdater>();

		EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).gameObject.GetComponent<SpriteColorUpdater>().enabled = true;

		blackBar.GetChild(1).GetChild(0).GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;

		foreach (Transform i in blackBar.GetChild(1).GetChild(0).GetChild(0))
			i.gameObject.SetActive(true);
		blackBar.GetChild(1).GetChild(0).GetComponent<FriendlyStatUpdater>().ForceWhite();


		playerMoveButtons = new List<Transform>();
		playerMoveButtons.Add(EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(0).GetChild(0)); //dad
		playerMoveButtons.Add(EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(0).GetChild(1)); //mom
		playerMoveButtons.Add(EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(0).GetChild(3)); //enemy status bar

		// Includes the fixed first form. With 6 children, 5 hits each bring out a new form and the
		// 6th hit wins.
		totalCount = transform.GetChild(3).childCount;

		UpdateModifiers();
	}

	void UpdateModifiers()
	{
	}

	void SetParticleWhite(ParticleSystem ps)
	{
		ParticleSystem.MainModule a = ps.main;
		a.startColor = Color.white;
	}

	public void ForceStart()
	{
		// Puts the first form into the scene under this object's parent and removes it from the
		// queue; hasStarted stops the start block in Update from running again.
		allEnemies[0].transform.parent.gameObject.SetActive(true);
		allEnemies[0].SetActive(true);
		allEnemies[0].transform.parent = transform.parent;
		currentForm = allEnemies[0].GetComponent<EnemyEncounterActor>();
		attemptingToStart = false;
		allEnemies.RemoveAt(0);
		waitingToStart = true;
		hasStarted = true;
	}

	void Update()
	{
		// A serialized flag that triggers ForceStart from the Inspector and clears itself, so it
		// runs once.
		if (forceStart)
		{
			forceStart = false;
			ForceStart();
		}
		// Starts the fight as ForceStart does, except that the form is detached to the scene root
		// and the first dialogue chain is started and consumed.
		if (!hasStarted && attemptingToStart && canStart)
		{
			allEnemies[0].transform.parent.gameObject.SetActive(true);
			allEnemies[0].SetActive(true);
			allEnemies[0].transform.parent = null;
			currentForm = allEnemies[0].GetComponent<EnemyEncounterActor>();
			attemptingToStart = false;
			allEnemies.RemoveAt(0);
			waitingToStart = true;
			hasStarted = true;
			GetComponent<NPC>().ReplaceDialouge(messages[0].dialogue);
			GetComponent<NPC>().InitiateDialouge();
			messages.RemoveAt(0);
		}

		if (currentForm != null)
		{
			if (currentForm.GetComponent<CharacterSpriteInterpolater>() != null)
				currentForm.GetComponent<CharacterSpriteInterpolater>().enabled = false;
			// This actor follows the current form, so targeting and movement that use this
			// transform match the visible body.
			transform.position = currentForm.transform.position;
		}

		if (nameTag.gameObject.activeInHierarchy)
		{
			updateTimer -= Time.deltaTime;
			if (updateTimer <= 0)
			{
				updateTimer = 0.075f;
				RandomizeNameTag();
			}
		}

		if (screenBreaking)
		{
			screenBreakTimer -= Time.deltaTime;
			if (screenBreakTimer <= 0)
			{
				if (screenBreakEffect != null)
					screenBreakEffect.SetActive(false);
				screenBreaking = false;
			}
		}

		foreach (Transform i in battleUI)
		{
			if (i.GetComponent<ObjectShaker>() != null)
				i.GetComponent<ObjectShaker>().InitiateShake(0.05f, true);
		}

		foreach (Transform i in playerTurnUI)
			if (i.GetComponent<ObjectShaker>() != null)
				i.GetComponent<ObjectShaker>().InitiateShake(0.05f, true);

		EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<ObjectShaker>();

		// None of the escalating effects run until the first hit.
		if (characterCount > 0)
		{
			if (screenFlipActive)
			{
				screenFlipTimer -= Time.deltaTime;
				if (screenFlipTimer <= 0)
				{
					curOrtho = curOrtho * -1;
					Camera.main.GetComponent<PerspectiveSwitcher>().MoveToOrtho(curOrtho);
					// Random.Range with floats includes both bounds, so the next flip comes 3.5 to
					// 6 s later.
					screenFlipTimer = Random.Range(3.5f, 6f);
				}

			}
			UpdatePulse();
			// TakeDamage spikes colorDrift to 0.75; it decays at 3.75 per second, reaching 0 in
			// 0.2 s unless UpdatePulse sets it again.
			if (Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift > 0)
				Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift -= Time.deltaTime * 3.75f;
			else
				Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
		}

		if (currentForm != null)
			UpdateActor();
	}


	bool screenBreaking;
	float screenBreakTimer = 0.5f;
	public NpcDialougeChain loseFightDialouge;
	public NpcDialougeChain winFightDialouge;
	[SerializeField]
	Vector3 postFightPosition;
	[SerializeField]
	GameObject screenBreakEffect;
	public static bool won;

	public void RandomizeUI()
	{
		foreach (Transform i in battleUI)
		{
			// Battle UI is moved up to the black bar's grandparent so it can land anywhere on
			// screen.
			i.transform.SetParent(blackBar.transform.parent.parent);
			i.transform.localPosition = new Vector3(Random.Range(-6.5f, 6.5f), Random.Range(-4f, 4.5f), i.transform.localPosition.z);
			if (i.GetComponent<ObjectShaker>() != null)
				i.GetComponent<ObjectShaker>().UpdateOrigin(i.transform.localPosition);
		}

		foreach (Transform i in playerTurnUI)
		{
			i.transform.localPosition = new Vector3(Random.Range(-5f, 7.65f), Random.Range(-3.45f, 5f), i.transform.localPosition.z);
			if (i.GetComponent<ObjectShaker>() != null)
				i.GetComponent<ObjectShaker>().UpdateOrigin(i.transform.localPosition);
		}

		foreach (Transform i in playerMoveButtons)
		{
			i.transform.localPosition = new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(-3f, 0.5f), i.transform.localPosition.z);
			if (i.GetComponent<ObjectShaker>() != null)
				i.GetComponent<ObjectShaker>().UpdateOrigin(i.transform.localPosition);
		}

		EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(1).localPosition = 
			new Vector3(Random.Range(-1.25f, 11f), Random.Range(-1.4f, 4.5f), EncounterController.currentEncounter.transform.GetChild(0).GetChild(3).GetChild(1).localPosition.z);
		encounterBox.transform.localPosition = new Vector3(Random.Range(-4.24f, 2.5f), Random.Range(0.25f, 7.15f), 12.19f);
	}

	void ScreenBreak()
	{
		// If none was assigned or found, the camera's last child is used as the effect.
		if (screenBreakEffect == null)
			screenBreakEffect = Camera.main.transform.GetChild(Camera.main.transform.childCount - 1).gameObject;
		if (screenBreakEffect != null)
			screenBreakEffect.gameObject.SetActive(true);
		// Update hides the effect again once this timer runs out.
		screenBreakTimer = 0.1f;
		screenBreaking = true;
	}

	public void PerformEnding()
	{
		foreach (Transform i in battleUI)
			i.gameObject.SetActive(false);
		// The black overlay is unparented so it stays in place as other objects move.
		black.SetActive(true);
		black.GetComponent<FinalFightBlack>().enabled = true;
		black.transform.parent = null;
		Player2_5D.player.FreezePlayer();
		Player2_5D.player.transform.localPosition = postFightPosition;
		DarknessController.darknessController.transform.GetChild(0).gameObject.SetActive(false);
		DarknessController.darknessController.SetInstantDarkness(1);
		DarknessController.darknessController.SetDarkness(0.95f);
		PauseController_2D.canPause = false;
		// Persists a flag through ZPlayerPrefs that marks the chapter ending as ready.
		ZPlayerPrefs.SetInt("ChapterEndingReady", 1);
	}

	[SerializeField]
	GameObject black;

	void UpdatePulse()
	{
		// Lerp(8, 1.25, t) is below 8 whenever t > 0, so pulses begin with the first hit. With 10
		// forms and 2 hits, t = 0.2, the pulse comes every 6.65 s and sets colorDrift to 0.15.
		if (Mathf.Lerp(maxPulseTime, minPulseTime, characterCount / (float)totalCount) < maxPulseTime)
		{
			pulseTimer -= Time.deltaTime;
			if (pulseTimer <= 0)
			{
				// Each pulse scrambles the UI only from the fourth hit on.
				if (characterCount >= 4)
				{
					RandomizeUI();
				}
				pulseTimer = Mathf.Lerp(maxPulseTime, minPulseTime, characterCount / (float)totalCount);
				Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = (Mathf.Lerp(minPulseIntensity, maxPulseIntensity, characterCount / (float)totalCount));
			}
		}
	}

	public override void TakeDamage(float amount, float shakeIntensity = 0.15F)
	{
		// Each call counts as one whole hit, whatever the amount.
		characterCount++;
		if (characterCount >= totalCount)
		{
			// The won flag is set before the game over call, so the handler can tell a victory
			// from a loss.
			won = true;
			EncounterController.currentEncounter.InitiateGameOver();
		}

		else
		{
			// Screen flipping starts from the sixth hit on.
			if (characterCount > 5)
			{
				screenFlipActive = true;
				screenFlipTimer = Random.Range(3.5f, 6f);
			}

			Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = Mathf.Lerp(0, 0.3f, characterCount / (float)totalCount);

			Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0.75f;

			if (FinalFightBackground.background != null)
				FinalFightBackground.background.extraSpeed = Mathf.Lerp(0, 7.5f, characterCount / (float)totalCount);
			RandomizeUI();

			// Insecure multiplies the amount by 1.5; Muscle_Memory halves it only when Insecure is
			// absent.
			if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Insecure))
				amount *= 1.5f;
			else if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Muscle_Memory))
				amount /= 2f;

			if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Emotional_Barrier))
			{
				// The barrier soaks damage up to 30. Example: with a shield of 25 and an amount of
				// 10, the shield reaches 35, 5 passes through, the shield is capped at 30 and the
				// barrier is removed.
				if (curShieldAmount < 30)
				{
					curShieldAmount += amount;
					amount = 0;
				}
				if (curShieldAmount > 30)
				{
					amount = curShieldAmount - 30;
					curShieldAmount = 30;
					GetComponent<ModifierController>().RemoveModifier(Modifier.MODIFIER.Emotional_Barrier);
				}
			}
			currentFriendshipPoints += amount;

			SetAnimationTrigger(gameObject.name.ToLower() + "_damaged");
			GetComponent<ObjectShaker>().InitiateShake(shakeIntensity, false);
			NextCharacter();
			// The points are cleared after the switch, so each new form starts from 0.
			currentFriendshipPoints = 0;
		}

	}

	void NextCharacter()
	{
		// The next dialogue chain is started only while one is left, and the current one is ended
		// first.
		if (messages.Count > 0)
		{
			if (GetComponent<NPC>().initiated)
				GetComponent<NPC>().EndDialogue();
			GetComponent<NPC>().ReplaceDialouge(messages[0].dialogue);
			GetComponent<NPC>().InitiateDialouge();
			messages.RemoveAt(0);
		}

		// The form being replaced is detached and hidden, and the head of the queue becomes the
		// new form under this object's parent.
		currentForm.transform.parent = null;
		currentForm.gameObject.SetActive(false);
		// The queue holds totalCount - 1 forms after the start, and NextCharacter runs for hits 1
		// to totalCount - 1, so the winning hit arrives exactly as the queue empties.
		allEnemies[0].SetActive(true);
		allEnemies[0].GetComponent<Animator>().SetTrigger(allEnemies[0].gameObject.name.ToLower() + "_idlel");
		currentForm = allEnemies[0].GetComponent<EnemyEncounterActor>();
		allEnemies[0].transform.parent = transform.parent;
		allEnemies.RemoveAt(0);
	}

	void RandomizeNameTag()
	{
		string newName = string.Empty;
		for (int i = 0; i < 12; i++)
			newName += (char)Random.Range(32, 123);

		nameTag.text = newName;
	}

	public override void GoTo(Vector3 target, float speed = 1.75F)
	{
		// If called before the fight starts, the first form is shown but stays in the queue.
		if (currentForm == null)
		{
			allEnemies[0].SetActive(true);
			currentForm = allEnemies[0].GetComponent<EnemyEncounterActor>();
		}
		// Moves on one axis per call, z before x, and never changes y; the walk trigger matches
		// the direction of that step.
		if (rounded(transform.position.z) < rounded(target.z))
		{
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, transform.position.y, target.z), speed * Time.deltaTime);
			currentForm.GetComponent<Animator>().SetTrigger(currentForm.gameObject.name.ToLower() + "_walkb");
		}
		else if (rounded(transform.position.z) > rounded(target.z))
		{
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, transform.position.y, target.z), speed * Time.deltaTime);
			currentForm.GetComponent<Animator>().SetTrigger(currentForm.gameObject.name.ToLower() + "_walkf");
		}
		else if (rounded(transform.position.x) > rounded(target.x))
		{
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
			currentForm.GetComponent<Animator>().SetTrigger(currentForm.gameObject.name.ToLower() + "_walkl");
		}
		else if (rounded(transform.position.x) < rounded(target.x))
		{
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
			currentForm.GetComponent<Animator>().SetTrigger(currentForm.gameObject.name.ToLower() + "_walkr");
		}
	}

	public override void ResetAnimationTrigger(string triggerName)
	{
		if (currentForm != null)
			currentForm.GetComponent<Animator>().ResetTrigger(triggerName);
	}

	public override void SetAnimationTrigger(string triggerName)
	{
		if (currentForm != null)
			currentForm.GetComponent<Animator>().SetTrigger(triggerName);
	}
}
