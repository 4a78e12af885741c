/*
 * Checks dialogue choices and object toggles driven by saved prefs. Load registers scene 3 with a
 * main camera plus the caller's objects and loads it. It starts a new game run unless asked to
 * continue, so prefs written in one scene can be read in the next. Guard builds an NPC with two
 * chains and a conditional that switches to chain 1 when the integer pref GateOpen equals "1". The
 * theory covers how GameObjectEnableChecker compares a saved string or number with its target to
 * hide or show a door.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PrefFlagTests
{
    const int Scene = 3;

    // A scene holding what build makes, loaded in a new run (or next in this one).
    static void Load(System.Action build, bool newRun = true)
    {
        // Passing false keeps the current run, so prefs set by the previous scene carry into this
        // one.
        if (newRun) Game.Start();
        SecureSaveSetup.Unlock();
        Host.RegisterScene(Scene, "World", () =>
        {
            SaveScene.MainCamera();
            build();
        });
        Host.LoadScene(Scene);
        // One frame lets the new scene's components start before the test acts.
        Host.Step(Game.Frame);
    }

    static Event_SetPlayerPref.dataType Integer = Event_SetPlayerPref.dataType.Integer;

    // A guard whose second chain is chosen when the flag is "1".
    static NPC Guard()
    {
        NPC guard = SaveScene.Npc("Guard");
        NPCDialougeCustomizer customizer = guard.gameObject.AddComponent<NPCDialougeCustomizer>();
        customizer.dialougeList = new List<NpcDialougeChain>();
        foreach (string line in new[] { "Halt!", "Go on through." })
            customizer.dialougeList.Add(new NpcDialougeChain { dialogue = new List<NPCMessage> { new NPCMessage { text = line, readSpeed = 0.025f } } });
        Event_PlayerPrefConditional conditional = guard.gameObject.AddComponent<Event_PlayerPrefConditional>();
        // Private fields are set by name. The compared value is the string "1" even though the
        // type is Integer.
        foreach (var f in new (string, object)[] { ("key", "GateOpen"), ("type", Event_PlayerPrefConditional.dataType.Integer), ("value", "1"), ("newNpcId", 1) })
            BootScene.Set(conditional, f.Item1, f.Item2);
        return guard;
    }

    [Fact]
    public void AnIntegerFlagSetInDialogueSwitchesTheChainOfAConditionalNpc()
    {
        NPC setter = null;
        // Talking through this line writes "1" into GateOpen as an integer.
        Load(() => setter = SaveScene.EventNpc<Event_SetPlayerPref>("The gate is open.", e => { e.key = "GateOpen"; e.type = Integer; BootScene.Set(e, "value", "1"); }));
        SaveScene.Talk(setter);
        Assert.Equal(1, ZPlayerPrefs.GetInt("GateOpen"));

        NPC guard = null;
        Load(() => guard = Guard(), false);
        guard.InitiateDialouge();
        Assert.Contains("Go on through.", SaveScene.SpaceThrough(guard));
        // The chosen chain index, 1, is saved under the NPC's name followed by _DialougeID.
        Assert.Equal(1, ZPlayerPrefs.GetInt("Guard_DialougeID"));
    }

    [Fact]
    public void ADeleteFlagRemovesTheKeyAndTheConditionalKeepsItsChain()
    {
        NPC setter = null;
        Load(() => setter = SaveScene.EventNpc<Event_SetPlayerPref>("The gate is shut.", e => { e.key = "GateOpen"; e.delete = true; }));
        // The key is set before the talk so the delete has something to remove.
        ZPlayerPrefs.SetInt("GateOpen", 1);
        SaveScene.Talk(setter);
        Assert.False(ZPlayerPrefs.HasKey("GateOpen"));

        NPC guard = null;
        Load(() => guard = Guard(), false);
        guard.InitiateDialouge();
        // With GateOpen gone, the conditional does not switch, and the first chain plays.
        Assert.Contains("Halt!", SaveScene.SpaceThrough(guard));
    }

    [Theory]
    [InlineData("up", "up", 1, true, true, false)]      // the text matches: hidden
    [InlineData("down", "up", 1, true, true, true)]     // the text differs: left as it is
    [InlineData(null, "", 0, true, true, false)]        // 0: the key is absent: hidden
    [InlineData("2", "", 2, true, true, false)]         // the number matches: hidden
    [InlineData("2", "", 2, false, false, true)]        // ...or shown
    [InlineData("3", "", 2, false, false, false)]       // the number differs: left as it is
    public void TheEnableCheckerHidesOrShowsItsTargetOnAMatch(string saved, string targetString, int targetNum, bool disableIf, bool wasShown, bool shown)
    {
        GameObject door = null;
        Load(() =>
        {
            // A null value leaves Lever unset, which its row pairs with targetNum 0.
            if (saved != null) ZPlayerPrefs.SetString("Lever", saved);
            door = new GameObject("Door");
            door.SetActive(wasShown);
            GameObjectEnableChecker checker = new GameObject("Checker").AddComponent<GameObjectEnableChecker>();
            foreach (var f in new (string, object)[] { ("playerPrefID", "Lever"), ("targetString", targetString), ("targetObject", door), ("targetNum", targetNum), ("disableIf", disableIf) })
                BootScene.Set(checker, f.Item1, f.Item2);
        });
        // On a match, disableIf true hides the door and false shows it. Any mismatch leaves the
        // door as it started.
        Assert.Equal(shown, door.activeSelf);
    }
}
