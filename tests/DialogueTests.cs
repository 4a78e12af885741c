using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;

public class DialogueTests
{
    [Fact]
    public void SpaceFacingAnNpcTypesItsLinesPagesThemAndFreesThePlayer()
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            Say(npc, Line("Hi, [PLAYER]!"), Line("Bye."));
        }, () => ZPlayerPrefs.SetString("Player_Name", "Rob"));
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.True(Player2D.player.Frozen());
        Assert.Equal(new[] { "Hi, Rob!", "Bye." }, ReadAll(box));
        Assert.False(box.gameObject.activeSelf);
        Assert.False(Player2D.player.Frozen());
        Assert.False(npc.initiated);
        Assert.Empty(Host.Errors);
    }
}
