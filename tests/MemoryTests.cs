/*
 * Checks that memories are saved as PNG files under the persistent data path and later read back
 * into picture frames. Each test drives the game through answers, dialogue or a cutscene, then
 * asserts that the file from Kept exists, or is still absent, at the moment the test expects. Kept
 * builds the path from the id, so every file check agrees on the same name. KeptBetween splits a
 * wait in two so the capture falls between two times. Frame loads scene 5 with a SpriteRenderer
 * that carries a MemoryGrabber and steps one frame before handing the renderer back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class MemoryTests
{
    /// <summary>
    /// The path is persistentDataPath joined with "Memory_" plus the id's string form plus ".png",
    /// so each id has its own file.
    /// </summary>
    static string Kept(MemoryManager.MemoryID id) { return Path.Combine(Application.persistentDataPath, "Memory_" + id + ".png"); }

    // Not yet kept after the first stretch of time, kept after the second.
    static void KeptBetween(MemoryManager.MemoryID id, float notYet, float kept)
    {
        // The two waits run one after the other, so the capture must come after notYet and no
        // later than notYet + kept from the call.
        Game.Run(notYet);
        Assert.False(File.Exists(Kept(id)));
        Game.Run(kept);
        Assert.True(File.Exists(Kept(id)));
    }

    // A scene with the picture frame that shows the memory.
    static SpriteRenderer Frame(MemoryManager.MemoryID id, Sprite sprite)
    {
        // The variable is only set once the scene's setup callback runs, and the closure is what
        // lets the method return the object built there.
        SpriteRenderer frame = null;
        Host.RegisterScene(5, "Memories", () =>
        {
            frame = new GameObject("Memory").AddComponent<SpriteRenderer>();
            frame.sprite = sprite;
            // The grabber's private id field is set by name, which picks the memory file it reads.
            BootScene.Set(frame.gameObject.AddComponent<MemoryGrabber>(), "id", id);
        });
        Host.LoadScene(5);
        // A frame is stepped so the grabber gets a frame to act before callers read frame.sprite.
        Host.Step(Game.Frame);
        return frame;
    }

    [Fact]
    public void TheBuddysHelloIsKeptAndShownInTheFrameLater()
    {
        Game.Boot();
        // These four answers, in this order and ending with "hello", lead to the buddy's greeting,
        // and after 8 s of play its file must exist.
        Game.Answer("run buddy simulator 1984");
        Game.Answer("Bob");
        Game.Answer("yes");
        Game.Answer("hello");
        Game.Run(8f);
        Assert.True(File.Exists(Kept(MemoryManager.MemoryID.Hello)));

        // The frame starts with a null sprite, so the sprite it has afterwards came from the kept
        // file: its texture is as wide as the screen, at 20 pixels per unit.
        SpriteRenderer frame = Frame(MemoryManager.MemoryID.Hello, null);
        Assert.Equal(Screen.width, frame.sprite.texture.width);
        Assert.Equal(20f, frame.sprite.pixelsPerUnit);
    }

    [Fact]
    public void WithoutTheMemoryTheFrameKeepsItsSprite()
    {
        Game.Start();
        // This is a 4x4 sprite at 100 pixels per unit. Nothing in this test captures MortonQuest,
        // so Assert.Same requires the frame to keep this exact instance.
        Sprite empty = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100);
        Assert.Same(empty, Frame(MemoryManager.MemoryID.MortonQuest, empty).sprite);
    }

    [Fact]
    public void TheCaptureEventKeepsItsMemoryOnlyOnce()
    {
        Game.Start();
        GameObject talker = new GameObject("Morton");
        Event_CaptureMemory capture = talker.AddComponent<Event_CaptureMemory>();
        BootScene.Set(capture, "id", MemoryManager.MemoryID.MortonQuest);
        // The capture event sits on the empty middle line, which the first Next after opening the
        // talk reaches.
        NPC npc = CollectableScene.Npc(talker, CollectableScene.Line("Say cheese!"), CollectableScene.Line("", capture), CollectableScene.Line("Thanks!"));
        Host.Step(Game.Frame);

        npc.InitiateDialouge();
        CollectableScene.Next();
        Assert.True(File.Exists(Kept(MemoryManager.MemoryID.MortonQuest)));
        // The file is deleted after the first capture so that the second pass can show that
        // nothing writes it again.
        File.Delete(Kept(MemoryManager.MemoryID.MortonQuest));
        CollectableScene.Next();

        // On the second talk the event line is passed again, yet the file stays absent, and by the
        // end npc.initiated is false.
        npc.InitiateDialouge();
        CollectableScene.Next();
        CollectableScene.Next();
        Assert.False(File.Exists(Kept(MemoryManager.MemoryID.MortonQuest)));
        Assert.False(npc.initiated);
    }

    [Fact]
    public void TheMemoryIsTakenWhenItsLineHasPrinted()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        // The saved name is Ann and the printed line reads "Ann, and hold still!", while
        // targetString holds "[PLAYER], and hold still!"; the test expects these to match.
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        GameObject talker = new GameObject("Dejo");
        NPC npc = CollectableScene.Npc(talker, CollectableScene.Line("Smile for the picture,"), CollectableScene.Line("Ann, and hold still!"));
        WaitForMemoryCapture wait = talker.AddComponent<WaitForMemoryCapture>();
        BootScene.Set(wait, "id", MemoryManager.MemoryID.DejoBravisaQuest);
        // targetText is the TextMesh two children down in the NPC's message box.
        BootScene.Set(wait, "targetText", npc.MessageBoxObject.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>());
        BootScene.Set(wait, "targetString", "[PLAYER], and hold still!");
        Host.Step(Game.Frame);

        npc.InitiateDialouge();
        // After 1 s only the first line is up, so nothing is kept yet; after Next and 2 s more,
        // the second line has printed and the file exists.
        Game.Run(1f);
        Assert.False(File.Exists(Kept(MemoryManager.MemoryID.DejoBravisaQuest)));
        CollectableScene.Next();
        Game.Run(2f);
        Assert.True(File.Exists(Kept(MemoryManager.MemoryID.DejoBravisaQuest)));
    }

    // Dundee's hand: shown by the first event, reached out by the second, which keeps the moment 0.75 s in and hides the hand when it is back.
    [Fact]
    public void DundeesHandIsKeptAsItReachesOut()
    {
        Game.Start();
        GameObject dundee = new GameObject("Dundee");
        dundee.transform.position = new Vector3(1, 0, 0);
        GameObject hand = new GameObject("Hand");
        hand.AddComponent<Animator>();
        hand.SetActive(false);
        Event_DundeeHand reach = dundee.AddComponent<Event_DundeeHand>();
        BootScene.Set(reach, "hand", hand);
        BootScene.Set(reach, "fakePlayer", new GameObject("Player").transform);
        NPC npc = CollectableScene.Npc(dundee, CollectableScene.Line("", reach), CollectableScene.Line("Dundee holds out a hand."), CollectableScene.Line("", reach), CollectableScene.Line("Thanks."));
        Host.Step(Game.Frame);

        npc.InitiateDialouge();
        Assert.True(hand.activeSelf);
        CollectableScene.Next();
        // The waits are 0.5 s and 0.5 s: the file is absent at 0.5 s and present by 1.0 s, which
        // brackets the 0.75 s capture.
        KeptBetween(MemoryManager.MemoryID.DundeeQuest, 0.5f, 0.5f);
        // After 5 s more the hand is inactive and the talk has reached "Thanks. ", with the
        // trailing space that Shown reports.
        Game.Run(5f);
        Assert.False(hand.activeSelf);
        Assert.Equal("Thanks. ", CollectableScene.Shown(npc.MessageBoxObject.GetComponent<MessageBox>()));
    }

    [Fact]
    public void CompletingAHardPlaceKeepsMortonsMemory()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        // AHardPlace starts at 1, and completing the quest must raise it to 2 as well as keep
        // Morton's memory.
        ZPlayerPrefs.SetInt("AHardPlace", 1);
        NPC morton = null;
        Host.RegisterScene(1, "The Hub", () =>
        {
            // The pause menu, quests and a player with an inventory are built alongside Morton so
            // the completion event runs with them in the scene.
            CollectableScene.Pause();
            CollectableScene.Quests();
            CollectableScene.Player2D(Vector3.zero, CollectableScene.Inventory());
            GameObject talker = new GameObject("Morton");
            Event_QuestComplete complete = talker.AddComponent<Event_QuestComplete>();
            BootScene.Set(complete, "completedQuest", QuestName.AHardPlace);
            morton = CollectableScene.Npc(talker, CollectableScene.Line("You got me out!"), CollectableScene.Line("", complete), CollectableScene.Line("Thanks."));
        });
        Host.LoadScene(1);
        // Half a second lets the loaded scene start before the talk opens.
        Game.Run(0.5f);

        morton.InitiateDialouge();
        CollectableScene.Next();
        Assert.True(File.Exists(Kept(MemoryManager.MemoryID.MortonQuest)));
        Assert.Equal(2, ZPlayerPrefs.GetInt("AHardPlace"));
        // The error list is passed as the message, so a failure shows every logged error.
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }

    // The band's cutscene: its cue keeps the moment 2.5 s into the song, and the talk goes on when the song is over.
    [Fact]
    public void TheBandIsKeptAsAMemoryWhileItPlays()
    {
        Game.Start();
        GameObject note = Host.Prefab(() => new GameObject("Note"));
        new GameObject("Music").AddComponent<AudioSource>().gameObject.AddComponent<MusicController>();
        GameObject drum = new GameObject("Drum");
        drum.AddComponent<AudioSource>();
        BootScene.Set(drum.AddComponent<Event_Drum>(), "musicalNote", note);
        GameObject dejo = new GameObject("Dejo");
        Event_CueBand cue = dejo.AddComponent<Event_CueBand>();
        // Each member's NPC is set on the cue field of the same name, and each gets an Animator.
        foreach (string member in new[] { "Vi", "Jo", "De", "Bra", "Sa" })
        {
            GameObject player = new GameObject(member);
            player.AddComponent<Animator>();
            BootScene.Set(cue, member, CollectableScene.Npc(player));
        }
        BootScene.Set(cue, "musicTime", 4f);
        BootScene.Set(cue, "musicalNote", note);
        BootScene.Set(cue, "drum", drum);
        NPC npc = CollectableScene.Npc(dejo, CollectableScene.Line("Hit it!"), CollectableScene.Line("", cue), CollectableScene.Line("Bravo!"));
        Host.Step(Game.Frame);

        npc.InitiateDialouge();
        CollectableScene.Next();
        // The file is absent at 2.0 s and present by 2.6 s, which brackets 2.5 s; the further 3 s
        // brings the total to 5.6 s, past musicTime 4, and the talk has moved on to "Bravo! ".
        KeptBetween(MemoryManager.MemoryID.DejoBravisaQuest, 2f, 0.6f);
        Game.Run(3f);
        Assert.Equal("Bravo! ", CollectableScene.Shown(npc.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
