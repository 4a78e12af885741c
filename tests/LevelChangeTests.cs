/*
 * Tests Event_TransitionLevel and the boot-time volume settings. InSceneWithTransition seeds saved
 * prefs and loads the boot scene, which keeps the level fade. It then registers starting and
 * target scenes and loads a starting scene whose setup creates an NPC with the transition event.
 * Transition talks to that NPC and checks that the fade-in trigger was set. It calls ChangeScene
 * itself and polls until the target scene is active, collecting every loading text shown. The
 * tests check music fading, loading text, saved scene and room IDs, player placement and reported
 * errors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class LevelChangeTests
{
    /// <summary>
    /// Build indices of the 2D and 2.5D scenes a transition starts from.
    /// </summary>
    const int From2D = 10, From2_5D = 9;

    // Booted (the level fade kept from the boot scene), then in a scene with an NPC whose line transitions to the target scene.
    static NPC InSceneWithTransition(int from, int to, bool is2_5D)
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        // RoomID starts at 2, so the 2D test can see it reset to 0 after the change.
        ZPlayerPrefs.SetInt("RoomID", 2);
        ZPlayerPrefs.SetInt("RoomID_2", 1);
        ZPlayerPrefs.SetInt("LoadedFirstEquipment", 1);
        ZPlayerPrefs.SetInt("ResetPlayerInfo", 1);
        BootScene.Register();
        Host.LoadScene(BootScene.BuildIndex);
        Host.Step(Game.Frame);
        NPC npc = null;
        // The closure runs during the starting scene's setup and captures the NPC it creates,
        // which the method returns.
        System.Action transition = () => npc = SaveScene.EventNpc<Event_TransitionLevel>("Off we go", e =>
        {
            e.SetTargetScene(to);
            BootScene.Set(e, "setNewPlayerPos", true);
            BootScene.Set(e, "newPlayerPos", new Vector3(4f, 5f, 0f));
        });
        SaveScene.Register2D(From2D, 3, transition);
        SaveScene.Register2D(SaveScene.Scene2D);
        SaveScene.Register2D(5);
        SaveScene.Register2_5D(From2_5D, 2, transition);
        SaveScene.Register2_5D(7, 1);
        Host.LoadScene(from);
        // Gives the starting scene time to settle before the NPC is talked to.
        Game.Run(1.5f);
        return npc;
    }

    // Talks to the NPC; when the fade's animation has faded in, its event changes the scene; gives back each loading text shown.
    static HashSet<string> Transition(NPC npc, int to)
    {
        SaveScene.Talk(npc);
        Assert.True(SaveScene.Triggered(LevelFade.fade.GetComponent<Animator>(), "FadeIn"));
        LevelFade.fade.ChangeScene();
        var shown = new HashSet<string>();
        TextMesh text = LevelFade.fade.transform.GetChild(0).GetComponent<TextMesh>();
        // Records the text each frame its object is active, and stops once the target scene is
        // active or 10 seconds pass.
        SaveScene.RunUntil(() =>
        {
            if (text.gameObject.activeSelf) shown.Add(text.text);
            return SceneManager.GetActiveScene().buildIndex == to;
        }, 10f);
        // Extra time after the load so the player is placed before the tests read its position.
        Game.Run(0.5f);
        return shown;
    }

    [Fact]
    public void TransitionTo3FadesTheMusicTypesTheLevelAndDotsThenLoadsItWithThePlayerPlaced()
    {
        NPC npc = InSceneWithTransition(From2D, SaveScene.Scene2D, false);
        AudioSource music = MusicController.controller.GetComponent<AudioSource>();
        HashSet<string> shown = Transition(npc, SaveScene.Scene2D);
        Assert.True(music.volume <= 0f);
        Assert.Contains("Loading [THE NORTH]", shown);
        // The loading text gains dots while loading, eight of them in this case.
        Assert.Contains("Loading [THE NORTH]\n........", shown);
        Assert.Equal(SaveScene.Scene2D, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(SaveScene.Scene2D, ZPlayerPrefs.GetInt("SceneID"));
        Assert.Equal(0, ZPlayerPrefs.GetInt("RoomID"));
        // x and y come from newPlayerPos (4, 5), but z is 15, not the 0 that was passed.
        Assert.Equal(new Vector3(4f, 5f, 15f), Player2D.player.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TransitionTo5LoadsAtOnceWithoutText()
    {
        NPC npc = InSceneWithTransition(From2D, 5, false);
        // A transition to scene 5 shows no loading text at all.
        Assert.Empty(Transition(npc, 5));
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(5, ZPlayerPrefs.GetInt("SceneID"));
    }

    [Fact]
    public void A2_5DTransitionOpensTheFirstRoomOfTheNewScene()
    {
        NPC npc = InSceneWithTransition(From2_5D, 7, true);
        Transition(npc, 7);
        Assert.Equal(7, SceneManager.GetActiveScene().buildIndex);
        // The first room of the 2.5D scene is the object named "Hub".
        Assert.NotNull(GameObject.Find("Hub"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheSavedMusicVolumeIsAppliedAtStart()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetFloat("MusicVolume", 0.2f);
        ZPlayerPrefs.SetFloat("WorldVolume", 0.5f);
        BootScene.Register();
        Host.LoadScene(BootScene.BuildIndex);
        Game.Run(0.5f);
        // Both saved volumes are compared to three decimal places.
        Assert.Equal(0.2f, MusicController.controller.GetComponent<AudioSource>().volume, 3);
        Assert.Equal(0.5f, SoundVolumeManager.GeneralWorldVolume, 3);
    }
}
