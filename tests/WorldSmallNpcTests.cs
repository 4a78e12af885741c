using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;

public class WorldSmallNpcTests
{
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
            GameObject note = Host.Prefab(() => new GameObject("Note", typeof(SpriteRenderer), typeof(MusicNote)));
            BootScene.Set(note.GetComponent<MusicNote>(), "moveSpeed", 1f);
            Say(drum, Line("Bong!"), Do<Event_Drum>(drum, ("musicalNote", note), ("drumSound", Blank("Drum"))));
        });

        for (int i = 0; i < 19; i++) Hit(drum);
        Assert.False(SteamAchievementUnlock.unlocked.Contains(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED));
        Hit(drum);
        Assert.True(SteamAchievementUnlock.unlocked.Contains(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED));
        MusicNote[] notes = drum.GetComponentsInChildren<MusicNote>();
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
}
