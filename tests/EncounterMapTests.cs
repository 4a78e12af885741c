using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;
using DIR = EnemyPathNode.Direction;

public class EncounterMapTests
{
    /// <summary>
    /// The animator of the transition shown when a battle starts from the map.
    /// </summary>
    static Animator Transition { get { return Get<GameObject>(Controller, "encounterTransitionUI").GetComponent<Animator>(); } }

    // Groncho walks his path from the right towards the player standing at the origin.
    static GameObject Groncho(string id = "Groncho_1")
    {
        Start();
        Build(new[] { Friend("Friendo", 50, true), Friend("Grin", 40) }, ("Friendo", ID.FRIENDO, 50), ("Grin", ID.GRIN, 40), ("Nobody", ID.NONE, 20));
        EncounterInitiator initiator = Initiator(id, Enemy("Groncho", 30), POS.Front_Middle);
        // Groncho starts at x = 6, to the right of the player at the origin, and walks left
        // towards x = 1.
        initiator.transform.position = new Vector3(6f, 0.5f, 0f);
        return Wanderer(initiator, 2f, new Vector3(3f, 2f, 2f), (new Vector3(6f, 0.5f, 0f), DIR.LEFT), (new Vector3(1f, 0.5f, 0f), DIR.RIGHT));
    }

    // Patrolling, Groncho sees the player, shows "!", gives chase and on touching the player starts the battle, enemies first.
    [Fact]
    public void AnEnemyOnPatrolSeesThePlayerChasesAndStartsTheBattleFirst()
    {
        GameObject groncho = Groncho();
        GameObject notice = groncho.transform.Find("Notice").gameObject;
        // One frame lets the wanderer start before its position is read.
        Host.Step(Game.Frame);
        float x = groncho.transform.position.x;
        Run(0.5f);
        // Moving left: towards the player.
        Assert.True(groncho.transform.position.x < x);
        Assert.True(Holds(groncho.GetComponent<Animator>(), "groncho_walkl"));
        Run(3f, () => notice.activeSelf);
        Assert.True(notice.activeSelf);
        // Once Groncho has noticed the player, wandering stops.
        Assert.False(groncho.GetComponent<EnemyWander>().enabled);
        Run(1f, () => groncho.GetComponent<EnemyChaser>().enabled);
        Assert.False(notice.activeSelf);
        Assert.True(groncho.transform.Find("ChaserSprite").gameObject.activeSelf);
        Run(3f, () => Holds(Transition, "transition"));
        Assert.True(Holds(Transition, "transition"));
        // A touch by the chaser gives the enemy team the first turn.
        Assert.Equal(EncounterController.ATTACKING_TEAM.ENEMY, Controller.currentTeam);
        NoErrors();
    }

    // The player's slash reaches the chaser before it touches the player: the battle starts, the party first.
    [Fact]
    public void SlashingTheChaserStartsTheBattlePartyFirst()
    {
        GameObject groncho = Groncho();
        GameObject slash = Node("Slash", Player.transform, typeof(Animator), typeof(AudioSource));
        // The slash is tagged "Player", is a trigger, and sits 1 unit to the right of the player,
        // towards Groncho's side.
        slash.tag = "Player";
        slash.transform.localPosition = new Vector3(1f, 0f, 0f);
        slash.AddComponent<BoxCollider>().isTrigger = true;
        slash.AddComponent<SlashController>();
        Run(6f, () => Holds(Transition, "transition"));
        Assert.True(groncho.GetComponent<EnemyChaser>().isHit);
        Assert.Equal(EncounterController.ATTACKING_TEAM.FRIENDLY, Controller.currentTeam);
        NoErrors();
    }

    // An encounter already won (its pref set to 1) is gone from the map when the scene starts.
    [Fact]
    public void AWonEncounterIsGoneFromTheMap()
    {
        Start();
        // The pref is set before the initiators are made, so the scene's start finds the encounter
        // already won.
        ZPlayerPrefs.SetInt("Groncho_1", 1);
        Build(new[] { Friend("Friendo", 50, true) }, ("Friendo", ID.FRIENDO, 50), ("Nobody", ID.NONE, 20), ("Nobody", ID.NONE, 20));
        EncounterInitiator won = Initiator("Groncho_1", Enemy("Groncho", 30)), open = Initiator("Groncho_2", Enemy("Groncho", 30));
        Host.Step(Game.Frame);
        // Unity's == reports a destroyed object as null: the won encounter is destroyed, the open
        // one stays.
        Assert.True(won == null);
        Assert.False(open == null);
    }
}
