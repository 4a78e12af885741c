/*
 * Checks small 2D NPC behaviours in a loaded dialogue scene: a drum that counts hits toward an
 * achievement, an event that lets dialogue go on, a joke teller and a beeping robot, and a baby
 * bean spawner with a help timer. Each test builds its NPCs in Load's callback and gives them
 * lines through Say, with events made by Do. It then presses keys or runs game time before
 * checking text and components, and most tests also check that the player is not left frozen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;

public class WorldSmallNpcTests
{
    /// <summary>
    /// One full hit: Space starts the drum's dialogue, whose 'Bong!' is checked while it types, and
    /// a second Space moves on to the event line.
    /// </summary>
    static void Hit(NPC drum)
    {
        Press(KeyCode.Space);
        Assert.Equal("Bong!", Typed(drum.MessageBoxObject.GetComponent<MessageBox>()));
        Press(KeyCode.Space);
    }

    // The drum hit twenty times: a note rising from each hit (gone after 8 s) and, at the 20th, the achievement.
    [Fact]
    public void TheTwentiethDrumHitUnlocksTheAchievement()
    {
        NPC drum = null;
        Load(() =>
        {
            drum = Npc("Drum");
            // The note template copied on each hit, with a rise speed of 1.
            GameObject note = Host.Prefab(() => new GameObject("Note", typeof(SpriteRenderer), typeof(MusicNote)));
            BootScene.Set(note.GetComponent<MusicNote>(), "moveSpeed", 1f);
            Say(drum, Line("Bong!"), Do<Event_Drum>(drum, ("musicalNote", note), ("drumSound", Blank("Drum"))));
        });

        // Nineteen hits leave the achievement locked and the twentieth unlocks it, so the count
        // has to carry across separate conversations.
        for (int i = 0; i < 19; i++) Hit(drum);
        Assert.False(SteamAchievementUnlock.unlocked.Contains(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED));
        Hit(drum);
        Assert.True(SteamAchievementUnlock.unlocked.Contains(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED));
        MusicNote[] notes = drum.GetComponentsInChildren<MusicNote>();
        // Children come in creation order, so the first note has risen longer and sits higher than
        // the last.
        Assert.True(notes[0].transform.localPosition.y > notes.Last().transform.localPosition.y);
        Assert.True(drum.GetComponent<AudioSource>().isPlaying);
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }

    // A bean's event ends, so its dialogue goes on to the next line.
    [Fact]
    public void ABeansEventLetsItsDialogueGoOn()
    {
        NPC bean = null;
        Load(() =>
        {
            bean = Npc("Bean");
            Say(bean, Line("Hop?"), Do<BeanController>(bean), Line("Hop!"));
        });
        Press(KeyCode.Space);
        Assert.Equal(new[] { "Hop?", "Hop!" }, ReadAll(bean.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.False(Player2D.player.Frozen());
    }

    // Crank tells his jokes in turn, round again after the last; Botley answers in one to three lines of beeps and boops.
    [Fact]
    public void CrankTellsHisJokesInTurnAndBotleyBeeps()
    {
        NPC crank = null, botley = null;
        Load(() =>
        {
            crank = Npc("Crank");
            // The jokes are read in turn and wrap around, so the third talk gives the first joke
            // again.
            Say(crank, Line("Joke?"), Do<CrankController_2D>(crank, ("jokes", new System.Collections.Generic.List<NpcDialougeChain> { Chain(Line("Knock knock.")), Chain(Line("Why the bean?")) })));
            crank.gameObject.AddComponent<NPCDialougeCustomizer>().dialougeList = new System.Collections.Generic.List<NpcDialougeChain> { Chain(crank.GetDialogue().ToArray()) };
            botley = Npc("Botley", new Vector3(0.35f, 0f, 0f));
            Say(botley, Line("Hi."), Do<BotleyController_2D>(botley));
        });
        MessageBox box = crank.MessageBoxObject.GetComponent<MessageBox>();

        foreach (string joke in new[] { "Knock knock.", "Why the bean?", "Knock knock." })
        {
            Press(KeyCode.Space);
            Assert.Equal(new[] { "Joke?", joke }, ReadAll(box));
        }
        Press(KeyCode.RightArrow);
        Press(KeyCode.Space);
        // Skips 'Hi.'; each line that follows should hold two to five beep or boop words.
        var beeps = ReadAll(botley.MessageBoxObject.GetComponent<MessageBox>()).Skip(1).ToList();
        Assert.InRange(beeps.Count, 1, 3);
        Assert.All(beeps, l => Assert.Matches("^((beep|boop) ?){2,5}$", l));
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }

    // Baby beans come out of one hole and run to another, where they go; the kids call out by themselves now and then.
    [Fact]
    public void BabyBeansRunHoleToHoleAndKidsCallOut()
    {
        BabyBeanSpawner spawner = null;
        NPC kid = null;
        Load(() =>
        {
            spawner = new GameObject("Beans").AddComponent<BabyBeanSpawner>();
            // Four holes at x 0, 1, 2 and 3. At moveSpeed 20, the widest gap of 3 takes 0.15 s,
            // inside the 0.3 s the test waits.
            for (int i = 0; i < 4; i++) new GameObject("Hole").transform.SetParent(spawner.transform, false);
            for (int i = 0; i < 4; i++) spawner.transform.GetChild(i).localPosition = new Vector3(i, 0f, 0f);
            GameObject bean = Host.Prefab(() => new GameObject("BabyBean", typeof(SpriteRenderer), typeof(AudioSource), typeof(BabyBeanController)));
            BootScene.Set(bean.GetComponent<BabyBeanController>(), "moveSpeed", 20f);
            // Minimum and maximum spawn time are both 0.5, so the first baby exists once 0.5 s has
            // run.
            foreach (var f in new (string, object)[] { ("BabyBean", bean), ("minSpawnTime", 0.5f), ("maxSpawnTime", 0.5f) })
                BootScene.Set(spawner, f.Item1, f.Item2);
            GameObject kids = new GameObject("Kids");
            // Kids starts inactive so the kid and the help timer are both in place when it is
            // switched on.
            kids.SetActive(false);
            kid = Npc("Kid", new Vector3(5f, 0f, 0f));
            // ignoreFreeze lets the kid start talking by itself; 8.5 s of game time are given for
            // the timer to do so.
            kid.ignoreFreeze = true;
            kid.transform.SetParent(kids.transform, true);
            Say(kid, Line("Help!"));
            kids.AddComponent<NPCHelpTimer>();
            kids.SetActive(true);
        });

        Game.Run(0.5f);
        BabyBeanController baby = spawner.GetComponentInChildren<BabyBeanController>();
        Assert.NotNull(baby);
        Game.Run(0.3f);
        Assert.True(baby == null);
        Game.Run(8.5f);
        Assert.True(kid.initiated);
        AssertNoErrors();
    }
}
