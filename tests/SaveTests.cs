/*
 * Tests of the save events, using NPCs from EventNpc whose single line is followed by an event.
 * Load2D seeds an inventory of "0,1,", registers the 2D scene with a dog and the given NPCs, loads
 * it and waits 1.5 s. Positions are saved as "x/y/z" strings, the same format Where builds. Saving
 * can be turned off and back on, and a 2.5D test checks the two party members' saved places.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SaveTests
{
    // The 2D scene loaded from a save with two things in the inventory, the dog beside the player and NPCs whose lines save.
    static NPC[] Load2D(params System.Func<NPC>[] npcs)
    {
        // The array is filled inside the scene's build callback, so its entries are set only after
        // LoadScene.
        var made = new NPC[npcs.Length];
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetString("Inventory2D", "0,1,");
        SaveScene.Register2D(more: () =>
        {
            SaveScene.Dog(new Vector3(0.5f, 0f, 0f));
            for (int i = 0; i < npcs.Length; i++) made[i] = npcs[i]();
        });
        Host.LoadScene(SaveScene.Scene2D);
        Game.Run(1.5f);
        return made;
    }

    /// <summary>
    /// The z of 15 appears in every position the asserts expect.
    /// </summary>
    static void Walk(float x, float y) { Player2D.player.transform.position = new Vector3(x, y, 15f); }

    static string Where(Transform t) { return t.position.x + "/" + t.position.y + "/" + t.position.z; }

    [Fact]
    public void ASaveEventKeepsTheInventoryPlayerDogAndScene()
    {
        NPC saver = Load2D(() => SaveScene.EventNpc<Event_Save2DGame>("Saved."))[0];
        Walk(1f, 0f);
        SaveScene.Talk(saver);
        Assert.False(saver.initiated);
        Assert.Equal("0,1,", ZPlayerPrefs.GetString("Inventory2D"));
        Assert.Equal("1/0/15", ZPlayerPrefs.GetString("PlayerPosition"));
        Assert.Equal(Where(DogFollow.dog.transform), ZPlayerPrefs.GetString("DogPosition"));
        Assert.Equal(SaveScene.Scene2D, ZPlayerPrefs.GetInt("SceneID"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AfterDisableASaveChangesNothingUntilEnable()
    {
        NPC[] npcs = Load2D(() => SaveScene.EventNpc<Event_DisableSaving>("Off"),
            () => SaveScene.EventNpc<Event_Save2DGame>("Save"),
            () => SaveScene.EventNpc<Event_DisableSaving>("On", e => BootScene.Set(e, "mode", 0)));
        // The first NPC is set to mode 1 after the load; the third got mode 0 through EventNpc's
        // setup action.
        BootScene.Set(npcs[0].GetComponent<Event_DisableSaving>(), "mode", 1);
        Walk(1f, 1f);
        SaveScene.Talk(npcs[0]);
        // After the disabling talk the position reads 1/1/15; the save at 3/1 changes nothing, and
        // only the enabling talk writes 3/1/15.
        Assert.Equal("1/1/15", ZPlayerPrefs.GetString("PlayerPosition"));
        Walk(3f, 1f);
        SaveScene.Talk(npcs[1]);
        Assert.Equal("1/1/15", ZPlayerPrefs.GetString("PlayerPosition"));
        SaveScene.Talk(npcs[2]);
        Assert.Equal("3/1/15", ZPlayerPrefs.GetString("PlayerPosition"));
    }

    [Fact]
    public void APartyPositionsEventKeepsBothMembersPlaces()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        NPC npc = null;
        // This 2.5D scene holds only a camera and the event NPC.
        Host.RegisterScene(SaveScene.Scene2_5D, "World2_5D", () =>
        {
            SaveScene.MainCamera();
            npc = SaveScene.EventNpc<Event_SavePartyPositions>("Here", e =>
            {
                BootScene.Set(e, "partyMemberA", new Vector3(1f, 2f, 0f));
                BootScene.Set(e, "partyMemberB", new Vector3(-1f, 2f, 0f));
            });
        });
        Host.LoadScene(SaveScene.Scene2_5D);
        SaveScene.Talk(npc);
        // The two vectors given to the event come back as "1/2/0" and "-1/2/0", under the keys for
        // members 1 and 2.
        Assert.Equal("1/2/0", ZPlayerPrefs.GetString("PartyMember1_Pos"));
        Assert.Equal("-1/2/0", ZPlayerPrefs.GetString("PartyMember2_Pos"));
    }
}
