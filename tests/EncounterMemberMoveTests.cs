using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using static EncounterMoveScene;
using MOD = Modifier.MODIFIER;

// The members' own moves, each picked from the member's menu after Friendo rests, driven by its keys and its clip's events.
public class EncounterMemberMoveTests
{
    // A member's prefab whose basic move (or special) is of the class; parts adds what the move moves.
    static Func<GameObject> Member<T>(string name, string move, int baseDamage, Action<GameObject, T> parts = null, string kind = "Tap_Single", bool basic = true)
        where T : FriendlyEncounterMove
    {
        // A factory, so Turn can build the member when the battle is set up.
        return () =>
        {
            GameObject g = Friend(name, 40);
            return Host.Prefab(() =>
            {
                g.AddComponent<ObjectShaker>();
                // basic puts the move in the member's basic slot, otherwise in the special.
                T m = Special<T>(g, move, baseDamage, basic);
                Kind(m, kind);
                // parts adds what the move needs, after the move exists so it can set its fields.
                parts?.Invoke(g, m);
                return g;
            });
        };
    }

    static GameObject StareLine() { return Node("StareLine", null, typeof(LineRenderer)); }

    static FriendlyEncounterMove Pick(Func<GameObject> member, bool special = false)
    {
        FriendlyEncounterActor actor = Turn(member);
        FriendlyEncounterMove move = special ? actor.specialAttack : actor.basicAttack;
        // Pick requires the move to be usable and starts it.
        Assert.True(Use(move));
        return move;
    }

    static Animator Clip(Component move) { return move.GetComponent<Animator>(); }

    /// <summary>
    /// Taps the key the move's prompt shows.
    /// </summary>
    static void TapPrompt(FriendlyEncounterMove move) { Tap(Key(Get<GameObject>(move, "buttonBox"))); }

    // Like Us: the key tapped at once stares Bonko down for double damage, and the stare goes on to his neighbour Groncho for 4.
    [Fact]
    public void FrancesLikeUsHitsTheTargetAndANeighbour()
    {
        // Base 10: doubled, Bonko takes 20; the stare passing on hits Groncho for 4.
        FriendlyEncounterMove likeUs = Pick(Member<Move_France_LikeUs>("France", "Like Us", 10, (g, m) =>
        {
            Set(m, "stareOrigin", g.transform);
            Set(m, "stareLinePrefab", StareLine());
        }));
        // The clip's events are fired by hand, in the order the clip would fire them.
        Event(likeUs, "PerformLikeUsEvent");
        TapPrompt(likeUs);
        Assert.True(Holds(Clip(likeUs), "move_like us_succeed"));
        Event(likeUs, "PerformLikeUsDamage");
        Assert.Equal(new[] { 20f, 4f }, Meters());
        Event(likeUs, "EndLikeUs");
        Assert.True(Get<bool>(likeUs, "goingBack"));
        NoErrors();
    }

    // The Eye: for 4 s each key shown over an enemy (tapped at once: critical) stares at it (15 % Existential Crisis), the next
    // key over another enemy.
    [Fact]
    public void FrancesEyeStaresAtEnemiesForFourSeconds()
    {
        FriendlyEncounterMove eye = Pick(Member<Move_France_Eye>("France", "All Seeing Eye", 10, (g, m) =>
        {
            GameObject symbol = Node("Eye", g.transform, typeof(SpriteRenderer), typeof(CharacterSpriteInterpolater), typeof(ObjectShaker));
            symbol.SetActive(false);
            Set(m, "eyeSymbol", symbol);
            Set(m, "eyeBackground", Node("Background", g.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>());
            Set(m, "backgroundSrc", Node("Hum", g.transform, typeof(AudioSource)).GetComponent<AudioSource>());
            Set(m, "stareLinePrefab", StareLine());
            Set(m, "stareLineOrigin", g.transform);
        }, basic: false), true);
        Event(eye, "ActivateEye");
        Event(eye, "BeginEyeSeeYou");
        // Two stares, each 20 (10 doubled): one per enemy, so the second key must be over the
        // other enemy.
        for (int i = 0; i < 2; i++)
        {
            TapPrompt(eye);
            Assert.True(Holds(Clip(eye), "move_all seeing eye_succeed"));
            Event(eye, "PerformEyeSeeYouDamage");
            Event(eye, "BeginEyeSeeYou");
        }
        Assert.Equal(new[] { 20f, 20f }, Meters());
        // The eye ends by itself after its 4 s, hiding the prompt.
        Run(4f, () => Holds(Clip(eye), "move_all seeing eye_end"));
        Assert.False(Get<GameObject>(eye, "buttonBox").activeSelf);
        Event(eye, "EndEyeSeeYou");
        Assert.True(Get<bool>(eye, "goingBack"));
        NoErrors();
    }

    static GameObject Projectile<T>(string name) where T : Component
    {
        GameObject g = Node(name, null, typeof(SphereCollider));
        // Without gravity the projectile goes only where it is sent.
        g.AddComponent<Rigidbody>().useGravity = false;
        g.AddComponent<T>();
        return g;
    }

    static AudioClip[] Clips(int n) { return Enumerable.Range(0, n).Select(i => EncounterScene.Clip("Sound" + i)).ToArray(); }

    static GameObject Bubble()
    {
        GameObject bubble = Projectile<ArborBubbleProjectile>("Bubble");
        Set(bubble.GetComponent<ArborBubbleProjectile>(), "particlesPrefab", Node("Pop", null, typeof(ParticleSystem)));
        return bubble;
    }

    // Bubble Blast: the key tapped at once blows a bubble that flies into Bonko for double damage (15 % Awkward Silence); the move
    // ends a second later.
    [Fact]
    public void ArborsBubbleBlastHitsWithABubble()
    {
        FriendlyEncounterMove blast = Pick(Member<Move_Arbor_BubbleBlast>("Arbor", "Bubble Blast", 10, (g, m) =>
        {
            Set(m, "bubbleBlastProjectile", Bubble());
            Set(m, "bubbleSpawnSrc", g.transform);
            Set(m, "bubbleImpactParticles", Node("Splash", null, typeof(ParticleSystem)));
            Set(m, "bubbleEmitter", Node("Bubbles", g.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            // Two sounds for the emitter.
            Set(m, "bubbleEmitterSounds", Clips(2));
        }));
        Event(blast, "PerformBubbleBlastEvent");
        TapPrompt(blast);
        // Waits until the bubble lands on Bonko: 10 doubled is 20.
        Run(1f, () => Meters()[0] > 0);
        Assert.Equal(new[] { 20f, 0f }, Meters());
        Run(1.5f, () => Get<bool>(blast, "goingBack"));
        Assert.True(Get<bool>(blast, "goingBack"));
        NoErrors();
    }

    // Bubble Blitz: a bubble's key held till it pops (any other bubble with that key too) sends a bubble at every enemy; four
    // pops end the move, else 5 s do.
    [Theory]
    [InlineData(4)]
    [InlineData(2)]
    public void ArborsBubbleBlitzPopsHeldBubblesAtEveryEnemy(int pops)
    {
        FriendlyEncounterMove blitz = Pick(Member<Move_Arbor_BubbleBlitz>("Arbor", "Bubble Blitz", 5, (g, m) =>
        {
            GameObject bubble = Node("BlitzBubble", null, typeof(ObjectShaker));
            Text("Key", bubble.transform);
            Set(bubble.AddComponent<ArborBlitzBubble>(), "bubbleProjectilePrefab", Bubble());
            Set(bubble.GetComponent<ArborBlitzBubble>(), "expandSpeed", 4f);
            Set(bubble.GetComponent<ArborBlitzBubble>(), "particlesPrefab", Node("Pop", null, typeof(ParticleSystem)));
            Set(m, "blitzBubblePrefab", bubble);
            Transform spots = Node("BlitzSpots", g.transform).transform;
            for (int i = 0; i < 4; i++) Node("Spot", spots).transform.localPosition = new Vector3(1f + 0.5f * i, 2f, 0f);
            Set(m, "blitzTransformParent", spots);
            Set(m, "bubbleEmitter", Node("Bubbles", g.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Set(m, "holdText", Node("Hold", g.transform));
            Set(m, "bubbleLoopSrc", Node("Loop", g.transform, typeof(AudioSource)).GetComponent<AudioSource>());
            Set(m, "bubblePopSound", Clips(4));
            Set(m, "bubbleImpactSound", Clips(4));
        }, "Custom", false), true);
        // Each round holds the key of the first bubble found until that bubble is gone, then lets
        // go. One key can pop several bubbles, so popCount may pass the wanted number.
        while (Get<int>(blitz, "popCount") < pops)
        {
            Run(0.5f);
            ArborBlitzBubble bubble = UnityEngine.Object.FindObjectsOfType<ArborBlitzBubble>().First();
            KeyCode key = Key(bubble.gameObject);
            Host.Press(key);
            Run(1f, () => bubble == null);
            Host.Release(key);
        }
        int popped = Get<int>(blitz, "popCount");
        // Only four pops end the move at once; fewer leave it to the 5 s timer.
        Assert.Equal(popped >= 4, Get<bool>(blitz, "goingBack"));
        Run(5f, () => Get<bool>(blitz, "goingBack"));
        Assert.True(Get<bool>(blitz, "goingBack"));
        Run(1f);
        // Each pop sends a 5 at every enemy; popCount is used, not the wanted number, since one
        // key can pop more than one bubble. Two pops give 10 and 10.
        Assert.Equal(new[] { 5f * popped, 5f * popped }, Meters());
        NoErrors();
    }

    // Spew Shot: the key tapped, a geyser comes down on each enemy in turn and hits it (20 % Dumb & Dizzy); then the move ends.
    [Fact]
    public void TootsSpewShotDropsAGeyserOnEveryEnemy()
    {
        FriendlyEncounterMove spew = Pick(Member<Move_Toot_SpewShot>("Toot", "Spew Shot", 10, (g, m) =>
        {
            g.AddComponent<CharacterSpriteInterpolater>();
            GameObject geyser = Node("Geyser", null, typeof(SpriteRenderer));
            Sounds(geyser.AddComponent<SpewGeyserEnd>());
            Set(m, "spewPrefab", geyser);
        }));
        Event(spew, "PerformSpewEvent");
        // A second passes before the prompt is tapped.
        Run(1f);
        TapPrompt(spew);
        Assert.True(Holds(Clip(spew), "move_spew shot_succeed"));
        foreach (EnemyEncounterActor enemy in Controller.GetAllEnemyActors())
        {
            // The end state must not come before every enemy has had its geyser.
            Assert.False(Holds(Clip(spew), "move_spew shot_end"));
            Event(spew, "LaunchAtNext");
            SpewGeyserEnd geyser = UnityEngine.Object.FindObjectsOfType<SpewGeyserEnd>().Last();
            // Each geyser lands at its enemy's centre: position plus up times centerHeight.
            Assert.Equal(enemy.transform.position + enemy.transform.up * enemy.centerHeight, geyser.transform.position);
            Event(geyser, "PerformDamage");
            Event(spew, "CheckEnd");
        }
        // One geyser of 10 on each enemy.
        Assert.Equal(new[] { 10f, 10f }, Meters());
        Assert.True(Holds(Clip(spew), "move_spew shot_end"));
        Event(spew, "EndSpewShot");
        Assert.True(Get<bool>(spew, "goingBack"));
        NoErrors();
    }

    // Cheers: Toot picks an ally (here Friendo, rested to 7 FP and Insecure), walks to him and the toast heals him 40 and lifts his debuffs.
    [Fact]
    public void TootsCheersHealsAnAllyAndLiftsHisDebuffs()
    {
        FriendlyEncounterActor toot = Turn(Member<Move_Toot_Cheers>("Toot", "Cheers", 10, (g, m) =>
        {
            Aim(m, "Friendly");
            Set(m, "movePosition", FriendlyEncounterMove.MOVE_POSITION.Friendly);
        }, basic: false), save: () => ZPlayerPrefs.SetInt("PartyMemberHealth_0", 2));
        FriendlyEncounterActor friendo = Friends[0];
        // Insecure is put on Friendo so the toast must lift it.
        friendo.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Insecure);
        FriendlyEncounterMove cheers = toot.specialAttack;
        Assert.True(Use(cheers));
        Assert.Equal(friendo, Get<FriendlyEncounterActor>(cheers, "currentFriendlyTarget"));
        Event(cheers, "PerformCheersEvent");
        TapPrompt(cheers);
        Assert.True(Holds(Clip(cheers), "move_cheers_succeed"));
        Event(cheers, "PerformHeal");
        Assert.Equal(47f, friendo.GetHealth());
        Assert.False(friendo.GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Insecure));
        Event(cheers, "EndCheers");
        Assert.True(Get<bool>(cheers, "goingBack"));
        NoErrors();
    }

    static GameObject Bean()
    {
        GameObject bean = Node("BabyBean", null, typeof(SpriteRenderer), typeof(BoxCollider), typeof(CharacterSpriteInterpolater));
        bean.AddComponent<Rigidbody>().useGravity = false;
        bean.AddComponent<BabyBeanProjectile>();
        return bean;
    }

    // Bean Bash: three prompts, each key tapped at once throws a bean that hits for double; the third ends the move.
    [Fact]
    public void BeansBashThrowsABeanAtEachOfThreeTaps()
    {
        FriendlyEncounterMove bash = Pick(Member<Move_Bean_BeanBash>("Bean", "Bean Bash", 5, (g, m) =>
        {
            g.AddComponent<CharacterSpriteInterpolater>();
            Set(m, "beanProjectile", Bean());
            Set(m, "beanStartTransform", Node("BeanStart", g.transform, typeof(SpriteRenderer), typeof(CharacterSpriteInterpolater)).transform);
            Set(m, "runnerSrc", Node("Run", g.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        }));
        for (int i = 0; i < 3; i++)
        {
            Assert.False(Get<bool>(bash, "goingBack"));
            Event(bash, "InitiateBeanBashEvent");
            TapPrompt(bash);
            Run(1f, () => Meters()[0] == 10f * (i + 1));
            Event(bash, "CheckEndBash");
        }
        Assert.Equal(new[] { 30f, 0f }, Meters());
        Assert.True(Get<bool>(bash, "goingBack"));
        NoErrors();
    }

    // Bean Mash: the beans roll in, then each tap of the key throws a bean at a random enemy, till 31 beans or 5 s.
    [Theory]
    [InlineData(31)]
    [InlineData(10)]
    public void BeansMashThrowsABeanAtEachTap(int taps)
    {
        FriendlyEncounterMove mash = Pick(Member<Move_Bean_BeanMash>("Bean", "Bean Mash", 2, (g, m) =>
        {
            g.AddComponent<CharacterSpriteInterpolater>();
            GameObject beans = Node("Beans", g.transform);
            beans.SetActive(false);
            Set(m, "beanParticles", beans);
            Set(m, "beanProjectilePrefab", Bean());
            Set(m, "beanRumbleSrc", Node("Rumble", g.transform, typeof(AudioSource)).GetComponent<AudioSource>());
            Set(m, "randomThrowSounds", Clips(3));
        }, "Mash", false), true);
        GameObject prompt = Get<GameObject>(mash, "buttonBox");
        Run(2f, () => prompt.activeSelf);
        KeyCode key = Key(prompt);
        for (int i = 0; i < taps; i++) Tap(key);
        Assert.Equal(taps < 31, prompt.activeSelf);
        Run(5f, () => Get<bool>(mash, "goingBack"));
        Assert.True(Get<bool>(mash, "goingBack"));
        Run(1f);
        Assert.Equal(2f * taps, Meters().Sum());
        NoErrors();
    }

    /// <summary>
    /// Order matches the ingredient enum: the recipe check below reads the stopped ingredients as
    /// indices into Recipes.
    /// </summary>
    static readonly string[] Ingredients = { "SALTY", "SPICE", "SWEET" };

    // The dish each pair of stopped reels makes (salty, spicy, sweet on the first reel; then on the second).
    static readonly string[,] Recipes =
    {
        { "CAULDRON'S SURPRISE", "STUFFED BELL PEPPERS", "MEATLOAF" },
        { "STUFFED BELL PEPPERS", "SPICY CHICKEN CURRY", "EYEBALL SOUP" },
        { "MEATLOAF", "EYEBALL SOUP", "RAFF PUDDING" },
    };

    // Mystery Meal: Cauldron picks an ally (Friendo); each reel spins up, shows a key and stops at it; the dish the two make is
    // served: curry heals 15, the others give their modifier (told by the narrator, then the move ends).
    [Fact]
    public void CauldronsMysteryMealServesTheDishTheReelsMake()
    {
        FriendlyEncounterActor cauldron = Turn(Member<Move_Cauldron_MysteryMeal>("Cauldron", "Mystery Meal", 10, (g, m) =>
        {
            Aim(m, "Friendly");
            Set(m, "movePosition", FriendlyEncounterMove.MOVE_POSITION.Friendly);
            foreach (string b in new[] { "buttonA", "buttonB" })
            {
                GameObject button = Node(b, g.transform, typeof(SpriteRenderer));
                Text("Key", button.transform);
                button.SetActive(false);
                Set(m, b, button);
            }
            GameObject cloud = Node("MysteryCloud", g.transform, typeof(AudioSource));
            for (int r = 0; r < 2; r++)
            {
                Transform reel = Node("Reel", cloud.transform).transform;
                // Each reel holds the three ingredients 0.65 apart, in the enum's order.
                for (int i = 0; i < 3; i++) Node(Ingredients[i], reel, typeof(SpriteRenderer)).transform.localPosition = new Vector3(0f, 0.65f * i, 0f);
            }
            MysteryCloud mystery = cloud.AddComponent<MysteryCloud>();
            Sounds(mystery);
            // Both reels' loops play on the cloud's one AudioSource.
            Set(mystery, "slotOneLoopSrc", cloud.GetComponent<AudioSource>());
            Set(mystery, "slotTwoLoopSrc", cloud.GetComponent<AudioSource>());
            // The cloud reports back to this move.
            mystery.src = m;
            cloud.SetActive(false);
            Set(m, "mysteryCloud", mystery);
            GameObject recipe = Node("RecipeText", null, typeof(MeshRenderer));
            recipe.AddComponent<TextMesh>();
            recipe.AddComponent<RecipeText>();
            Set(m, "recipeTextPrefab", recipe);
            Set(m, "cauldronParticles", Node("Steam", null, typeof(ParticleSystem)));
        }, "Custom", false), save: () => ZPlayerPrefs.SetInt("PartyMemberHealth_0", 20));
        FriendlyEncounterMove meal = cauldron.specialAttack;
        Assert.True(Use(meal));
        Event(meal, "InitiateMyseryCloud");
        MysteryCloud reels = Get<MysteryCloud>(meal, "mysteryCloud");
        foreach (string b in new[] { "buttonA", "buttonB" })
        {
            GameObject button = Get<GameObject>(meal, b);
            Run(2f, () => button.activeSelf);
            Tap(Key(button));
            Assert.False(button.activeSelf);
        }
        Run(4f, () => Holds(Clip(meal), "move_mystery meal_finish"));
        Assert.False(reels.gameObject.activeSelf);
        Event(meal, "ApplyRecipe");
        // Where the reels stopped is not forced, so the expected dish is looked up from the
        // ingredients they ended on.
        string dish = Recipes[Convert.ToInt32(Get<object>(reels, "slotAIngredient")), Convert.ToInt32(Get<object>(reels, "slotBIngredient"))];
        Assert.Contains(cauldron.GetComponentsInChildren<RecipeText>(), t => t.GetComponent<TextMesh>().text == dish);
        FriendlyEncounterActor friendo = Friends[0];
        if (dish == "SPICY CHICKEN CURRY") Assert.Equal(40f, friendo.GetHealth());
        else Assert.NotEmpty(friendo.GetComponent<ModifierController>().appliedModifiers);
        Event(meal, "EndMysteryMeal");
        ReadAll();
        Run(1f, () => Get<bool>(meal, "goingBack"));
        Assert.True(Get<bool>(meal, "goingBack"));
        NoErrors();
    }

    // The recipe table: the dish each first reel's ingredient (salty, spicy, sweet) makes with each second one's.
    [Fact]
    public void EachPairOfIngredientsMakesItsDish()
    {
        Start();
        MysteryCloud cloud = new GameObject("MysteryCloud").AddComponent<MysteryCloud>();
        // The ingredient enum is private and nested, so it is reached by reflection and set from
        // its int value.
        Type ingredient = typeof(MysteryCloud).GetNestedType("ingredient", System.Reflection.BindingFlags.NonPublic);
        var dishes = new[,]
        {
            { MysteryCloud.recipes.CauldronsSurprise, MysteryCloud.recipes.StuffedBellPeppers, MysteryCloud.recipes.Meatloaf },
            { MysteryCloud.recipes.StuffedBellPeppers, MysteryCloud.recipes.SpicyChickenCurry, MysteryCloud.recipes.EyeballSoup },
            { MysteryCloud.recipes.Meatloaf, MysteryCloud.recipes.EyeballSoup, MysteryCloud.recipes.RaffPudding },
        };
        // All nine pairs, row a for the first reel and column b for the second.
        for (int a = 0; a < 3; a++)
            for (int b = 0; b < 3; b++)
            {
                Set(cloud, "slotAIngredient", Enum.ToObject(ingredient, a));
                Set(cloud, "slotBIngredient", Enum.ToObject(ingredient, b));
                Assert.Equal(dishes[a, b], cloud.GetRecipe());
            }
    }

    // Splash Zone: the key tapped at once bursts the bubble: a splash hits the target in full (double here; 15 % Butterflies)
    // and up to two others for half the base damage.
    [Fact]
    public void CauldronsSplashZoneSplashesTheTargetAndOthers()
    {
        // Base 10: the target takes 20 doubled, the other enemy 5, half the base.
        FriendlyEncounterMove splash = Pick(Member<Move_Cauldron_SplashZone>("Cauldron", "Splash Zone", 10, (g, m) =>
            Set(m, "splashProjectile", Projectile<SplashZoneProjectile>("Splash"))));
        Event(splash, "InitiateSplashZone");
        TapPrompt(splash);
        // Waits until every enemy has been hit.
        Run(1.5f, () => Meters().All(f => f > 0));
        Assert.Equal(new[] { 20f, 5f }, Meters());
        Event(splash, "EndSplashZone");
        Assert.True(Get<bool>(splash, "goingBack"));
        NoErrors();
    }

    static GameObject Fist(string name)
    {
        GameObject fist = Projectile<RocketHandProjectile>(name);
        fist.AddComponent<SpriteRenderer>();
        fist.AddComponent<CharacterSpriteInterpolater>();
        return fist;
    }

    // Anvil Rain: the key tapped, Rudy throws the anvil up and it comes down on a random enemy.
    [Fact]
    public void RudysAnvilRainDropsAnAnvilOnAnEnemy()
    {
        FriendlyEncounterMove rain = Pick(Member<Move_Rudy_AnvilRain>("Rudy", "Anvil Rain", 10, (g, m) =>
        {
            g.AddComponent<CharacterSpriteInterpolater>();
            Set(m, "anvilOrigin", g.transform);
            GameObject anvil = Projectile<AnvilProjectile>("Anvil");
            anvil.AddComponent<SpriteRenderer>();
            anvil.AddComponent<CharacterSpriteInterpolater>();
            // The field is named anvilProjectilPrefab, as here.
            Set(m, "anvilProjectilPrefab", anvil);
        }));
        Event(rain, "AnvilShake");
        Event(rain, "PerformAnvilEvent");
        Run(1f);
        TapPrompt(rain);
        // The anvil lands on a random enemy, so only the total and a single 10 are checked.
        Run(4f, () => Meters().Sum() > 0);
        Assert.Contains(10f, Meters());
        Assert.Equal(10f, Meters().Sum());
        Event(rain, "EndAnvilRain");
        Assert.True(Get<bool>(rain, "goingBack"));
        NoErrors();
    }

    // Rocket Hands: two prompts, a fist launched at each; the one whose key was missed flies off and hits nothing.
    [Fact]
    public void RudysRocketHandsLaunchTwoFists()
    {
        FriendlyEncounterMove hands = Pick(Member<Move_Rudy_RocketHands>("Rudy", "Rocket Hands", 10, (g, m) =>
        {
            g.AddComponent<CharacterSpriteInterpolater>();
            Set(m, "LRocketHandPrefab", Fist("LeftFist"));
            Set(m, "RRocketHandPrefab", Fist("RightFist"));
            Set(m, "LHandOrigin", g.transform);
            Set(m, "RHandOrigin", g.transform);
        }));
        Event(hands, "PerformRocketHandEvent");
        TapPrompt(hands);
        Run(1f, () => Meters()[0] > 0);
        Event(hands, "PerformRocketHandEvent");
        // The second fist gets a wrong key: it is still launched (launchCount 2) but adds no
        // damage.
        Tap(Wrong(Key(Get<GameObject>(hands, "buttonBox"))));
        Run(1f);
        Assert.Equal(2, Get<int>(hands, "launchCount"));
        Assert.Equal(new[] { 10f, 0f }, Meters());
        Event(hands, "EndRocketHands");
        Assert.True(Get<bool>(hands, "goingBack"));
        NoErrors();
    }

    // Head Butt: Scroobert sprints up and the prompt's key butts the target at once.
    [Fact]
    public void ScroobertsHeadButtHitsAtTheKey()
    {
        FriendlyEncounterMove butt = Pick(Member<Move_Scroobert_HeadButt>("Scroobert", "Head Cwush", 10));
        Run(1f);
        TapPrompt(butt);
        Assert.Equal(new[] { 10f, 0f }, Meters());
        Event(butt, "EndHeadButt");
        Assert.True(Get<bool>(butt, "goingBack"));
        NoErrors();
    }

    static GameObject Trailed(string name, Transform parent, params Type[] components)
    {
        // A SpriteRenderer is always added besides the types given, and a TrailRenderer child
        // under it.
        GameObject g = Node(name, parent, components.Concat(new[] { typeof(SpriteRenderer) }).ToArray());
        Node("Trail", g.transform, typeof(TrailRenderer));
        return g;
    }

    // I'm a Staw: mashing the key charges Scroobert up; fully charged he launches, crashes into the target and walks back in;
    // without mashing the 5 s run out and the move fails.
    [Theory]
    [InlineData(true, 10f)]
    [InlineData(false, 0f)]
    public void ScroobertsStawLaunchCrashesOnceFullyCharged(bool mash, float damage)
    {
        FriendlyEncounterMove staw = Pick(Member<Move_Scroobert_StawLaunch>("Scroobert", "I'm a Staw", 10, (g, m) =>
        {
            g.AddComponent<Rigidbody>().useGravity = false;
            Set(m, "glowOrb", Trailed("GlowOrb", g.transform).GetComponent<SpriteRenderer>());
            Transform stars = Node("Stars", g.transform).transform;
            Trailed("Star", stars, typeof(ScroobertStar));
            Set(m, "starParent", stars);
            Set(m, "darkness", Node("Darkness", g.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Set(m, "impactLight", Node("ImpactLight", g.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Set(m, "ambienceSrc", Node("Ambience", g.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        }, "Mash", false), true);
        KeyCode key = Key(Get<GameObject>(staw, "buttonBox"));
        // At most 6 taps, stopping as soon as Scroobert launches.
        if (mash) for (int i = 0; i < 6 && !Get<bool>(staw, "launching"); i++) Tap(key);
        else Run(5.5f);
        Assert.Equal(mash, Get<bool>(staw, "launching"));
        Assert.Equal(!mash, Holds(Clip(staw), "move_i'm a staw_fail"));
        // Once launched, the move runs to its end within 10 s.
        if (mash) Run(10f, () => !Get<bool>(staw, "performingMove"));
        Assert.Equal(mash, !Get<bool>(staw, "performingMove"));
        Assert.Equal(new[] { damage, 0f }, Meters());
        NoErrors();
    }

    static GameObject Text3D(string name)
    {
        GameObject g = Node(name, null, typeof(MeshRenderer));
        g.AddComponent<TextMesh>();
        g.AddComponent<RecipeText>();
        return g;
    }

    // The band (Dejobravisa) for Razor Rhythm: four players, each with its frame, its rising key and the zone it should be hit at.
    static Func<GameObject> Band()
    {
        return Member<Move_TheBand_RazorRhythm>("Dejobravisa", "Razor Rhythm", 2, (g, m) =>
        {
            Transform band = Node("Band", g.transform).transform;
            for (int i = 0; i < 4; i++)
            {
                Transform player = Node("Player" + i, band, typeof(SpriteRenderer)).transform;
                player.localPosition = new Vector3(i, 0f, 0f);
                Node("Frame", player, typeof(SpriteRenderer)).SetActive(false);
                GameObject key = Node("Key", player, typeof(SpriteRenderer));
                Text("Letter", key.transform);
                Transform zone = Node("Zone", player).transform;
                zone.localPosition = new Vector3(0f, 1.5f, 0f);
                key.SetActive(false);
                RazorRhythmKey rising = key.AddComponent<RazorRhythmKey>();
                Set(rising, "src", m);
                Set(rising, "targetTapZone", zone);
            }
            band.gameObject.SetActive(false);
            Set(m, "band", band);
            Set(m, "distanceFromFriendo", 2f);
            Set(m, "pressResponseText", Text3D("Response"));
            Set(m, "musicParticles", Node("Notes", null, typeof(ParticleSystem)));
            Set(m, "musicSrc", Node("Music", g.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        });
    }

    // The next rising key, tapped when it is this high over its zone (beyond 1.5: let go by); what the band says of it.
    static string Play(float at)
    {
        RazorRhythmKey key = null;
        // The next key is the first RazorRhythmKey found.
        Run(3f, () => (key = UnityEngine.Object.FindObjectsOfType<RazorRhythmKey>().FirstOrDefault()) != null);
        Transform zone = Get<Transform>(key, "targetTapZone");
        // Stops when the key is `at` above its zone, or when it has gone (let go by); only a key
        // still shown is tapped.
        Run(3f, () => key.transform.position.y - zone.position.y >= at || !key.gameObject.activeSelf);
        if (key.gameObject.activeSelf) Tap(Key(key.gameObject));
        // The band's response text sits under the zone.
        return zone.GetComponentInChildren<TextMesh>().text;
    }

    // Razor Rhythm: four keys rise one by one and are judged PERFECT, EARLY, LATE or MISS; Space then hits every enemy for 2 and
    // 2 more per perfect, and an ally gets Kudos (always after four perfects). Its next use starts again from 2.
    [Fact]
    public void TheBandsRazorRhythmJudgesEachKeyAndHitsEveryone()
    {
        FriendlyEncounterMove rhythm = Pick(Band());
        // Four perfects: 2 plus 2 per perfect is 10 on each enemy.
        Assert.Equal(new[] { "PERFECT", "PERFECT", "PERFECT", "PERFECT" }, new[] { 0f, 0f, 0f, 0f }.Select(Play));
        Run(1f, () => Get<GameObject>(rhythm, "buttonBox").activeSelf);
        Tap(KeyCode.Space);
        Assert.Equal(new[] { 10f, 10f }, Meters());
        Assert.True(Friends[0].GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos));
        Run(4f, Talking);
        ReadAll();

        foreach (EnemyEncounterActor enemy in Controller.GetAllEnemyActors())
        {
            Assert.True(Swings(enemy, seconds: 5f));
            Hit(enemy);
        }
        // Friendo rests so the turn comes back round to the band.
        Rest();
        Assert.True(Use(rhythm));
        // -1 is early, 0.5 late, 2 lets the key go by. Meters add up across uses: 10 + 2 = 12, so
        // the perfect bonus is not carried over.
        Assert.Equal(new[] { "EARLY", "LATE", "MISS", "MISS" }, new[] { -1f, 0.5f, 2f, 2f }.Select(Play));
        Run(1f, () => Get<GameObject>(rhythm, "buttonBox").activeSelf);
        Tap(KeyCode.Space);
        Assert.Equal(new[] { 12f, 12f }, Meters());
        NoErrors();
    }

    // Tower of Tempo: four prompts, one instrument each: those whose key is tapped fly at the target and hit, a missed one drops.
    [Fact]
    public void TheBandsTowerOfTempoThrowsItsInstruments()
    {
        FriendlyEncounterMove tower = Pick(Member<Move_TheBand_TowerOfTemp>("Dejobravisa", "Tower of Tempo", 5, (g, m) =>
        {
            g.AddComponent<CharacterSpriteInterpolater>();
            Transform instruments = Node("Instruments", g.transform).transform;
            foreach (string name in new[] { "drum", "trumpet", "bass", "tuba" })
            {
                Node(name, instruments, typeof(SpriteRenderer)).SetActive(false);
                GameObject thrown = Projectile<TowerTempProjectile>(name + "Projectile");
                thrown.AddComponent<SpriteRenderer>();
                thrown.AddComponent<CharacterSpriteInterpolater>();
                Set(thrown.GetComponent<TowerTempProjectile>(), "musicNoteParticle", Node("Notes", null, typeof(ParticleSystem)));
                Set(m, name + "Projectile", thrown);
            }
            instruments.gameObject.SetActive(false);
            Set(m, "instruments", instruments);
            // The height of each of the four prompts.
            Set(m, "buttonYIndices", new[] { 1f, 1.5f, 2f, 2.5f });
            Set(m, "impactSounds", Clips(4));
        }));
        GameObject prompt = Get<GameObject>(tower, "buttonBox");
        for (int i = 0; i < 4; i++)
        {
            Run(1f, () => prompt.activeSelf);
            KeyCode key = Key(prompt);
            // The first three keys are right, the last is wrong: three hits of 10 make 30 and one
            // instrument drops.
            Tap(i < 3 ? key : Wrong(key));
        }
        Run(2f, () => Get<bool>(tower, "goingBack"));
        Assert.True(Get<bool>(tower, "goingBack"));
        Assert.Equal(new[] { 30f, 0f }, Meters());
        NoErrors();
    }

    // Kick Flip: Morton skates in for three jumps; the key shown at each is a kick flip (+5 on his 5; 20 % Dumb & Dizzy) and the
    // last lands on the target.
    [Fact]
    public void MortonsKickFlipAddsFiveForEachFlip()
    {
        FriendlyEncounterMove flip = Pick(Member<Move_Morton_KickFlip>("Morton", "Kick Flip", 5, (g, m) =>
        {
            foreach (var (field, value) in new[] { ("skateSpeed", 12f), ("jumpSpeed", 2f), ("jump1Distance", 4f), ("jump1Height", 1f), ("jump2Distance", 2.5f),
                ("jump2Height", 1.5f), ("jump3Distance", 1.5f), ("jump3Height", 2f) }) Set(m, field, value);
            Set(m, "trailObject", Node("Trail", g.transform, typeof(TrailRenderer)));
            Set(m, "kickParticles", Node("Kick", null, typeof(ParticleSystem)));
            Set(m, "particleParent", g.transform);
        }, "Tap_Single", false), true);
        // States 2, 6 and 10 are the three jumps; each waits for the next state after the key.
        foreach (int jump in new[] { 2, 6, 10 })
        {
            Run(4f, () => Get<int>(flip, "moveState") == jump);
            Event(flip, "ShowKickFlipButton");
            TapPrompt(flip);
            Run(2f, () => Get<int>(flip, "moveState") == jump + 1);
            Event(flip, "IncreaseKickMoveState");
        }
        Run(2f, () => Meters()[0] > 0);
        // Base 5 plus 5 for each of the three flips: 20.
        Assert.Equal(new[] { 20f, 0f }, Meters());
        Run(6f, () => Get<bool>(flip, "goingBack"));
        Assert.False(Get<bool>(flip, "performingMove"));
        NoErrors();
    }

    // Move Me: the key tapped at once, Morton's jump hits for double.
    [Fact]
    public void MortonsMoveMeHitsAtTheKey()
    {
        FriendlyEncounterMove move = Pick(Member<Move_Morton_MoveMe>("Morton", "Move Me", 10));
        Event(move, "PerformMoveMeEvent");
        TapPrompt(move);
        Event(move, "PerformMoveMeDamage");
        Assert.Equal(new[] { 20f, 0f }, Meters());
        Event(move, "EndMoveMe");
        Assert.True(Get<bool>(move, "goingBack"));
        NoErrors();
    }

    // Cord Slap: the cord aims at the target; the key tapped at once slaps it (for the base damage: the critical is set after the hit).
    [Fact]
    public void PhoneysCordSlapHitsAtTheKey()
    {
        FriendlyEncounterMove slap = Pick(Member<Move_Phoney_CordSlap>("Phoney", "Cord Slap", 10, (g, m) => Set(m, "cord", Node("Cord", g.transform).transform)));
        Event(slap, "InitiateCordSlapEvent");
        TapPrompt(slap);
        Assert.Equal(new[] { 10f, 0f }, Meters());
        Event(slap, "EndCableSlap");
        Assert.True(Get<bool>(slap, "goingBack"));
        NoErrors();
    }

    // Favor: four digits, each within 2.5 s; Phoney calls; Skewer drops in, says his line, hands out his gift (here each buff and
    // debuff is already there, so nothing is told), then flies at an enemy and explodes on all of them;
    // the turn then ends (the enemies, in Awkward Silence, pass theirs) and comes round to Friendo.
    [Fact]
    public void PhoneysFavorCallsSkewerWhoExplodesOnEveryEnemy()
    {
        FriendlyEncounterActor phoney = Turn(Member<Move_Phoney_Favor>("Phoney", "Favor", 5, (g, m) =>
        {
            Set(m, "movePosition", FriendlyEncounterMove.MOVE_POSITION.Custom);
            for (int i = 1; i <= 4; i++)
            {
                GameObject button = Node("Digit" + i, g.transform, typeof(SpriteRenderer));
                Text("Digit", button.transform);
                button.SetActive(false);
                Set(m, "button" + i, button);
            }
            Set(m, "phoneCallDialouge", new System.Collections.Generic.List<NPCMessage> { Line("Skewer? I need a favor.") });
            Set(m, "phoneKeySounds", Clips(4));
            GameObject skewer = Node("Skewer", null, typeof(SpriteRenderer), typeof(Animator), typeof(SphereCollider));
            skewer.AddComponent<Rigidbody>().useGravity = false;
            // A small collider, so Skewer touches only what it flies into.
            skewer.GetComponent<SphereCollider>().radius = 0.2f;
            Speaker(skewer).ReplaceDialouge(new System.Collections.Generic.List<NPCMessage> { Line("Here's a gift.") });
            SkewerFavor favor = skewer.AddComponent<SkewerFavor>();
            Sounds(favor);
            Set(favor, "gift", Node("Gift", skewer.transform, typeof(SpriteRenderer)));
            Set(favor, "explosionPrefab", Node("Explosion", null, typeof(ParticleSystem)));
            Set(m, "skewerPrefab", skewer);
        }, "Custom", false));
        // Every buff on each member and every debuff on each enemy, so Skewer's gift adds nothing
        // new and nothing is told.
        foreach (FriendlyEncounterActor f in Friends)
            foreach (MOD buff in new[] { MOD.Good_Vibes, MOD.Kudos, MOD.Muscle_Memory, MOD.Emotional_Barrier, MOD.Positive_Attitude })
                f.GetComponent<ModifierController>().ApplyModifier(buff, 0, true);
        foreach (EnemyEncounterActor e in Controller.GetAllEnemyActors())
            foreach (MOD debuff in new[] { MOD.Existential_Crisis, MOD.Awkward_Silence, MOD.Unconditional_Love, MOD.Insecure, MOD.Butterflies, MOD.Dumb_And_Dizzy })
            {
                e.GetComponent<ModifierController>().ApplyModifier(debuff, 0, true);
                // Each enemy's "lover" is Phoney, for the Unconditional Love applied to it.
                Set(e.GetComponent<ModifierController>(), "lover", phoney);
            }
        FriendlyEncounterMove call = phoney.specialAttack;
        Assert.True(Use(call));
        for (int i = 1; i <= 4; i++)
        {
            GameObject digit = Get<GameObject>(call, "button" + i);
            Run(1f, () => digit.activeSelf);
            Tap(Key(digit));
        }
        // The digits done, Phoney's NPC has started the phone call.
        Assert.True(phoney.GetComponent<NPC>().initiated);
        ReadAll();
        Run(4f, () => Talking());
        SkewerFavor skewer = UnityEngine.Object.FindObjectOfType<SkewerFavor>();
        Assert.True(skewer.GetComponent<NPC>().initiated);
        ReadAll();
        Run(10f, () => Meters()[0] > 0);
        // The explosion hits both enemies for the same damage.
        Assert.True(Meters()[0] > 0 && Meters()[0] == Meters()[1]);
        // Up to 8 rounds of reading whatever is said, until Friendo's menu opens.
        for (int i = 0; i < 8 && !MenuOpen(Friends[0]); i++)
        {
            ReadAll();
            Run(2f, () => Talking() || MenuOpen(Friends[0]));
        }
        Assert.True(MenuOpen(Friends[0]));
        NoErrors();
    }

    // A list of one of Grin's events (their class is the game's own, not seen from here), its fields set.
    static object Events(Type owner, string field, params (string, object)[] fields)
    {
        // The private instance field's type, a generic list; one element of its item type is made
        // and its public fields set by name.
        Type type = owner.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType;
        System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
        object e = Activator.CreateInstance(type.GetGenericArguments()[0]);
        foreach (var (name, value) in fields) e.GetType().GetField(name).SetValue(e, value);
        list.Add(e);
        return list;
    }

    // Sweet Talk: Grin's line stops at its "*" while the move bar runs; its key stopped at BAD says the bad word (10, and the
    // Insecure it gives makes it 15), at GOOD the good one (12), at PERFECT the perfect one (20); both of those also give
    // Unconditional Love or Butterflies. The line then goes on and the move ends.
    [Theory]
    [InlineData(MoveBar.Section.BAD, "You look grumpy, truly.", 15f, MOD.Insecure)]
    [InlineData(MoveBar.Section.GOOD, "You look nice, truly.", 12f, MOD.Butterflies)]
    [InlineData(MoveBar.Section.PERFECT, "You look radiant, truly.", 20f, MOD.Butterflies)]
    public void GrinsSweetTalkSaysTheWordTheBarStopsAt(MoveBar.Section section, string said, float damage, MOD given)
    {
        NPCMessage line = Line("You look *, truly.");
        line.readSpeed = 0.1f;
        FriendlyEncounterMove talk = Pick(Member<Move_Grin_SweetTalk>("Grin", "Sweet Talk", 10, (g, m) =>
        {
            Set(m, "complimentLines", Events(typeof(Move_Grin_SweetTalk), "complimentLines", ("compliment", new System.Collections.Generic.List<NPCMessage> { line }),
                ("badWord", "grumpy"), ("goodWord", "nice"), ("perfectWord", "radiant")));
            Set(m, "complimentMsgBox", g.GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>());
            GameObject bar = Node("MoveBar", g.transform, typeof(AudioSource));
            Node("Line", bar.transform);
            Set(bar.AddComponent<MoveBar>(), "lineSpeed", 2f);
            Sounds(bar.GetComponent<MoveBar>());
            bar.SetActive(false);
            Set(m, "lineBar", bar);
        }, "Custom"));
        GameObject prompt = Get<GameObject>(talk, "buttonBox");
        Run(5f, () => prompt.activeSelf);
        MoveBar moveBar = Get<GameObject>(talk, "lineBar").GetComponent<MoveBar>();
        Assert.True(moveBar.gameObject.activeSelf);
        // Steps of 5 ms, at most 2000 (10 s), until the bar is in the wanted section.
        for (int i = 0; i < 2000 && moveBar.GetSection() != section; i++) Host.Step(0.005f);
        Host.Press(Key(prompt));
        // The key is held for only 0.0001 s so the bar cannot leave the section while it is
        // pressed.
        Host.Step(0.0001f);
        Host.Release(Key(prompt));
        Assert.False(moveBar.gameObject.activeSelf);
        MessageBox box = Get<MessageBox>(talk, "complimentMsgBox");
        Run(5f, () => box.GetCurrentString() == said);
        Assert.Equal(said, box.GetCurrentString());
        ReadAll();
        Assert.Equal(new[] { damage, 0f }, Meters());
        ModifierController target = Controller.enemyTeamFront[0].GetComponent<ModifierController>();
        // BAD must give Insecure; GOOD and PERFECT give Butterflies or Unconditional Love.
        Assert.True(target.CheckModifier(given) || section != MoveBar.Section.BAD && target.CheckModifier(MOD.Unconditional_Love));
        Assert.True(Get<bool>(talk, "goingBack"));
        NoErrors();
    }

    // Wingman: once Grin has said his line, the key tapped a second later hits for 5 to 13.
    [Fact]
    public void GrinsWingmanHitsForFiveToThirteen()
    {
        FriendlyEncounterMove wingman = Pick(Member<Move_Grin_Wingman>("Grin", "Wingman", 10, (g, m) =>
            Set(m, "wingmanEvents", Events(typeof(Move_Grin_Wingman), "wingmanEvents", ("compliment", "[PLAYER] is great.")))));
        Run(1f, () => Holds(Clip(wingman), "move_wingman_intro"));
        Event(wingman, "PerformWingmanPlayerEvent");
        Run(1f);
        TapPrompt(wingman);
        Assert.True(Holds(Clip(wingman), "move_wingman_succeed"));
        // Between 5 and 13, both ends included.
        Assert.InRange(Meters()[0], 5f, 13f);
        Event(wingman, "EndWingman");
        Assert.True(Get<bool>(wingman, "goingBack"));
        NoErrors();
    }

    // Dead Gwandma: time slows, a letter shows over each enemy; typing them marks the enemies, and once all are marked grandma
    // flies through each (15 % Insecure, which makes the hit 15); she comes back and the move ends.
    [Fact]
    public void LloydsDeadGwandmaHitsTheEnemiesWhoseLettersWereTyped()
    {
        FriendlyEncounterMove gwandma = Pick(Member<Move_Lloyd_DeadGwandma>("Lloyd", "Dead Gwandma", 10, (g, m) =>
        {
            Set(m, "gwandmaSpawnParent", g.transform);
            GameObject grandma = Projectile<DeadGwandmaProjectile>("Gwandma");
            grandma.AddComponent<SpriteRenderer>();
            grandma.AddComponent<CharacterSpriteInterpolater>();
            Sounds(grandma.GetComponent<DeadGwandmaProjectile>());
            Set(m, "gwandmaProjectile", grandma);
            GameObject button = Node("Letter", null, typeof(SpriteRenderer));
            Text("Key", button.transform);
            Set(m, "buttonPrefab", button);
            Set(m, "blackBack", Node("Black", g.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        }, "Custom"));
        Event(gwandma, "LaunchGrandma");
        Run(1f, () => Get<bool>(gwandma, "buttonsReady"));
        // Time runs at a quarter or less while the letters are shown; after the move it is back to
        // 1.
        Assert.True(Time.timeScale <= 0.25f);
        // The keys are copied first, so the dictionary may change while letters are tapped;
        // letters already destroyed read as null and are skipped.
        foreach (GameObject letter in Get<System.Collections.Generic.Dictionary<GameObject, EnemyEncounterActor>>(gwandma, "buttonTargets").Keys.ToList())
            if (letter != null) Tap(Key(letter));
        Assert.True(Get<bool>(gwandma, "attacking"));
        Run(4f, () => Holds(Clip(gwandma), "move_dead gwandma_end"));
        Assert.True(Holds(Clip(gwandma), "move_dead gwandma_end"));
        foreach (EnemyEncounterActor enemy in Controller.GetAllEnemyActors())
            Assert.Equal(enemy.GetComponent<ModifierController>().CheckModifier(MOD.Insecure) ? 15f : 10f, enemy.GetHealth());
        Assert.Equal(1f, Time.timeScale);
        Event(gwandma, "EndDeadGwandma");
        Assert.True(Get<bool>(gwandma, "goingBack"));
        NoErrors();
    }

    // Poetry Slam: each verse box flies at the target when Lloyd's key (D) is pressed; three boxes end the move (once, even with
    // Lloyd home at once), and the turn goes on to the enemies and back to Friendo.
    [Fact]
    public void LloydsPoetrySlamLaunchesThreeBoxesAndEndsTheTurnOnce()
    {
        FriendlyEncounterMove slam = Pick(Member<Move_Lloyd_PoetrySlam>("Lloyd", "Poetry Slam", 10, (g, m) =>
        {
            Set(m, "movePosition", FriendlyEncounterMove.MOVE_POSITION.Friendly);
            Set(m, "poetryBoxParent", g.transform);
            GameObject box = Node("PoetryBox", null, typeof(SpriteRenderer));
            Text("Verse", box.transform);
            Set(box.AddComponent<PoetrySlamBox>(), "verses", new[] { "Roses", "Violets", "Sugar" });
            Set(m, "poetryBoxPrefab", box);
        }, "Custom"));
        for (int i = 0; i < 3; i++)
        {
            Run(1f, () => UnityEngine.Object.FindObjectsOfType<PoetrySlamBox>().Any(b => !Get<bool>(b, "launched")));
            // D is Lloyd's key for every box.
            Tap(KeyCode.D);
        }
        // Three boxes of 10: 30 on the target.
        Run(2f, () => Meters()[0] == 30f);
        Assert.Equal(new[] { 30f, 0f }, Meters());
        foreach (EnemyEncounterActor enemy in Controller.GetAllEnemyActors())
        {
            Assert.True(Swings(enemy, seconds: 5f));
            Hit(enemy);
        }
        Run(4f, () => MenuOpen(Friends[0]));
        Assert.True(MenuOpen(Friends[0]));
        NoErrors();
    }
}
