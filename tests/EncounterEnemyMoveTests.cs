using System.Linq;
using UnityEngine;
using Xunit;
using static EncounterScene;
using static EncounterEnemyScene;
using MOD = Modifier.MODIFIER;

// Each enemy's moves from its turn: it walks up, its clip's events throw what it throws, the hits land, it walks back and the turn ends.
public class EncounterEnemyMoveTests
{
    // The Warrior's Mantarang flies at one member and comes back round at another; his head rolls at his target; a tough
    // situation puts up his EMOTIONAL BARRIER.
    [Theory]
    [InlineData("BoomToss", 20f)]
    [InlineData("HeadToss", 10f)]
    [InlineData("ToughSituation", 0f)]
    public void TheWarriorsMoves(string name, float hurt)
    {
        EnemyEncounterActor warrior = Fight("Warrior", name == "BoomToss"
            ? Move<Move_MWarrior_BoomToss>(name, 10, ("boomerangPrefab", Projectile<MantarangBoomerang>(("spinSpeed", 360f), ("tossSpeed", 12f), ("returnTossSpeed", 12f))))
            : name == "HeadToss" ? Move<Move_MWarrior_HeadToss>(name, 10, ("headPrefab", Projectile<MantarangHead>(("spinSpeed", 360f), ("toGroundSpeed", 10f), ("toPlayerSpeed", 10f))))
            : Move<Move_MWarrior_ToughSituation>(name, 0));
        string intro = "move_" + name.ToLower() + "_intro", succeed = "move_" + name.ToLower() + "_succeed";
        if (name == "BoomToss") { Assert.True(Play(warrior, intro, "TossBoomerang")); Assert.True(Play(warrior, succeed, "EndBoomerangMove")); }
        if (name == "HeadToss") { Assert.True(Play(warrior, intro, "TossHead")); Assert.True(Play(warrior, succeed, "EndHeadTossMove")); }
        if (name == "ToughSituation") Assert.True(Play(warrior, intro, "PerformToughSituation", "EndToughSituation"));
        Assert.Equal(hurt, Hurt());
        Assert.True(TurnEnded());
        Assert.Equal(name == "ToughSituation", warrior.GetComponent<ModifierController>().CheckModifier(MOD.Emotional_Barrier));
        Assert.True(TurnEnded());
        NoErrors();
    }
}
