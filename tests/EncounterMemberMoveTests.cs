using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using static EncounterMoveScene;

// The members' own moves, each picked from the member's menu after Friendo rests, driven by its keys and its clip's events.
public class EncounterMemberMoveTests
{
    // A member's prefab whose basic move (or special) is of the class; parts adds what the move moves.
    static Func<GameObject> Member<T>(string name, string move, int baseDamage, Action<GameObject, T> parts = null, string kind = "Tap_Single", bool basic = true)
        where T : FriendlyEncounterMove
    {
        return () =>
        {
            GameObject g = Friend(name, 40);
            return Host.Prefab(() =>
            {
                g.AddComponent<ObjectShaker>();
                T m = Special<T>(g, move, baseDamage, basic);
                Kind(m, kind);
                parts?.Invoke(g, m);
                return g;
            });
        };
    }

    static GameObject Line() { return Node("StareLine", null, typeof(LineRenderer)); }

    static FriendlyEncounterMove Pick(Func<GameObject> member, bool special = false)
    {
        FriendlyEncounterActor actor = Turn(member);
        FriendlyEncounterMove move = special ? actor.specialAttack : actor.basicAttack;
        Assert.True(Use(move));
        return move;
    }

    static Animator Clip(Component move) { return move.GetComponent<Animator>(); }

    static void TapPrompt(FriendlyEncounterMove move) { Tap(Key(Get<GameObject>(move, "buttonBox"))); }

    // Like Us: the key tapped at once stares Bonko down for double damage, and the stare goes on to his neighbour Groncho for 4.
    [Fact]
    public void FrancesLikeUsHitsTheTargetAndANeighbour()
    {
        FriendlyEncounterMove likeUs = Pick(Member<Move_France_LikeUs>("France", "Like Us", 10, (g, m) =>
        {
            Set(m, "stareOrigin", g.transform);
            Set(m, "stareLinePrefab", Line());
        }));
        Event(likeUs, "PerformLikeUsEvent");
        TapPrompt(likeUs);
        Assert.True(Holds(Clip(likeUs), "move_like us_succeed"));
        Event(likeUs, "PerformLikeUsDamage");
        Assert.Equal(new[] { 20f, 4f }, Meters());
        Event(likeUs, "EndLikeUs");
        Assert.True(Get<bool>(likeUs, "goingBack"));
        NoErrors();
    }

    // The Eye: for 4 s each key shown over an enemy (tapped at once: critical) stares at it (15 % Existential Crisis), the next
    // key over another enemy.
    [Fact]
    public void FrancesEyeStaresAtEnemiesForFourSeconds()
    {
        FriendlyEncounterMove eye = Pick(Member<Move_France_Eye>("France", "All Seeing Eye", 10, (g, m) =>
        {
            GameObject symbol = Node("Eye", g.transform, typeof(SpriteRenderer), typeof(CharacterSpriteInterpolater), typeof(ObjectShaker));
            symbol.SetActive(false);
            Set(m, "eyeSymbol", symbol);
            Set(m, "eyeBackground", Node("Background", g.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>());
            Set(m, "backgroundSrc", Node("Hum", g.transform, typeof(AudioSource)).GetComponent<AudioSource>());
            Set(m, "stareLinePrefab", Line());
            Set(m, "stareLineOrigin", g.transform);
        }, basic: false), true);
        Event(eye, "ActivateEye");
        Event(eye, "BeginEyeSeeYou");
        for (int i = 0; i < 2; i++)
        {
            TapPrompt(eye);
            Assert.True(Holds(Clip(eye), "move_all seeing eye_succeed"));
            Event(eye, "PerformEyeSeeYouDamage");
            Event(eye, "BeginEyeSeeYou");
        }
        Assert.Equal(new[] { 20f, 20f }, Meters());
        Run(4f, () => Holds(Clip(eye), "move_all seeing eye_end"));
        Assert.False(Get<GameObject>(eye, "buttonBox").activeSelf);
        Event(eye, "EndEyeSeeYou");
        Assert.True(Get<bool>(eye, "goingBack"));
        NoErrors();
    }
}
