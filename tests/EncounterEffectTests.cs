/*
 * Checks single effect components of the encounter scene on bare objects rather than whole enemy
 * turns: King Raff's crowd, the butterfly orbit, Muscle Memory's floating sum, the summoned
 * indicator and the move bar. Most tests build objects inactive with Node, fill private fields
 * through Set, then activate them so the components start with those values. The later tests pass
 * time with Host.Step, so each check reads state after a known number of frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;

public class EncounterEffectTests
{
    // King Raff's crowd shows up for his battle and cheers when he hurts a member.
    [Fact]
    public void KingRaffsCrowdCheersAtHisHits()
    {
        Start();
        Build(new[] { Friend("Friendo", 50, true), Friend("Grin", 40) }, ("Friendo", ID.FRIENDO, 50), ("Grin", ID.GRIN, 40), ("Nobody", ID.NONE, 20));
        GameObject crowd = Node("Crowd", null);
        Animator[] fans = { Node("Fan", crowd.transform, typeof(Animator)).GetComponent<Animator>(), Node("Fan", crowd.transform, typeof(Animator)).GetComponent<Animator>() };
        crowd.AddComponent<RaffCrowdCheer>();
        // RaffCrowdCheer is expected to hide its object as soon as it is added, so the crowd is
        // off before any battle.
        Assert.False(crowd.activeSelf);
        Begin(Initiator("KingRaff", Enemy("KingRaff", 200, 10)), false);
        Assert.True(crowd.activeSelf);
        EnemyEncounterActor raff = Controller.enemyTeamFront[1];
        Assert.True(Swings(raff));
        // No fan cheers before the hit, so the cheer must come from the hit and not from the
        // battle starting.
        Assert.False(Holds(fans[0], "cheer"));
        Hit(raff);
        Assert.True(fans.All(f => Holds(f, "cheer")));
        NoErrors();
    }

    // Butterflies orbit their actor upright; Muscle Memory's text floats through an equation that adds up.
    [Fact]
    public void ButterfliesOrbitAndMuscleMemoryDoesItsMaths()
    {
        Start();
        GameObject butterflies = Node("Butterflies", null);
        butterflies.SetActive(false);
        Transform[] flies = Enumerable.Range(0, 3).Select(i => Node("Butterfly", butterflies.transform, typeof(SpriteRenderer)).transform).ToArray();
        // With a distance of 1 and the parent at the origin, each butterfly should sit one unit
        // from the world origin.
        Set(butterflies.AddComponent<ButterfliesVisual>(), "butterflyDistance", 1f);
        butterflies.SetActive(true);
        GameObject maths = Node("Maths", null, typeof(MeshRenderer));
        maths.SetActive(false);
        TextMesh text = maths.AddComponent<TextMesh>();
        MuscleMemoryVisual visual = maths.AddComponent<MuscleMemoryVisual>();
        Set(visual, "maxRangeX", 0.5f);
        Set(visual, "maxRangeY", 0.5f);
        maths.SetActive(true);

        // One step runs first, so the orbit and the text have updated once before the start
        // position and the first text are taken.
        Host.Step(Game.Frame);
        Vector3 start = flies[0].position;
        var shown = new List<string> { text.text };
        // A text is recorded only when it differs from the last one, and recording stops at five
        // texts or after 200 frames.
        for (int i = 0; i < 200 && shown.Count < 5; i++)
        {
            Host.Step(Game.Frame);
            if (text.text != shown.Last()) shown.Add(text.text);
        }
        Assert.NotEqual(start, flies[0].position);
        Assert.Equal(1f, flies[0].position.magnitude, 3);
        Assert.All(flies, f => Assert.Equal(Vector3.zero, f.eulerAngles));
        // The five texts read number, operator, number, "=", result; for example "12", "-", "5",
        // "=", "7".
        Assert.Equal("=", shown[3]);
        int a = int.Parse(shown[0]), b = int.Parse(shown[2]);
        // Any operator other than +, - and * is taken as division in integers, so "7", "/", "2"
        // expects "3".
        int sum = shown[1] == "+" ? a + b : shown[1] == "-" ? a - b : shown[1] == "*" ? a * b : a / b;
        Assert.Equal(sum.ToString(), shown[4]);
    }

    // A clip's SummonIndicator event puts an indicator at its place; the indicator keeps quiet in the final fight.
    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void AnIndicatorIsSummonedAndMutedInTheFinalFight(bool finalFight, bool sounds)
    {
        Start();
        // isFinalFight is static, so each case sets it before the spawner is activated.
        ThemBattleController.isFinalFight = finalFight;
        GameObject indicator = Host.Prefab(() => Node("Indicator", null, typeof(AudioSource), typeof(IndicatorMute)));
        GameObject actor = Node("Actor", null);
        actor.SetActive(false);
        IndicatorSpawner spawner = actor.AddComponent<IndicatorSpawner>();
        Set(spawner, "indicatorPrefab", indicator);
        Set(spawner, "indicatorPos", new Vector3(0f, 2f, 0f));
        actor.SetActive(true);
        Event(spawner, "SummonIndicator");
        // The spawner is expected to place the indicator as the actor's first child, at
        // indicatorPos.
        Transform shown = actor.transform.GetChild(0);
        Assert.Equal(new Vector3(0f, 2f, 0f), shown.localPosition);
        // The cases pair the flags: outside the final fight the source stays enabled, and in it
        // the source must be disabled.
        Assert.Equal(sounds, shown.GetComponent<AudioSource>().enabled);
    }

    // The move bar's line sweeps between its ends, bouncing, and tells PERFECT at the middle, GOOD near it, BAD beyond.
    [Fact]
    public void TheMoveBarTellsWhereItsLineIs()
    {
        Start();
        GameObject bar = Node("MoveBar", null, typeof(AudioSource));
        bar.SetActive(false);
        Transform line = Node("Line", bar.transform).transform;
        MoveBar moveBar = bar.AddComponent<MoveBar>();
        Set(moveBar, "lineSpeed", 2f);
        Set(moveBar, "bounceSnd", Clip("Bounce"));
        bar.SetActive(true);
        var seen = new HashSet<MoveBar.Section>();
        float lowest = 0f, highest = 0f;
        for (int i = 0; i < 300; i++)
        {
            // 300 steps of a fifth of a frame sample the line finely, because the three-section
            // count needs at least one sample inside the PERFECT band, which is only 0.05 wide.
            Host.Step(Game.Frame / 5f);
            float x = line.localPosition.x;
            lowest = System.Math.Min(lowest, x);
            highest = System.Math.Max(highest, x);
            // Bands by distance from the middle: x = 0.01 is PERFECT, 0.3 is GOOD and 0.5 is BAD.
            MoveBar.Section expected = Mathf.Abs(x) < 0.025f ? MoveBar.Section.PERFECT : Mathf.Abs(x) < 0.425f ? MoveBar.Section.GOOD : MoveBar.Section.BAD;
            Assert.Equal(expected, moveBar.GetSection());
            seen.Add(expected);
        }
        Assert.Equal(3, seen.Count);
        // Both extremes start at 0, so values of -1.3 and 1.3 show that the line reached each end
        // and turned back there without running past it.
        Assert.Equal(-1.3f, lowest, 3);
        Assert.Equal(1.3f, highest, 3);
    }
}
