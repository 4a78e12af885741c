/*
 * Checks three 2.5D world pieces in the party scene. The first is the environment fader, which
 * lowers sprite alpha in front of the camera and inside fade areas. The second is the bean village
 * house and baby bean spawner, whose state follows the save. The third is Tortley's glitch chase
 * and his house glitch. The helper builders set serialized fields by name and step or run the game
 * so start-up logic has happened, then return the parts the tests assert on. The tests seed the
 * save through Enter's first callback, then hold keys to move the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;
using static WorldScene;

// Jobs 13-15 of the 2.5D world: environment fading, the bean village, Tortley's glitch.
public class WorldSightTests
{
    // The environment fader: a box before the camera that meets the environment's sprites.
    static EnvironmentFader Fader()
    {
        // A child of the main camera, so the box moves with it. The Rigidbody without gravity lets
        // Unity report this collider's contacts with the scene's static colliders.
        GameObject g = Thing("EnvironmentFader", Vector3.zero, Camera.main.transform);
        Solid(g, new Vector3(2f, 4f, 10f));
        g.AddComponent<Rigidbody>().useGravity = false;
        // Speeds and distance bounds are set as the scene holds them. One frame lets it become the
        // static EnvironmentFader.fader, which the chase test reads later.
        EnvironmentFader fader = Add<EnvironmentFader>(g, "fadeSpeed", 5f, "defadeSpeed", 2f, "maxPlayerDistance", 3f, "minPlayerDistance", 1f);
        Host.Step(Game.Frame);
        return fader;
    }

    [Fact]
    public void SpritesFadeByTheirDistanceFromTheCameraAndAnAreaFadesWhileThePlayerIsInIt()
    {
        Enter();
        EnvironmentFader fader = Fader();
        // Tagged Environment and given a small solid box so the fader's collider meets it; after
        // 0.2 s its alpha is expected at 0.5.
        GameObject tree = Thing("Tree", new Vector3(0f, 0.65f, 3.75f));
        tree.tag = "Environment";
        SpriteRenderer treeSprite = tree.AddComponent<SpriteRenderer>();
        Solid(tree, new Vector3(0.5f, 0.5f, 0.5f));
        SpriteRenderer roof = Thing("Roof", new Vector3(3f, 3f, 0f)).AddComponent<SpriteRenderer>();
        GameObject house = Thing("House", new Vector3(2.5f, 0.65f, 0f));
        Solid(house, new Vector3(2f, 2f, 2f), true);
        // With specificOnly and one roof sprite, entering the house trigger should fade only the
        // roof to 0.25, and leaving should bring it back to 1 or above.
        Add<EnvironmentFadeArea>(house, "environmentFader", fader, "areaSprites", new List<SpriteRenderer> { roof }, "alpha", 0.25f, "specificOnly", true);
        Game.Run(0.2f);
        Assert.Equal(0.5f, treeSprite.color.a, 3);

        // Walking right for 0.5 s carries the player into the house trigger at x 2.5; walking left
        // for as long takes it out again.
        Hold(KeyCode.D, 0.5f);
        Game.Run(1f);
        Assert.Equal(0.25f, roof.color.a, 2);
        Hold(KeyCode.A, 0.5f);
        Game.Run(0.5f);
        Assert.True(roof.color.a >= 1f);
        Assert.Empty(Host.Errors);
    }

    // The bean village: the house as the quest left it (children 0 pears stolen, 1 quest skipped, 2 quest done) and the baby
    // bean spawner (children 0 the babies, 1 the holes) that runs unless Bean is in the party.
    static GameObject Village(out BabyBeanSpawnerV2 spawner)
    {
        // A template the spawner copies; each baby has a SpriteRenderer so flipX can be checked.
        GameObject prefab = Host.Prefab(() =>
        {
            GameObject baby = new GameObject("BabyBean");
            baby.AddComponent<SpriteRenderer>();
            baby.AddComponent<BabyBeanControllerV2>();
            return baby;
        });
        Darkness();
        GameObject spawnerObject = Thing("BabyBeans", Vector3.zero);
        Thing("Babies", Vector3.zero, spawnerObject.transform);
        Transform holes = Thing("Holes", Vector3.zero, spawnerObject.transform).transform;
        // Two holes on z 6, four units apart. Babies run between them, so a baby's z stays 6 while
        // its x changes.
        Thing("Hole", new Vector3(4f, 0f, 6f), holes);
        Thing("Hole", new Vector3(8f, 0f, 6f), holes);
        spawner = Add<BabyBeanSpawnerV2>(spawnerObject, "babyBeanPrefab", prefab, "minSpawnTime", 0.3f, "maxSpawnTime", 0.5f);
        // The house starts inactive and is switched on only after its children, room controller
        // and spawner list are set, so everything is in place when it wakes.
        GameObject house = Thing("BeanHouse", Vector3.zero, null, false);
        foreach (string h in new[] { "StolenPears", "SkippedQuest", "CompletedQuest" }) Thing(h, Vector3.zero, house.transform);
        Add<CameraController>(house, "is2_5D", true);
        Add<BeanHouseController>(house, "beanSpawners", new List<GameObject> { spawnerObject });
        house.SetActive(true);
        Game.Run(0.1f);
        return house;
    }

    [Fact]
    public void BabyBeansRunBetweenTheHolesOfTheVillage()
    {
        Enter();
        new GameObject("Music", typeof(AudioSource)).AddComponent<MusicController>();
        BabyBeanSpawnerV2 spawner;
        Village(out spawner);
        Transform babies = spawner.transform.GetChild(0);
        Game.Run(0.6f);
        Transform baby = babies.GetChild(0);
        float x = baby.position.x;
        Assert.Equal(6f, baby.position.z);
        Game.Run(0.1f);
        Assert.NotEqual(x, baby.position.x);
        // flipX is expected true exactly when the baby moved toward smaller x.
        Assert.Equal(baby.position.x < x, baby.GetComponent<SpriteRenderer>().flipX);
        Game.Run(1.2f);
        // Unity's overloaded == reports a destroyed object as null; the baby is expected gone once
        // it reaches its hole.
        Assert.True(baby == null);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Cases: an empty save shows child 1 (skipped quest). Bean in the party also shows child 1 but
    /// stops the spawner. AFriendInHighPlaces = 2 shows child 2 (done). Pears in the equipment show
    /// child 0 (stolen) and save StolePears as 1.
    /// </summary>
    [Theory]
    [InlineData("", 1, true)]
    [InlineData("Bean", 1, false)]
    [InlineData("AFriendInHighPlaces", 2, true)]
    [InlineData("Pears", 0, true)]
    public void TheBeanHouseShowsHowTheQuestWentAndBabiesRunUnlessBeanIsWithYou(string save, int shown, bool running)
    {
        Enter(() =>
        {
            if (save == "Bean") ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.BEAN);
            if (save == "AFriendInHighPlaces") ZPlayerPrefs.SetInt("AFriendInHighPlaces", 2);
            // PartyEquipment is saved as a string holding the enum's integer value.
            if (save == "Pears") ZPlayerPrefs.SetString("PartyEquipment", "" + (int)EquipmentManager.EquipmentList.CanOfPears);
        });
        new GameObject("Music", typeof(AudioSource)).AddComponent<MusicController>();
        BabyBeanSpawnerV2 spawner;
        GameObject house = Village(out spawner);
        // Only the shown child is active; for shown = 2 the expected flags are false, false, true.
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == shown), house.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.Equal(running, spawner.gameObject.activeSelf);
        Assert.Equal(save == "Pears" ? 1 : 0, ZPlayerPrefs.GetInt("StolePears"));
    }

    // Tortley standing at the player's north, his glitch (child 1), what he shakes, the world in colour and in black and white.
    static TortleyGlitchNPC Tortley(bool chase, out NPC glitchTalk, out GameObject bw)
    {
        // The camera glitch and a fresh fader are both expected to change during the chase: the
        // fader's box goes off in black and white and comes back on afterwards.
        Camera.main.gameObject.AddComponent<Kino.AnalogGlitch>();
        Fader();
        GameObject shell = Thing("Shell", Vector3.zero, Player.transform);
        shell.AddComponent<SpriteRenderer>();
        shell.AddComponent<CharacterSpriteInterpolater>();
        GameObject colour = Thing("World", Vector3.zero);
        bw = Thing("WorldBW", Vector3.zero, null, false);
        GameObject spook = Thing("BlackSpook", Vector3.zero, null, false);
        // Tortley sits at z 1.5 inside Porch, inside TortleyHouse, inside the colour World, and
        // stays inactive until every field is set; tortley.transform.parent.parent reaches the
        // house.
        GameObject g = Thing("Tortley", new Vector3(0f, 0f, 1.5f), Thing("Porch", Vector3.zero, Thing("TortleyHouse", Vector3.zero, colour.transform).transform).transform, false);
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<Animator>();
        g.AddComponent<AudioSource>().clip = DialogueScene.Blank("Chase");
        Thing("Shadow", g.transform.position, g.transform);
        GameObject split = Thing("Glitch", g.transform.position, g.transform);
        split.AddComponent<SpriteRenderer>();
        split.AddComponent<SplitGlitch>();
        // His base line first, then one customizer chain.
        Npc(g, Line("..."));
        Customizer(g, "Don't go.");
        GameObject sign = Thing("Sign", new Vector3(1f, 0f, 1.5f));
        NPC noGlitch = Npc(Thing("NoGlitch", Vector3.zero, null, false), Line("He's gone."));
        GameObject after = Thing("TortleyBW", Vector3.zero, bw.transform);
        glitchTalk = Npc(after, Line("Where are we?"));
        // Where the disable event places the player, both party members and the companion when the
        // world returns; the chase test checks the player and the companion.
        TortleyGlitchDisable disable = Add<TortleyGlitchDisable>(after, "glitchShakers", new List<ObjectShaker>(), "blackSpook", spook, "coloredWorld", colour, "blackWhiteWorld", bw,
            "playerReturnPos", new Vector3(0f, 0f, -1f), "partyMemberAPos", new Vector3(-1f, 0f, -1f), "partyMemberBPos", new Vector3(-2f, 0f, -1f), "companionPos", new Vector3(1f, 0f, -1f));
        // Appended after 'Where are we?', so the disable event runs once that line is read.
        glitchTalk.GetDialogue().Add(Line("", disable));
        TortleyGlitchNPC tortley = Add<TortleyGlitchNPC>(g, "shakeables", new[] { sign.AddComponent<ObjectShaker>() }, "noGlitchResponse", noGlitch, "chaseDistance", 3f, "chaseStates", 4,
            "canChase", chase, "blackSpook", spook, "glitchNPC", glitchTalk, "original", colour, "blackAndWhite", bw);
        g.SetActive(true);
        Game.Run(0.1f);
        return tortley;
    }

    [Fact]
    public void AfterTortleysEventWalkingAwayStartsAChaseIntoBlackAndWhiteAndTheDisableEventRestoresTheWorld()
    {
        Enter(() => ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.GRIN));
        Dog();
        NPC glitchTalk;
        GameObject bw;
        TortleyGlitchNPC tortley = Tortley(true, out glitchTalk, out bw);
        // Walking left for 1.2 s takes the player away from Tortley. The test then expects a walk
        // speed of 2 and his NPC disabled. A second later it expects the black-and-white world on,
        // him hidden and the camera orthographic.
        Hold(KeyCode.A, 1.2f);
        Assert.Equal(2f, Player.GetWalkSpeed());
        Assert.False(tortley.GetComponent<NPC>().enabled);
        Game.Run(1f);
        Assert.True(bw.activeSelf);
        Assert.False(tortley.gameObject.activeSelf);
        Assert.True(Camera.main.orthographic);
        Assert.False(EnvironmentFader.fader.GetComponent<BoxCollider>().enabled);
        Assert.Equal("Where are we?", Say(BoxOf(glitchTalk)));
        // Reading the line runs the disable event. 0.2 s later the colour world, perspective
        // camera, fader box and return positions are all expected back.
        Game.Run(0.2f);
        Assert.False(bw.activeSelf);
        Assert.True(GameObject.Find("World").activeSelf);
        Assert.False(Camera.main.orthographic);
        Assert.True(EnvironmentFader.fader.GetComponent<BoxCollider>().enabled);
        Assert.Equal(new Vector3(0f, 0f, -1f), Player.transform.localPosition);
        Assert.Equal(new Vector3(1f, 0f, -1f), CompanionFollower.follower.transform.localPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WalkingAwayFromTortleyBeforeHisEventEndsTheGlitchForGoodAndHisHouseGlitchGoesWhenNear()
    {
        Enter();
        NPC glitchTalk;
        GameObject bw;
        TortleyGlitchNPC tortley = Tortley(false, out glitchTalk, out bw);
        // Porch's parent, TortleyHouse, kept so the test can check that it is destroyed after the
        // walk-away.
        Transform house = tortley.transform.parent.parent;
        Hold(KeyCode.A, 0.6f);
        // Without the chase, leaving is expected to save TortleyGlitch and Buddy_Points as 2 and
        // show the no-glitch NPC; about 3 s later the house should be gone.
        Assert.Equal(2, ZPlayerPrefs.GetInt("TortleyGlitch"));
        Assert.Equal(2, ZPlayerPrefs.GetInt("Buddy_Points"));
        Assert.True(GameObject.Find("NoGlitch") != null);
        Game.Run(3.1f);
        Assert.True(house == null);

        GameObject glitchedHouse = Thing("GlitchedHouse", new Vector3(0f, 0f, 0f));
        SplitGlitch split = Thing("Glitch", Vector3.zero, glitchedHouse.transform).AddComponent<SplitGlitch>();
        split.gameObject.AddComponent<SpriteRenderer>();
        split.enabled = false;
        // The test expects the house's split glitch to turn on within 0.2 s. Once the 0.5 s
        // glitchTimer has run out, the house should hide and TortleyHouseGlitch should save as 1.
        Add<TortleyHouseGlitch>(glitchedHouse, "glitchTimer", 0.5f, "countdownDistance", 5f, "removeDistance", 0.5f);
        Game.Run(0.2f);
        Assert.True(split.enabled);
        Assert.True(glitchedHouse.activeSelf);
        Game.Run(0.5f);
        Assert.False(glitchedHouse.activeSelf);
        Assert.Equal(1, ZPlayerPrefs.GetInt("TortleyHouseGlitch"));
    }
}
