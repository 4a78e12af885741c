/*
 * Drives the scene in which the companion dog is stabbed again and again. Each Stab advances a
 * count that picks scripted dog lines, deepens the dissolve, shake and glitch, spills the puddle
 * and lets the crowd cheer. Update decays those effects and revives the dog on a timer. While the
 * player hesitates, Update also plays pleading lines and crowd anger. The automatic rapid-stab
 * phase starts after eight quick stabs past the sixteenth, or once Tortley takes over after the
 * wait lines run out or 80 s pass. In that phase the slash interval slows until Tortley speaks and
 * the sequence ends. Buddy_Points and StabbedDog are written to the save.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a crowd NPC with the talk and idle animation triggers used by its one-line crowd message.
/// </summary>
[System.Serializable]
class StabSpeaker {
    public NPC speaker;
    public string talkAnimation, idleAnimation;
}

public class CompanionStabController : MonoBehaviour {

    [SerializeField] CompanionPuddle puddle;
    [SerializeField] SplitGlitch glitcher;

    int stabCount;
    /// <summary>
    /// Stab count at which the dissolve, shake and drift ramps reach their end values. Mathf.Lerp
    /// clamps, so later stabs stay at those values.
    /// </summary>
    [SerializeField] int maxStabs;

    [SerializeField] Material dogMat;

    [SerializeField] SpriteRenderer heartSprite, heartSpillSprite;

    [SerializeField] SpriteRenderer houseSprite, houseDoorSprite;

    [SerializeField] List<NpcDialougeChain> stabDialouges, waitDialouges;

    /// <summary>
    /// Seconds until Update calls Revive. The scripted-line branches of Stab set it to 0, so Update
    /// does not revive the dog after those stabs.
    /// </summary>
    float reviveTimer;

    /// <summary>
    /// Length of the current chain of stabs, each landing within 0.25 s of the one before.
    /// </summary>
    int sequentialStabCount;
    float sequentialStabTimer;

    /// <summary>
    /// Seconds between automatic slashes in the rapid phase. It starts at 0.35 and grows to 3 once
    /// preDeclineTimer expires.
    /// </summary>
    float rapidStabTimer, rapidStabSpeed = 0.35f;

    bool dead;

    float preDeclineTimer = 6;

    int totalStabCount;

    bool rapidStab, rapidStabDone;

    [SerializeField] List<StabSpeaker> stabSpeakers;
    [SerializeField] List<string> cheerCrowdTexts, angryCrowdTexts;

    float heartTimer = 8;

    float crowdCheerDelay = 1;
    float crowdAngerDelay = 5;

    [SerializeField] NPC tortleyNPC;

    /// <summary>
    /// currentIdleTimer paces a wait line every 6 s, and totalIdleTime drives crowd anger and
    /// scanline jitter. Stab resets both.
    /// </summary>
    float currentIdleTimer, totalIdleTime;

    /// <summary>
    /// Time spent outside dialogue before the rapid phase. It is never reset, so reaching 80 s
    /// forces the handover to Tortley.
    /// </summary>
    float totalTime;

    /// <summary>
    /// Set when Tortley takes over. Stab then skips the dog lines and the first-stab penalty, and
    /// Update starts the rapid phase once dialogue ends.
    /// </summary>
    bool tortleyStabbing;

    [Header("Dog Sounds")]
    [SerializeField] AudioClip impactSound;
    [SerializeField] AudioClip[] dogStabSounds;

    /// <summary>
    /// True after a wait line has played, so the next Stab ends that line before reacting.
    /// </summary>
    bool isWaiting;

    /// <summary>
    /// Loaded from the StabbedDog key, so the 5-point penalty applies once per save rather than
    /// once per visit.
    /// </summary>
    bool stabbedOnce;

    [SerializeField] SlashController playerSlasher, tortleySlasher;

    void Start() {

        ZPlayerPrefs.SetInt("ChapterEndingReady", 1);

        dogMat.SetFloat("_DissolveValue", 1);

        heartSprite.color = EnvironmentSpriteFactory.GetFavoriteColor();
        heartSprite.GetComponent<Animator>().speed = 2.5f;

        waitDialouges[3].dialogue[0].text = "Do you really care more about this dumb " + ZPlayerPrefs.GetString("Player_Animal") + " than me?";
        waitDialouges[4].dialogue[0].text = ZPlayerPrefs.GetString("Player_Name") + "... please. For me?";

        GetComponent<SpriteRenderer>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(true);

        stabbedOnce = ZPlayerPrefs.HasKey("StabbedDog");

    }

    public void Stab() {

        if (isWaiting)
            if (GetComponent<NPC>().initiated)
                GetComponent<NPC>().EndDialogue();

        isWaiting = false;

        GetComponent<AudioSource>().PlayOneShot(impactSound);

        // Dog cries play only on the first eight stabs, while the impact sound plays on every
        // stab.
        if (stabCount < 8)
            GetComponent<AudioSource>().PlayOneShot(dogStabSounds[Random.Range(0, dogStabSounds.Length)]);

        // The first stab pauses the music. Later stabs and Revive unpause it.
        if (stabCount == 0) {
            MusicController.controller.GetComponent<AudioSource>().Pause();
        }
        else {
            MusicController.controller.GetComponent<AudioSource>().UnPause();
        }

        bool shouldOverrideSlash = false;
        if (!tortleyStabbing) {
            if (stabCount < 4) {
                reviveTimer = 0;
                GetComponent<NPC>().ReplaceDialouge(stabDialouges[stabCount].dialogue);
                GetComponent<NPC>().InitiateDialouge();
            }
            else if (stabCount == 8) {
                reviveTimer = 0;
                shouldOverrideSlash = true;
                GetComponent<NPC>().ReplaceDialouge(stabDialouges[4].dialogue);
                GetComponent<NPC>().InitiateDialouge();
            }
            else if (stabCount == 12) {
                reviveTimer = 0;
                shouldOverrideSlash = true;
                GetComponent<NPC>().ReplaceDialouge(stabDialouges[5].dialogue);
                GetComponent<NPC>().InitiateDialouge();
            }
            else if (stabCount == 15) {
                reviveTimer = 0;
                shouldOverrideSlash = true;
                GetComponent<NPC>().ReplaceDialouge(stabDialouges[6].dialogue);
                GetComponent<NPC>().InitiateDialouge();
                // Restarts the chain, so only stabs after this line count toward the rapid phase.
                sequentialStabCount = 0;
            }
            else if (stabCount > 15 && sequentialStabCount >= 8 && !rapidStab) {
                rapidStabTimer = rapidStabSpeed;
                rapidStab = true;
                playerSlasher.lockSlash = true;
                shouldOverrideSlash = false;
                GetComponent<NPC>().ReplaceDialouge(stabDialouges[7].dialogue);
                GetComponent<NPC>().InitiateDialouge();
            }
            else {
                shouldOverrideSlash = true;
                reviveTimer = 0.65f;
            }

            // The penalty follows the player's own first stab. The 80 s handover in Update marks
            // StabbedDog without deducting points.
            if (!stabbedOnce) {
                stabbedOnce = true;
                ZPlayerPrefs.SetInt("StabbedDog", 1);
                ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") - 5);
            }
        }

        // Opens a 0.25 s window. A stab inside it extends the chain; otherwise Update zeroes the
        // count.
        sequentialStabTimer = 0.25f;
        sequentialStabCount++;

        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;

        stabCount++;
        // The dissolve moves from 0.85 toward 0.475 as stabs add up. With maxStabs 20, the tenth
        // stab gives 0.85 + (0.475 - 0.85) * 0.5 = 0.6625.
        dogMat.SetFloat("_DissolveValue", Mathf.Lerp(0.85f, 0.475f, (float)stabCount / (float)maxStabs));
        glitcher.intensity = 0.65f;

        // Clearing revive first keeps a pending revive trigger from firing after the stab
        // animation.
        GetComponent<Animator>().ResetTrigger("revive");
        GetComponent<Animator>().SetTrigger("stab");

        puddle.Spill();

        dead = true;

        SlashController.overrideSlash = shouldOverrideSlash;

        // In the rapid phase the shake falls from 0.3 toward 0.1 as the interval slows. At the
        // starting 0.35 s it is 0.3 - 0.2 * 0.35 / 3 ≈ 0.277.
        if (!rapidStab)
            Camera.main.GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0.2f, 0.3f, (float)stabCount / (float)maxStabs));
        else
            Camera.main.GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0.3f, 0.1f, (rapidStabSpeed / 3f)));

        // Colour drift starts from the second stab and scales with stabCount. Update then bleeds
        // it off at 0.5 per second.
        if (stabCount > 1 && !rapidStab)
            Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = Mathf.Lerp(0, 0.15f, (float)stabCount / (float)maxStabs);
       
        else if (rapidStab && !rapidStabDone)
            Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = Mathf.Lerp(0.15f, 0, (rapidStabSpeed / 3f));


        if (heartSprite != null)
            heartSprite.GetComponent<Animator>().SetTrigger("pump");

        // The crowd cheers from the sixth stab on, subject to the cooldown and guards in
        // InitiateCrowdCheer.
        if (stabCount > 5)
            InitiateCrowdCheer();

        totalIdleTime = 0;
        currentIdleTimer = 0;
    }

    void Update() {

        // Freezes the player every frame for as long as this component runs.
        Player2_5D.player.FreezePlayer();

        if (reviveTimer > 0 && dead) {

            reviveTimer -= Time.deltaTime;

            if (reviveTimer <= 0) 
                Revive();

        }

        // Glitch intensity falls at 1.75 per second toward a floor that rises with stabCount up to
        // 0.075, then holds at that floor.
        if (glitcher.intensity > Mathf.Lerp(0f, 0.075f, (float)stabCount / (float)maxStabs)){
            glitcher.intensity -= Time.deltaTime * 1.75f;
        }
        else {
            glitcher.intensity = Mathf.Lerp(0f, 0.075f, (float)stabCount / (float)maxStabs);
        }

        if (Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift > 0)
            Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift -= Time.deltaTime * 0.5f;
        else
            Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0f;

        // In the rapid phase a slash fires every rapidStabSpeed seconds, from Tortley facing down
        // or from the player's facing. After 6 s the interval grows by 0.25 per second until it
        // reaches 3, which takes about (3 - 0.35) / 0.25 ≈ 10.6 s. Tortley's second dialogue then
        // starts, the music resumes and the phase ends.
        if (rapidStab && !rapidStabDone) {

            playerSlasher.lockSlash = true;

            SlashController.overrideSlash = false;
            rapidStabTimer -= Time.deltaTime;

            if (rapidStabTimer <= 0) {

                if (!tortleyStabbing)
                    playerSlasher.Slash(Player2_5D.player.currentDir);
                else
                    tortleySlasher.Slash(Player2_5D.direction.DOWN);

                rapidStabTimer = rapidStabSpeed;
            }

            preDeclineTimer -= Time.deltaTime;
            if (preDeclineTimer <= 0) {

                if (rapidStabSpeed < 3f) {
                    rapidStabSpeed += Time.deltaTime * 0.25f;
                }
                else {

                    tortleyNPC.GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(1);

                    tortleyNPC.InitiateDialouge();
                    MusicController.controller.GetComponent<AudioSource>().UnPause();

                    rapidStabDone = true;

                }

            }

        }

        // Idle branch, which runs only while the dog is silent, before the rapid phase, and while
        // wait lines remain.
        if (!GetComponent<NPC>().initiated && !rapidStab && !rapidStabDone && waitDialouges.Count > 0) {

            totalTime += Time.deltaTime;

            // After 80 s the last wait line plays and Tortley takes over. Emptying the list keeps
            // this branch from running again.
            if (totalTime >= 80) {

                GetComponent<NPC>().ReplaceDialouge(waitDialouges[waitDialouges.Count - 1].dialogue);
                GetComponent<NPC>().InitiateDialouge();
                SlashController.overrideSlash = false;

                if (!tortleyStabbing)
                    tortleyStabbing = true;

                isWaiting = false;

                playerSlasher.lockSlash = true;

                waitDialouges = new List<NpcDialougeChain>();

                if (!stabbedOnce) {
                    stabbedOnce = true;
                    ZPlayerPrefs.SetInt("StabbedDog", 1);
                }

                return;
            }

            // Crowd anger is attempted every frame after 10 s of idling, and its cooldown spaces
            // out the lines.
            if (totalIdleTime >= 10f)
                InitiateCrowdAnger();

            currentIdleTimer += Time.deltaTime;
            totalIdleTime += Time.deltaTime;

            // Scanline jitter rises to 0.2 over 30 s of idling and is cleared by the next stab.
            Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = Mathf.Lerp(0, 0.2f, totalIdleTime / 30f);

            // Every 6 s of idling the next wait line plays. Once that empties the list, Tortley
            // takes over instead of waiting for another stab.
            if (currentIdleTimer > 6) {

                SlashController.overrideSlash = true;

                GetComponent<NPC>().ReplaceDialouge(waitDialouges[0].dialogue);
                waitDialouges.RemoveAt(0);

                GetComponent<NPC>().InitiateDialouge();

                if (waitDialouges.Count == 0) {
                    SlashController.overrideSlash = false;
                    tortleyStabbing = true;

                    isWaiting = false;

                    playerSlasher.lockSlash = true;
                }


                currentIdleTimer = 0;

                if (!tortleyStabbing)
                    isWaiting = true;

            }



        }

        // Once Tortley is stabbing and no dog line is playing, the rapid phase begins. The 5
        // points are added only if the player had not already reached that phase.
        if (tortleyStabbing && !rapidStabDone && !GetComponent<NPC>().initiated) {

            if (!rapidStab) {
                ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") + 5);
            }

            rapidStab = true;
            playerSlasher.lockSlash = true;


        }


        if (sequentialStabTimer > 0) {
            sequentialStabTimer -= Time.deltaTime;
        }
        else {
            sequentialStabCount = 0;
        }

        // After the rapid phase ends, the glitch and the slash override are held off every frame.
        if (rapidStabDone) {
            glitcher.intensity = 0;

            SlashController.overrideSlash = false;
        }

        if (heartSprite != null) {

            heartSprite.color = EnvironmentSpriteFactory.GetFavoriteColor();
        }

        // The house and its door stay hidden while the heart is shown, and reappear when the heart
        // is gone or inactive.
        if (heartSprite != null && heartSprite.gameObject.activeInHierarchy) {
            houseSprite.enabled = false;
            houseDoorSprite.enabled = false;
        }
        else {
            houseSprite.enabled = true;
            houseDoorSprite.enabled = true;
        }


        if (crowdCheerDelay > 0)
            crowdCheerDelay -= Time.deltaTime;

        if (crowdAngerDelay > 0)
            crowdAngerDelay -= Time.deltaTime;
    }

    /// <summary>
    /// Resumes the music and clears the dead state. The revive animation trigger is set only while
    /// fewer than 10 stabs have landed.
    /// </summary>
    public void Revive() {

        MusicController.controller.GetComponent<AudioSource>().UnPause();

        dead = false;

        if (stabCount < 10) {
            glitcher.intensity = 0.5f;
            GetComponent<Animator>().ResetTrigger("stab");
            GetComponent<Animator>().SetTrigger("revive");
        }

        SlashController.overrideSlash = true;

    }

    /// <summary>
    /// Plays the next cheer line on a random crowd speaker, using the lines in list order and
    /// removing each once spoken. The 2 s cooldown is set before the speaker is checked. A busy
    /// speaker therefore still costs the cooldown, but its line is kept for later.
    /// </summary>
    void InitiateCrowdCheer() {

        if (crowdCheerDelay > 0 || rapidStab || rapidStabDone || cheerCrowdTexts.Count == 0 || tortleyStabbing)
            return;

        crowdCheerDelay = 2;

        StabSpeaker speaker = stabSpeakers[Random.Range(0, stabSpeakers.Count)];

        if (speaker.speaker.initiated)
            return;

        List<NPCMessage> myResponse = new List<NPCMessage>();

        NPCMessage newMessage = new NPCMessage();
        newMessage.isBuddy = true;
        newMessage.text = cheerCrowdTexts[0];
        newMessage.readSpeed = 0.025f;
        newMessage.postPauseTime = 1;
        newMessage.animationTrigger = speaker.talkAnimation;
        newMessage.idleTrigger = speaker.idleAnimation;
        newMessage.usesPlayerVariable = true;
        newMessage.text = newMessage.text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));

        myResponse.Add(newMessage);

        speaker.speaker.ReplaceDialouge(myResponse);

        speaker.speaker.InitiateDialouge();

        cheerCrowdTexts.RemoveAt(0);

    }

    /// <summary>
    /// Follows the cheer flow, but puts a 5 s cooldown on the shared crowdCheerDelay so anger and
    /// cheers space each other out. It also fills in the buddy and animal names.
    /// </summary>
    void InitiateCrowdAnger() {

        if (crowdCheerDelay > 0 || rapidStab || rapidStabDone || angryCrowdTexts.Count == 0 || tortleyStabbing)
            return;

        crowdCheerDelay = 5;

        StabSpeaker speaker = stabSpeakers[Random.Range(0, stabSpeakers.Count)];

        if (speaker.speaker.initiated)
            return;

        List<NPCMessage> myResponse = new List<NPCMessage>();

        NPCMessage newMessage = new NPCMessage();
        newMessage.isBuddy = true;
        newMessage.text = angryCrowdTexts[0];
        newMessage.readSpeed = 0.025f;
        newMessage.postPauseTime = 1;
        newMessage.animationTrigger = speaker.talkAnimation;
        newMessage.idleTrigger = speaker.idleAnimation;
        newMessage.usesPlayerVariable = true;
        newMessage.text = newMessage.text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
        newMessage.text = newMessage.text.Replace("[BUDDY]", ZPlayerPrefs.GetString("Buddy_Name"));
        newMessage.text = newMessage.text.Replace("[ANIMAL]", ZPlayerPrefs.GetString("Player_Animal"));

        myResponse.Add(newMessage);

        speaker.speaker.ReplaceDialouge(myResponse);

        speaker.speaker.InitiateDialouge();

        angryCrowdTexts.RemoveAt(0);

    }

}
