using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class TerminalJobTests
{
    const int WorldScene = 5;

    // A save from after the text adventure: the buddy's world waits in scene WorldScene.
    static void BootInSection(int gameSection)
    {
        Game.Boot(() =>
        {
            ZPlayerPrefs.SetInt("buddyExists", 1);
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            ZPlayerPrefs.SetString("Player_Name", "Ann");
            ZPlayerPrefs.SetInt("GameSection", gameSection);
            ZPlayerPrefs.SetInt("SceneID", WorldScene);
            WorldLoader();
        });
        Host.RegisterScene(WorldScene, "World", () => new GameObject("Room"));
    }

    // The 2.5D world's loader as it is kept across scenes: its loading screen, its message box and the music it pauses.
    static void WorldLoader()
    {
        GameObject music = new GameObject("MusicController");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicController>();

        GameObject loader = new GameObject("WorldLoader_2_5");
        new GameObject("LoadingScreen").transform.SetParent(loader.transform);
        loader.transform.GetChild(0).gameObject.SetActive(false);
        GameObject box = new GameObject("MessageBox");
        box.transform.SetParent(loader.transform);
        box.AddComponent<AudioSource>();
        Transform container = new GameObject("Container").transform;
        container.SetParent(box.transform);
        new GameObject("Text").AddComponent<TextMesh>().gameObject.AddComponent<MeshRenderer>().transform.SetParent(container);
        new GameObject("Box").AddComponent<SpriteRenderer>().transform.SetParent(container);
        new GameObject("HouseText").AddComponent<TextMesh>().gameObject.AddComponent<MeshRenderer>().transform.SetParent(container);
        box.AddComponent<MessageBox>();
        box.SetActive(false);
        NPC npc = loader.AddComponent<NPC>();
        npc.MessageBoxObject = box;
        npc.GetDialogue().Add(new NPCMessage { text = "Welcome back, [PLAYER]!", usesPlayerVariable = true, readSpeed = 0.025f });
        loader.AddComponent<WorldLoader_2_5>();
    }

    static void RunUntilLoaded(float seconds = 30f)
    {
        for (float t = 0; t < seconds && SceneManager.GetActiveScene().buildIndex != WorldScene; t += Game.Frame) Host.Step(Game.Frame);
    }

    [Fact]
    public void SectionTwoRunsTheAdventureIntoTheSavedWorld()
    {
        BootInSection(2);
        Game.Answer("run the adventure of ann");
        RunUntilLoaded();
        Assert.Equal(WorldScene, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Room"));
        Assert.True(WorldLoader_2_5.worldLoader.GetComponent<NPC>().initiated);
        Assert.True(PauseController_2D.paused);
    }

    [Fact]
    public void SectionThreeTypesTheRunLineItselfAndLoadsTheSavedWorld()
    {
        BootInSection(3);
        bool warned = false, typed = false;
        for (float t = 0; t < 30f && SceneManager.GetActiveScene().buildIndex != WorldScene; t += Game.Frame)
        {
            warned |= Game.Shows("SYSTEM WARNING: Input has been overridden by [ID: (BOB)]");
            typed |= Game.Lines().Any(l => l.EndsWith("\\Run [The Adventure of Ann]"));
            Host.Step(Game.Frame);
        }
        Assert.True(warned);
        Assert.True(typed);
        Assert.Equal(WorldScene, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Room"));
        Assert.False(WorldLoader_2_5.worldLoader.GetComponent<NPC>().initiated);
    }
}
