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
        Press(KeyCode.Space);
        Assert.Equal("Want a pear?", Typed(box));

        Press(KeyCode.Space);
        Assert.True(decision.gameObject.activeSelf);
        Assert.Equal((">Yes", " No"), (yes.text, no.text));
        Assert.Equal("Want a pear?", Shown(box).text.TrimEnd());
        Assert.True(Open(box) && Waiting(box));
        Assert.False(box.enabled);

        Press(KeyCode.S);
        Assert.Equal((" Yes", ">No"), (yes.text, no.text));
        Assert.True(decision.GetComponent<AudioSource>().isPlaying);
        Press(KeyCode.Space);
        Assert.False(decision.gameObject.activeSelf);
        Assert.Equal(new[] { "Suit yourself." }, ReadAll(box));
        AssertNoErrors();
    }

    [Fact]
    public void TypingAnAnswerShowsItAndGoesOn()
    {
        NPC npc = null;
        Load25D(() =>
        {
            npc = Npc();
            Say(npc, Line("Do you like it?"), Ask(npc, "YesNo", ("responses", new List<NpcDialougeChain> { Chain(Line("Yay, [PLAYER]!")) })));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        Talk(npc);
        Assert.True(AnswerBox.activeSelf);
        Assert.Equal("NESS", AnswerBox.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMesh>().text);
        Assert.Equal(0.25f, AnswerBox.transform.GetChild(0).GetChild(2).GetComponent<CharacterSpriteInterpolater>().GetInterpolation());

        Type("yess");
        Press(KeyCode.Backspace);
        Assert.Equal(("yes", "   |"), (Typing.text, Caret.text));
        bool shown = Caret.gameObject.activeSelf;
        Game.Run(0.25f);
        Assert.NotEqual(shown, Caret.gameObject.activeSelf);
        Assert.False(Open(box));

        Press(KeyCode.Return);
        Assert.False(AnswerBox.activeSelf);
        Assert.Null(AnswerBox.GetComponent<InputBox>());
        Assert.Equal("Yay, Ness!", Typed(box));
        AssertNoErrors();
    }
}
