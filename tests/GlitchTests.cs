using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class GlitchTests
{
    static DogGlitchMessageController DogReader()
    {
        var lines = new List<NPCMessage> { EndingScene.Line("You pet the dog.", null, 0.1f), EndingScene.Line("") };
        NPC npc = EndingScene.Npc("DogReader", lines, null, false, false);
        DogGlitchMessageController reader = npc.gameObject.AddComponent<DogGlitchMessageController>();
        BootScene.Set(reader, "textMesh", EndingScene.Text(EndingScene.BoxOf(npc)));
        lines[1].eventToPerform = reader;
        npc.gameObject.SetActive(true);
        return reader;
    }

    static DogMessageGlitch DogMessageGlitch(int boxes, out GameObject black)
    {
        EndingScene.MainCamera();
        EndingScene.Party();
        EndingScene.Music();
        GameObject g = EndingScene.Sleeping("DogMessageGlitch");
        EndingScene.Child("Hum", g.transform, false).AddComponent<AudioSource>();
        DogMessageGlitch glitch = g.AddComponent<DogMessageGlitch>();
        GameObject breaker = EndingScene.Sleeping("ScreenBreaker");
        breaker.AddComponent<CameraBreakEffect>();
        black = EndingScene.Child("Black", null, false);
        foreach (var f in new (string, object)[] { ("dogReaderPrefab", Host.Prefab(DogReader).gameObject), ("screenBreaker", breaker), ("blackScreen", black),
            ("narratorBoxTransform", EndingScene.Child("NarratorBox", null).transform),
            ("dogMessageEvents", EndingScene.Entries("DogMessageEvent", Enumerable.Range(0, boxes).Select(i => new object[] { "delayTillFix", 0.1f, "pauseAfter", 0.6f }).ToArray())) })
            BootScene.Set(glitch, f.Item1, f.Item2);
        return glitch;
    }

    [Fact]
    public void TheDogMessagesBreakSwapTheirTextGoBlackAndCrashWithThreeBoxes()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        foreach (var p in new[] { ("Player_Name", "Sam"), ("Buddy_Name", "Bob"), ("Animal_Name", "Rex"), ("Player_Animal", "dog") }) ZPlayerPrefs.SetString(p.Item1, p.Item2);
        GameObject black;
        DogMessageGlitch glitch = DogMessageGlitch(4, out black);
        glitch.gameObject.SetActive(true);
        Host.Step(Game.Frame);
        Assert.True(Player2_5D.player.Frozen());
        Game.Run(1f);
        Assert.Equal(1, Object.FindObjectsOfType<DogGlitchMessageController>().Length);
        Assert.False(glitch.canSpawn);
        Host.Press(KeyCode.Space);
        Host.Step(Game.Frame);
        Host.Release(KeyCode.Space);
        Assert.True(glitch.canSpawn);
        using (var boxes = new CrashBoxes())
        {
            EndingScene.Until(() => black.activeSelf);
            var readers = Object.FindObjectsOfType<DogGlitchMessageController>();
            Assert.Equal(4, readers.Length);
            Game.Run(0.5f);
            Assert.Equal(2, readers.Count(r => !r.isFirst && EndingScene.Get<TextMesh>(r, "textMesh").text == "You pet Rex the dog."));
            Assert.All(readers, r => Assert.False(r.enabled));
            Assert.False(Host.HasQuit);
            EndingScene.Until(() => Host.HasQuit, 5f);
            Assert.Equal(new[] { "CRITICAL ERROR", "UNKNOWN MESSAGE TYPE", "UNKNOWN MESSAGE TYPE" }, boxes.Shown.Select(b => b[0]));
            Assert.Equal("[Message sender ID: BOB] Sam? Are you there?", boxes.Shown[1][1]);
            Assert.Equal("[Message sender ID: BOB] Just promise you'll come back, okay?", boxes.Shown[2][1]);
        }
        Assert.Equal(8, ZPlayerPrefs.GetInt("SceneID"));
        Assert.Equal(7, ZPlayerPrefs.GetInt("RoomID_2"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(8, "Sam? What's happening?")]
    [InlineData(14, "No no no no something is wrong")]
    [InlineData(20, "I CAN'T STOP IT")]
    [InlineData(5, "You pet Rex the dog.")]
    public void ADogMessageSwapsToTheLineOfHowFarTheGlitchHasGone(int curIndex, string text)
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        foreach (var p in new[] { ("Player_Name", "Sam"), ("Animal_Name", "Rex"), ("Player_Animal", "dog") }) ZPlayerPrefs.SetString(p.Item1, p.Item2);
        GameObject black;
        DogMessageGlitch glitch = DogMessageGlitch(1, out black);
        DogGlitchMessageController reader = DogReader();
        reader.src = glitch;
        reader.screenBreak = EndingScene.Child("ScreenBreak", null, false);
        reader.fixDelay = 0;
        glitch.curIndex = curIndex;
        Game.Run(0.3f);
        Assert.Equal(text, EndingScene.Get<TextMesh>(reader, "textMesh").text);
    }
}
