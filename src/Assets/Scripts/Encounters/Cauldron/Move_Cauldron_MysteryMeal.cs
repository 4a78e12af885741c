/*
 * Runs a cauldron move in which the player stops a spinning mystery cloud twice and is then served
 * a random recipe that heals or buffs the current friendly target. BeginMove plays a splash sound
 * and hands off to the base move. The public methods then step the move: show the cloud, show tap
 * button A, show tap button B, finish, apply the recipe and end. Update reads the tap key for
 * whichever button is showing. Update also ends the move once EndMysteryMeal has flagged it and
 * EncounterController.narratorReading is false.
 */
using UnityEngine;

public class Move_Cauldron_MysteryMeal : FriendlyEncounterMove
{
    //Component references.
    [SerializeField]
    private GameObject buttonA;
    [SerializeField]
    private GameObject buttonB;
    /// <summary>
    /// Both buttons share this one key, so showing button B replaces the key picked for button A.
    /// </summary>
    private KeyCode curTapKey;

    [SerializeField]
    private MysteryCloud mysteryCloud;


    //Recipe text references.
    [SerializeField]
    private GameObject recipeTextPrefab;

    //Particle references.
    [SerializeField]
    private GameObject cauldronParticles;

    //State variables.
    private bool waitingToEnd;

    [Header("Mystery Meal Sounds")]
    [SerializeField]
    private AudioClip splashStartSound;
    [SerializeField]
    private AudioClip inputClickSound;
    [SerializeField]
    private AudioClip armsUpSound;
    [SerializeField]
    private AudioClip foodNameRevealSound;


    /// <summary>
    /// Starts the move chosen by the player.
    /// </summary>
    public override void BeginMove()
    {
        PlaySound(splashStartSound);
        base.BeginMove();
    }

    /// <summary>
    /// The cloud is activated and reset before spin A starts, so each use of the move begins from
    /// the cloud's reset state.
    /// </summary>
    public void InitiateMyseryCloud()
    {
        mysteryCloud.gameObject.SetActive(true);
        mysteryCloud.Reset();

        mysteryCloud.InitiateSpinA();
    }

    private void Update()
    {
        // The button is hidden on the first matching press, so each shown button stops its spin at
        // most once.
        if (buttonA.gameObject.activeInHierarchy && Input.GetKeyDown(curTapKey))
        {
            PlaySound(inputClickSound);
            buttonA.gameObject.SetActive(false);
            mysteryCloud.StopA();
        }

        if (buttonB.gameObject.activeInHierarchy && Input.GetKeyDown(curTapKey))
        {
            PlaySound(inputClickSound);
            buttonB.gameObject.SetActive(false);
            mysteryCloud.StopB();
        }

        //Core stuff to call this when the narrator is done talking and we're ready to end the move.
        if (waitingToEnd && !EncounterController.narratorReading)
        {
            // EndMysteryMeal froze the animator while the narrator reads, so its speed is restored
            // here before the base move ends.
            GetComponent<Animator>().speed = 1.0f;
            waitingToEnd = false;
            base.EndMove();
        }

        UpdateMove();
    }

    public void ShowButtonTapA()
    {
        // The int overload of Random.Range excludes its maximum, so the +1 lets Z be chosen as
        // well as A. Letter KeyCodes match lowercase character codes, so KeyCode.A casts to 'a'
        // and is shown as "A".
        curTapKey = (KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1);
        buttonA.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)curTapKey).ToString().ToUpper();
        buttonA.SetActive(true);
    }
    public void ShowButtonTapB()
    {
        curTapKey = (KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1);
        buttonB.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)curTapKey).ToString().ToUpper();
        buttonB.SetActive(true);
    }


    public void FinishRecipe()
    {
        //Deactivates the mystery cloud.
        mysteryCloud.gameObject.SetActive(false);

        PlaySound(armsUpSound);
        //Sets us in motion to end the move.
        GetComponent<Animator>().SetTrigger("move_mystery meal_finish");
    }

    public void EndMysteryMeal()
    {
        // The flag is set even when the NPC has no dialogue, and Update then ends the move on the
        // first frame where narratorReading is false.
        waitingToEnd = true;

        //Calls the core dialouge utility to begin  this process.
        if (EncounterController.currentEncounter.GetComponent<NPC>().GetDialogue().Count > 0)
        {
            // Speed 0 holds the current pose until Update sets the speed back to 1.
            GetComponent<Animator>().speed = 0.0f;
            EncounterController.narratorReading = true;
            EncounterController.currentEncounter.GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }



    /// <summary>
    /// Applies a random modifier based on the ingredients in the mystery cloud.
    /// </summary>
    public void ApplyRecipe()
    {
        // The burst is parented to the cauldron 0.8 units above its origin and is removed after
        // one second.
        GameObject particles = Instantiate(cauldronParticles, transform);
        particles.transform.localPosition = new Vector3(0.0f, 0.8f, 0.0f);
        Destroy(particles, 1.0f);

        MysteryCloud.recipes recipe = mysteryCloud.GetRecipe();
        string recipeName = string.Empty;

        switch (recipe)
        {
            case MysteryCloud.recipes.SpicyChickenCurry:
                recipeName = "Spicy Chicken Curry";
                //Gives some healing.
                currentFriendlyTarget.Heal(15.0f, true);
                break;

            case MysteryCloud.recipes.Meatloaf:
                recipeName = "Meatloaf";
                //Gives emotional barrier to buff shield moves.
                currentFriendlyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Emotional_Barrier);
                // Every modifier recipe sets narratorReading here, but the curry case does not.
                // This holds back the end check in Update until the flag is cleared.
                EncounterController.narratorReading = true;
                break;

            case MysteryCloud.recipes.StuffedBellPeppers:
                recipeName = "Stuffed Bell Peppers";
                //Gives Good Vibes to buff beanstalk moves.
                currentFriendlyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Good_Vibes);
                EncounterController.narratorReading = true;
                break;

            case MysteryCloud.recipes.RaffPudding:
                recipeName = "Raff Pudding";
                //Gives Kudos to buff meta moves.
                currentFriendlyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Kudos);
                EncounterController.narratorReading = true;
                break;

            case MysteryCloud.recipes.EyeballSoup:
                recipeName = "Eyeball Soup";
                //Gives muscle memory to buff buff moves.
                currentFriendlyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Muscle_Memory);
                EncounterController.narratorReading = true;
                break;

            case MysteryCloud.recipes.CauldronsSurprise:
                recipeName = "Cauldron's Surprise";
                //Removes all debuffs and applies a positive attitude buff.
                currentFriendlyTarget.GetComponent<ModifierController>().RemoveAllDebuffs();
                currentFriendlyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Positive_Attitude);
                EncounterController.narratorReading = true;
                break;

            // An unmatched recipe applies no effect, but it still plays the reveal sound and
            // spawns the text below.
            default:
                break;
        }


        PlaySound(foodNameRevealSound);
        // The text is spawned as a child of the cauldron. It sets its own position and scale in
        // Start.
        GameObject newRecipe = Instantiate(recipeTextPrefab, transform);
        newRecipe.GetComponent<RecipeText>().SetText(recipeName.ToUpper());
    }
}
