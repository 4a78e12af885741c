/*
 * Each test builds the NPC's lines inside a Load or Load25D callback, seeds prefs in the save
 * callback, then presses keys and reads the message box. Ask gives the input box four response
 * chains whose only lines are R0 to R3, so the line read back shows which index the answer picked.
 * Response, Naming and Birthday wrap the common talks. Response returns that picked line, Naming
 * pads a talk with filler lines at known indexes for the naming events to rewrite, and Birthday
 * returns every line Numbley says.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static ChoiceScene;
using static DialogueScene;

// Jobs 1-6: a line asks the player to pick Yes or No in the decision box, or to type an answer in the input box; the answer
// decides what the NPC says next.
public class ChoiceTests
{
    /// <summary>
    /// Walks a prompt from the first Space to the chosen chain, checking the decision box, the
    /// message box and the sound.
    /// </summary>
    [Fact]
    public void PickingNoGoesOnIntoChainB()
    {
        NPC npc = null;
        Player2DDecisionBox decision = null;
        Load(() =>
        {
            npc = Npc();
            decision = DecisionBox();
            Say(npc, Line("Want a pear?"), Prompt(npc, decision, Chain(Line("Here you go.")), Chain(Line("Suit yourself."))));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        TextMesh yes = decision.transform.GetChild(0).GetComponent<TextMesh>(), no = decision.transform.GetChild(1).GetComponent<TextMesh>();
        // The first Space opens the talk on the question line.
        Press(KeyCode.Space);
        Assert.Equal("Want a pear?", Typed(box));

        // The Space that pages onto the prompt does not also choose: the box first updates the next frame.
        Press(KeyCode.Space);
        Assert.True(decision.gameObject.activeSelf);
        // Yes is selected first: the selected option is marked with '>' and the other is padded
        // with a space.
        Assert.Equal((">Yes", " No"), (yes.text, no.text));
        Assert.Equal("Want a pear?", Shown(box).text.TrimEnd());
        // While the choice is up, the message box stays open and waiting, but its component is
        // disabled.
        Assert.True(Open(box) && Waiting(box));
        Assert.False(box.enabled);

        // S moves the selection to No and plays the move sound through the box's AudioSource.
        Press(KeyCode.S);
        Assert.Equal((" Yes", ">No"), (yes.text, no.text));
        Assert.True(decision.GetComponent<AudioSource>().isPlaying);
        Press(KeyCode.Space);
        Assert.False(decision.gameObject.activeSelf);
        // Only chain B follows; chain A is never read.
        Assert.Equal(new[] { "Suit yourself." }, ReadAll(box));
        AssertNoErrors();
    }

    // The chain picked is inserted after the prompt or added at the end of the talk; W or Up moves back to Yes.
    [Theory]
    [InlineData(false, "S", "Bye. | Suit yourself.")]
    [InlineData(true, "DownArrow", "Suit yourself. | Bye.")]
    [InlineData(false, "S W", "Bye. | Here you go.")]
    [InlineData(true, "DownArrow UpArrow", "Here you go. | Bye.")]
    public void TheChainPickedIsInsertedOrAdded(bool insert, string keys, string lines)
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            Player2DDecisionBox decision = DecisionBox();
            // insertA and insertB take the same value, so both choices are either inserted after
            // the prompt or added after "Bye.".
            Say(npc, Line("Want a pear?"), Prompt(npc, decision, Chain(Line("Here you go.")), Chain(Line("Suit yourself.")), ("insertA", insert), ("insertB", insert)), Line("Bye."));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        Press(KeyCode.Space);
        Typed(box);
        Press(KeyCode.Space);
        // The keys are split on spaces and parsed as KeyCode names, so "S W" presses S and then W,
        // ending back on Yes.
        foreach (string key in keys.Split()) Press((KeyCode)Enum.Parse(typeof(KeyCode), key));
        Press(KeyCode.Space);
        // With insert false the chosen line comes after "Bye."; with true it comes before it.
        Assert.Equal(lines, string.Join(" | ", ReadAll(box)));
    }

    [Fact]
    public void TypingAnAnswerShowsItAndGoesOn()
    {
        NPC npc = null;
        Load25D(() =>
        {
            npc = Npc();
            // A single response chain replaces Ask's four, so any answer reaches the line with
            // [PLAYER], which is filled with the saved name Ness.
            Say(npc, Line("Do you like it?"), Ask(npc, "YesNo", ("responses", new List<NpcDialougeChain> { Chain(Line("Yay, [PLAYER]!")) })));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        Talk(npc);
        Assert.True(AnswerBox.activeSelf);
        // The name plate (Container > NameTag > Plate > Name) shows the player's saved name
        // upper-cased.
        Assert.Equal("NESS", AnswerBox.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMesh>().text);
        // The portrait's interpolation is expected at 0.25, equal to the 5 of 20 health Load25D
        // saves.
        Assert.Equal(0.25f, AnswerBox.transform.GetChild(0).GetChild(2).GetComponent<CharacterSpriteInterpolater>().GetInterpolation());

        // Typing "yess" and deleting one letter leaves "yes"; the caret line pads one space per
        // typed letter before '|'.
        Type("yess");
        Press(KeyCode.Backspace);
        Assert.Equal(("yes", "   |"), (Typing.text, Caret.text));
        bool shown = Caret.gameObject.activeSelf;
        // The caret blinks: its active state is expected to flip within a quarter second.
        Game.Run(0.25f);
        Assert.NotEqual(shown, Caret.gameObject.activeSelf);
        // The message box stays closed while the player types.
        Assert.False(Open(box));

        Press(KeyCode.Return);
        Assert.False(AnswerBox.activeSelf);
        // After Return the box is hidden and its InputBox component is gone.
        Assert.Null(AnswerBox.GetComponent<InputBox>());
        Assert.Equal("Yay, Ness!", Typed(box));
        AssertNoErrors();
    }

    // The line after the typed answer, with the input event's answers (if given) on the input box line.
    static string Response(string inputEvent, string typed, params (string, object)[] fields)
    {
        NPC npc = null;
        Load25D(() =>
        {
            npc = Npc();
            // fields are added after Ask's own fields.
            Say(npc, Line("Well?"), Ask(npc, inputEvent, fields), Line("Bye."));
        });
        Talk(npc);
        Answer(typed);
        return Typed(npc.MessageBoxObject.GetComponent<MessageBox>());
    }

    /// <summary>
    /// Yes-like replies pick R0, no-like replies R1, and anything else R2, regardless of case,
    /// punctuation or extra words around them.
    /// </summary>
    [Theory]
    [InlineData("Yes!", "R0")]
    [InlineData("nah", "R1")]
    [InlineData("purple", "R2")]
    [InlineData("of course", "R0")]
    [InlineData("Not really...", "R1")]
    [InlineData("uh uh", "R1")]
    [InlineData("i guess so", "R0")]
    [InlineData("of course i do", "R0")]
    [InlineData("not really, thanks", "R1")]
    public void YesNoAnswersPickYesNoOrOther(string typed, string response)
    {
        Assert.Equal(response, Response("YesNo", typed));
        AssertNoErrors();
    }

    /// <summary>
    /// Specific picks R0 when a listed answer appears anywhere in the text in any case, R1
    /// otherwise, and R0 for any text when the list is empty. AnswerResponsePair picks the index of
    /// the matched answer ("fig" is third, so R2), or the index after the list (R3) when nothing
    /// matches; an empty list gives R0.
    /// </summary>
    [Theory]
    [InlineData("Specific", new[] { "pear", "plum" }, "a PLUM please", "R0")]
    [InlineData("Specific", new[] { "pear", "plum" }, "apple", "R1")]
    [InlineData("Specific", new string[0], "anything", "R0")]
    [InlineData("AnswerResponsePair", new[] { "pear", "plum", "fig" }, "fig!", "R2")]
    [InlineData("AnswerResponsePair", new[] { "pear", "plum", "fig" }, "apple", "R3")]
    [InlineData("AnswerResponsePair", new string[0], "anything", "R0")]
    public void SpecificAndPairedAnswersPickTheirResponses(string inputEvent, string[] answers, string typed, string response)
    {
        Assert.Equal(response, Response(inputEvent, typed, ("specificAnswers", answers)));
    }

    /// <summary>
    /// A listed number anywhere in the text picks R0, any other number R1, and text with no number
    /// R2; with an empty list every number is "other".
    /// </summary>
    [Theory]
    [InlineData(new[] { 7, 12 }, "about 12", "R0")]
    [InlineData(new[] { 7, 12 }, "3", "R1")]
    [InlineData(new[] { 7, 12 }, "lots", "R2")]
    [InlineData(new int[0], "7", "R1")]
    public void NumberAnswersPickListedOtherOrNone(int[] numbers, string typed, string response)
    {
        Assert.Equal(response, Response("Number", typed, ("specificNumbers", numbers)));
    }

    // The hideout's door asks for the password the player was told (pref RaffPassword).
    [Fact]
    public void TheHideoutAsksForThePasswordSaved()
    {
        NPC npc = null;
        Load25D(() =>
        {
            npc = Npc();
            // The Ask is given 0 as its number, yet the saved 4321 is expected to be accepted, so
            // the hideout event that runs first is expected to set the number to match.
            Say(npc, Line("Password?"), Do<Event_SetHideoutPassword>(npc), Ask(npc, "Number", ("specificNumbers", new[] { 0 })));
        }, () => ZPlayerPrefs.SetInt("RaffPassword", 4321));
        Talk(npc);
        Answer("4321");
        Assert.Equal("R0", Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
        AssertNoErrors();
    }

    // The NPC's lines: its question, the input box, then lines L2, L3... up to count lines in all.
    static NPCMessage[] Naming(NPC npc, string inputEvent, int count)
    {
        // For count 10 this gives the question, the input box and L2 to L9, so each filler line's
        // name matches its index.
        return new[] { Line("Name it."), Ask(npc, inputEvent) }.Concat(Enumerable.Range(2, count - 2).Select(i => Line("L" + i))).ToArray();
    }

    [Fact]
    public void NamingTheTownSavesItUnlocksTheAchievementAndPraisesIt()
    {
        NPC npc = null;
        // C# evaluates arguments left to right, so npc is assigned before Naming reads it.
        Load25D(() => Say(npc = Npc(), Naming(npc, "TownName", 10)));
        Talk(npc);
        Answer("Bloomfield");
        Assert.Equal("L2", Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
        // The last line, index 9, is expected to be replaced with praise that holds the typed
        // name.
        Assert.Equal("What a wonderful name! Bloomfield. I love it!", npc.GetDialogue()[9].text);
        Assert.Equal("Bloomfield", ZPlayerPrefs.GetString("Town_Name"));
        // Naming the town also unlocks its achievement.
        Assert.Contains(SteamAchievementUnlock.Achievement.OUR_NEW_TOWN, SteamAchievementUnlock.unlocked);
        AssertNoErrors();
    }

    // Bimmy's lines come from his customizer: the first chain asks, the second is what he says later.
    [Fact]
    public void NamingBimmysSongSavesItAndPutsItInHisLines()
    {
        NPC npc = null;
        NPCDialougeCustomizer customizer = null;
        Load25D(() =>
        {
            npc = Npc("Bimmy");
            customizer = npc.gameObject.AddComponent<NPCDialougeCustomizer>();
            // The input box sits in the first chain of 18 lines, whose index 17 gets the praise;
            // the second chain's second line gets the song's name.
            customizer.dialougeList = new List<NpcDialougeChain> { Chain(Naming(npc, "SongName", 18)), Chain(Line("Hey."), Line("Hm.")) };
        });
        Talk(npc);
        Answer("Snoot Boogie");
        Assert.Equal("L2", Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
        // The first chain is what Bimmy says, so its last line is read through GetDialogue.
        Assert.Equal("Snoot Boogie. I love it!", npc.GetDialogue()[17].text);
        Assert.Equal("I keep getting requests to play \"Snoot Boogie.\"", customizer.dialougeList[1].dialogue[1].text);
        Assert.Equal(("Snoot Boogie", "Snoot Boogie"), (ZPlayerPrefs.GetString("Bimmy_Song"), NPC.bimmySong));
        AssertNoErrors();
    }

    [Fact]
    public void NamingThatGuyPutsTheNameInHisLines()
    {
        NPC npc = null;
        Load25D(() => Say(npc = Npc("That Guy"), Naming(npc, "ThatGuy", 12)));
        Talk(npc);
        // The trailing space typed after the name is dropped in both rewritten lines.
        Answer("Gus ");
        Assert.Equal(("Gus, eh?", "Thanks though, Gus."), (npc.GetDialogue()[8].text, npc.GetDialogue()[9].text));
        AssertNoErrors();
    }

    [Fact]
    public void NamingTheRecipeSavesItAndNamesTheEquipment()
    {
        NPC npc = null;
        Load25D(() =>
        {
            new GameObject("EquipmentManager", typeof(EquipmentManager));
            // The EquipmentManager must exist before the recipe is named so the name can be looked
            // up as equipment.
            Say(npc = Npc("Cauldron"), Naming(npc, "RecipeName", 8));
        });
        Talk(npc);
        Answer("soup du jour");
        // The praise capitalises only the first letter, while the pref keeps the name exactly as
        // typed.
        Assert.Equal("Soup du jour. I love it!", npc.GetDialogue()[7].text);
        Assert.Equal("soup du jour", ZPlayerPrefs.GetString("RecipeName"));
        Assert.Equal(EquipmentManager.EquipmentList.CauldronRecipe, EquipmentManager.GetEquipmentByName("soup du jour"));
        AssertNoErrors();
    }

    // Two spaces typed inside the recipe's name are kept, and the equipment's name still takes each word capitalized.
    [Fact]
    public void ARecipeNamedWithTwoSpacesStillNamesTheEquipment()
    {
        NPC npc = null;
        Load25D(() =>
        {
            new GameObject("EquipmentManager", typeof(EquipmentManager));
            Say(npc = Npc("Cauldron"), Naming(npc, "RecipeName", 8));
        });
        Talk(npc);
        Answer("bean  stew");
        // The equipment name is expected with a single space between the two words.
        Assert.Equal("Bean Stew", EquipmentManager.GetEquipmentName(EquipmentManager.EquipmentList.CauldronRecipe));
        AssertNoErrors();
    }

    // A leading "the" is dropped from the legendary name only when a name follows it.
    [Theory]
    [InlineData("Big Slam", "BIG SLAM", "BIG SLAM")]
    [InlineData("the sword", "THE SWORD", "SWORD")]
    [InlineData("the", "THE", "THE")]
    public void NamingTheMoveSavesItAndAsksAboutIt(string typed, string asked, string legendary)
    {
        NPC npc = null;
        Load25D(() => Say(npc = Npc("Crank"), Naming(npc, "SetMoveName", 5)));
        Talk(npc);
        Answer(typed);
        // The question shows the name upper-cased, while the pref keeps it as typed.
        Assert.Equal("You want to call it " + asked + "?", Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.Equal("Ah yes, the legendary " + legendary + "!", npc.GetDialogue()[4].text);
        Assert.Equal(typed, ZPlayerPrefs.GetString("Player_Move"));
        AssertNoErrors();
    }

    [Theory]
    [InlineData("YesNo", 80)]
    [InlineData("TownName", 12)]
    [InlineData("SongName", 12)]
    [InlineData("RecipeName", 12)]
    [InlineData("SetMoveName", 16)]
    public void TypingStopsAtTheBoxsCap(string inputEvent, int cap)
    {
        NPC npc = null;
        Load25D(() => Say(npc = Npc(), Line("Well?"), Ask(npc, inputEvent)));
        Talk(npc);
        // Typing two letters past the cap checks that the extra letters are dropped.
        Type(new string('a', cap + 2));
        // Wrap newlines are removed first, so a YesNo answer of 80 letters still counts as 80
        // across its wrapped lines.
        Assert.Equal(cap, Typing.text.Replace("\n", "").Length);
    }

    // Past 26 letters a short last word moves to the next line; a long one is broken where it is.
    [Theory]
    [InlineData("the quick brown fox jumps over", "the quick brown fox jumps \nover")]
    [InlineData("abcdefghijklmnopqrstuvwxyz0123", "abcdefghijklmnopqrstuvwxyz0\n123")]
    public void TypedLinesWrapPast26Letters(string typed, string shown)
    {
        NPC npc = null;
        Load25D(() => Say(npc = Npc(), Line("Well?"), Ask(npc, "YesNo")));
        Talk(npc);
        Type(typed);
        // "the quick brown fox jumps " is 26 characters, so "over" moves to the next line with the
        // space kept; the unbroken run breaks after 27 characters.
        Assert.Equal(shown, Typing.text);
        // The caret text mirrors the typed text as spaces, keeping its newlines, and ends with
        // '|'.
        Assert.Equal(string.Concat(shown.Select(c => c == '\n' ? '\n' : ' ')) + "|", Caret.text);
    }

    // Backspace held deletes one letter, then repeats after a moment; a blank answer is refused; nothing is typed while paused.
    [Fact]
    public void BackspaceRepeatsWhenHeldBlankAnswersAreRefusedAndPauseStopsTyping()
    {
        NPC npc = null;
        Load25D(() => Say(npc = Npc(), Line("Well?"), Ask(npc, "YesNo"), Line("Bye.")));
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        Talk(npc);
        // Of ten letters, one is deleted when Backspace goes down, and none more during the first
        // seven frames.
        Type("abcdefghij");
        Host.Press(KeyCode.Backspace);
        for (int i = 0; i < 7; i++) Host.Step(Game.Frame);
        Assert.Equal("abcdefghi", Typing.text);
        for (int i = 0; i < 5; i++) Host.Step(Game.Frame);
        Host.Release(KeyCode.Backspace);
        Host.Step(Game.Frame);
        // Five more letters go in the following frames once the repeat has started.
        Assert.Equal("abcd", Typing.text);

        // A full second held clears the rest, and an answer of two spaces is refused: the input
        // box stays up and the message box stays closed.
        Host.Press(KeyCode.Backspace);
        Game.Run(1f);
        Host.Release(KeyCode.Backspace);
        Type("  ");
        Press(KeyCode.Return);
        Assert.True(AnswerBox.activeSelf);
        Assert.False(Open(box));

        // While paused, the typed "x" is ignored and the two spaces remain.
        PauseController_2D.paused = true;
        Type("x");
        Assert.Equal("  ", Typing.text);
        PauseController_2D.paused = false;
        // The answer becomes "  x", which matches neither yes nor no and so picks R2.
        Answer("x");
        Assert.Equal("R2", Typed(box));
    }

    // Numbly's birthday book: the player "Ness" (March 3rd) and the buddy "Bud" (today) from the save, the pet "Rex".
    static List<string> Birthday(string typed, Action save = null)
    {
        NPC npc = null;
        Load25D(() =>
        {
            npc = Npc("Numbley");
            NumbleyBirthdayManager manager = npc.gameObject.AddComponent<NumbleyBirthdayManager>();
            // Each response is a list of lines; Palchum's has a second, empty line, which the
            // deathday test expects to be filled.
            foreach (var f in new (string, string[])[] { ("notSureResponse", new[] { "Not sure." }), ("snoodlewonkerResponse", new[] { "Snood!" }),
                ("numbleyResponse", new[] { "That's me!" }), ("palchumResponse", new[] { "Palchum...", "" }), ("owenResponse", new[] { "Owen!" }),
                ("happyBirthdayResponse", new[] { "" }), ("miloResponse", new[] { "Good dog." }) })
                BootScene.Set(manager, f.Item1, f.Item2.Select(t => Line(t)).ToList());
            Say(npc, Line("Whose birthday?"), Ask(npc, "Numbley"));
        }, () =>
        {
            foreach (var p in new[] { ("Player_Month", "March"), ("Buddy_Name", "Bud"), ("Animal_Name", "Rex") }) ZPlayerPrefs.SetString(p.Item1, p.Item2);
            // The buddy's birthday is saved as today, so asking about the buddy always hits a
            // birthday today.
            foreach (var p in new[] { ("Player_Day", 3), ("Buddy_BirthMonth", DateTime.Today.Month), ("Buddy_BirthDay", DateTime.Today.Day) }) ZPlayerPrefs.SetInt(p.Item1, p.Item2);
            if (save != null) save();
        });
        Talk(npc);
        Answer(typed);
        // Newlines are replaced with spaces so wrapped lines compare as whole sentences.
        return ReadAll(npc.MessageBoxObject.GetComponent<MessageBox>()).Select(l => l.Replace('\n', ' ')).ToList();
    }

    [Fact]
    public void NumblyTellsBeansBirthday()
    {
        Assert.Equal(new[] { "Bean's Birthday is November 21st." }, Birthday("bean"));
        AssertNoErrors();
    }

    /// <summary>
    /// Names match in any case and are shown with each word capitalised. "ness" matches the saved
    /// player name and date, and "rex" the saved pet name, which gets the same answer as "milo". A
    /// name inside a sentence still matches, and an unknown name gets the not-sure line.
    /// </summary>
    [Theory]
    [InlineData("crank", "Crank's Birthday is January 1st.")]
    [InlineData("Bimmy", "Bimmy's Birthday is January 2nd.")]
    [InlineData("sa", "Sa's Birthday is September 3rd.")]
    [InlineData("morton", "Morton's Birthday is August 11th.")]
    [InlineData("reginald", "Reginald's Birthday is March 12th.")]
    [InlineData("gwandma", "Gwandma's Birthday is October 13th.")]
    [InlineData("botley", "Botley's Birthday is August 22nd.")]
    [InlineData("captain googan", "Captain Googan's Birthday is June 19th.")]
    [InlineData("ness", "Ness's Birthday is March 3rd.")]
    [InlineData("I love Snoodlewonker", "Snood!")]
    [InlineData("numbly", "That's me!")]
    [InlineData("milo", "Good dog.")]
    [InlineData("rex", "Good dog.")]
    [InlineData("zork", "Not sure.")]
    public void NumblyAnswersEachName(string typed, string answer)
    {
        Assert.Equal(new[] { answer }, Birthday(typed));
    }

    // Today's birthdays (the buddy's, Tom's whenever asked) get a happy birthday; Palchum's deathday is today.
    [Theory]
    [InlineData("bud", "Bud's Birthday is {0}", "Wow! Happy Birthday to me!")]
    [InlineData("tom", "Tom's Birthday is {0}", "Wow! Happy Birthday Tom!")]
    [InlineData("palchum", "Palchum...", "BUT their Deathday is {0}")]
    public void NumblyMarksBirthdaysAndDeathdaysToday(string typed, string first, string second)
    {
        // Today in invariant "MMMM d" form; StartsWith leaves the ordinal suffix out of the
        // comparison.
        string today = DateTime.Today.ToString("MMMM d", System.Globalization.CultureInfo.InvariantCulture);
        List<string> lines = Birthday(typed);
        // Each answer is two lines: the date line and then the happy birthday, or Palchum's line
        // and then the deathday in its empty line.
        Assert.Equal(2, lines.Count);
        Assert.StartsWith(string.Format(first, today), lines[0]);
        Assert.StartsWith(string.Format(second, today), lines[1]);
    }

    // Owen's birthday is a secret the first time only.
    [Theory]
    [InlineData(0, "Owen! | Not sure.")]
    [InlineData(1, "Not sure.")]
    public void NumblyTellsOfOwenOnce(int asked, string answer)
    {
        // With OwenBirthday 0 the secret comes before the not-sure line; with 1 only the not-sure
        // line is said.
        Assert.Equal(answer, string.Join(" | ", Birthday("owen", () => ZPlayerPrefs.SetInt("OwenBirthday", asked))));
        // Either way the pref ends at 1, so the secret is told once.
        Assert.Equal(1, ZPlayerPrefs.GetInt("OwenBirthday"));
    }

    // Ticking build in the editor lays out the response chains that the input event picks from, once.
    [Theory]
    [InlineData("YesNo", "YES RESPONSE | NO RESPONSE | MISC RESPONSE")]
    [InlineData("Specific", "CORRECT RESPONSE | WRONG RESPONSE")]
    [InlineData("Number", "CORRECT RESPONSE | WRONG RESPONSE | NO NUMBER RESPONSE")]
    public void BuildLaysOutTheResponseChains(string inputEvent, string chains)
    {
        Event_OpenInputBox e = null;
        // The build flag set on load makes the event lay out one chain per outcome, named by id.
        LoadScene(() => e = (Event_OpenInputBox)Do<Event_OpenInputBox>(Npc(), ("build", true), ("inputEvent", inputEvent)).eventToPerform);
        Assert.Equal(chains, string.Join(" | ", e.responses.Select(r => r.id)));
        // Renaming a chain and stepping a frame checks that the layout is not done again.
        e.responses[0].id = "Kept";
        Host.Step(Game.Frame);
        Assert.Equal("Kept", e.responses[0].id);
    }
}
