/*
 * Checks the 3D downgrade transition end to end. A television NPC's first dialogue line runs
 * Event_InitiateDowngradeTransition. The test then expects DowngradeTransition3D to change the
 * RetroSize resolution, the active world, the camera colour, Posterize and fog. It taps E to talk,
 * then samples the scene after 0.3 s, 0.6 s and 1.2 s.
 */
using System.Collections.Generic;
using Assets.Scripts.Cam.Effects;
using Kino;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class DowngradeTests
{
    [Fact]
    public void TheDowngradeLowersTheResolutionSwapsTheWorldAndItsColoursThenComesBackUp()
    {
        DowngradeTransition3D downgrade = null;
        Load(() =>
        {
            Palette();
            Player3D player = Player(new Vector3(0f, 1.5f, 0f));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            Node("GlitchManager", null, typeof(AudioSource)).AddComponent<Game3DGlitchManager>();
            GameObject camera = player.transform.GetChild(0).gameObject;
            camera.AddComponent<Posterize>().enabled = false;
            GameObject color = Node("ColorWorld"), bw = Node("BlackAndWhiteWorld"), fade = Node("Fade");
            // The black-and-white world and the fade start inactive. GameObject.Find finds only
            // active objects, so the Null and NotNull checks tell which world and whether the fade
            // is showing.
            bw.SetActive(false);
            fade.SetActive(false);
            GameObject effects = Node("Downgrade", null, typeof(AudioSource), typeof(RetroSize), typeof(AnalogGlitch));
            effects.GetComponent<RetroSize>().enabled = false;
            downgrade = Add<DowngradeTransition3D>(effects, "from", new[] { color }, "to", new[] { bw }, "transitionSpeed", 2f, "startHorizontal", 640, "startVertical", 480,
                "endHorizontal", 80, "endVertical", 60, "myUI", fade, "allCams", new[] { camera.GetComponent<Camera>() }, "newCamColor", new Color(0.5f, 0.5f, 0.5f),
                "enablePosterize", true, "enableFog", true, "fogColor", new Color(0.2f, 0.2f, 0.2f), "transitionSound", Blank());
            NPC tv = Npc("Television", new Vector3(0f, 1.5f, 2.5f), null);
            // The television's first line is the transition event, so the E tap that talks to it
            // starts the downgrade.
            tv.ReplaceDialouge(new List<NPCMessage> { Do<Event_InitiateDowngradeTransition>(tv.gameObject, "transition", downgrade), Lines("Bzzt.")[0] });
        });
        Host.Step(Game.Frame);
        Tap(KeyCode.E);
        RetroSize retro = downgrade.GetComponent<RetroSize>();
        Assert.True(retro.enabled);
        Assert.NotNull(GameObject.Find("Fade"));
        Game.Run(0.3f);
        // At 0.3 s the horizontal resolution must sit strictly between the end value of 80 and the
        // start value of 640, which shows it is partway down.
        Assert.InRange(retro.horizontalResolution, 81, 639);
        Game.Run(0.3f);
        Assert.Null(GameObject.Find("ColorWorld"));
        Assert.NotNull(GameObject.Find("BlackAndWhiteWorld"));
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Camera.main.backgroundColor);
        Assert.True(Camera.main.GetComponent<Posterize>().enabled);
        Assert.True(RenderSettings.fog);
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f), RenderSettings.fogColor);
        Assert.Equal(25f, RenderSettings.fogEndDistance);
        Game.Run(0.6f);
        Assert.False(retro.enabled);
        Assert.Null(GameObject.Find("Fade"));
        // By 1.2 s the effect is off, the fade is gone and the resolution is back within 500 to
        // 640.
        Assert.InRange(retro.horizontalResolution, 500, 640);
        Assert.Empty(Host.Errors);
    }
}
