// The party's own moves in a 2.5D battle (built with EncounterScene): a member's prefab holding a move of its class, a battle
// that comes to that member's turn, the move picked from the menu till it has walked up and begun, and the key its prompt shows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;

public static class EncounterMoveScene
{
    // The move's prompt kind, as its prefab sets it: "Custom" (the move reads its keys), "Tap_Single" or "Mash".
    public static void Kind(FriendlyEncounterMove move, string type)
    {
        Set(move, "eventType", Enum.Parse(typeof(FriendlyEncounterMove).GetNestedType("EVENT_TYPE", BindingFlags.NonPublic), type));
    }

    // Its target: "Melee" (front row), "Projectile" (both rows), "Area", "FriendlyTeam" or "Friendly" (one member).
    public static void Aim(FriendlyEncounterMove move, string type)
    {
        Set(move, "moveType", Enum.Parse(typeof(FriendlyEncounterMove).GetNestedType("MOVE_TYPE", BindingFlags.NonPublic), type));
    }

    // A move of this class as the member's special (or basic), its prefab's fields set.
    public static T Special<T>(GameObject actor, string name, int baseDamage, bool basic = false) where T : FriendlyEncounterMove
    {
        // Move adds a component of type T, so this cast always holds.
        T move = (T)Move(actor, name, baseDamage, typeof(T));
        if (basic) actor.GetComponent<FriendlyEncounterActor>().basicAttack = move;
        else actor.GetComponent<FriendlyEncounterActor>().specialAttack = move;
        return move;
    }

    // Friendo (Ann) and the member (or Friendo alone) against Groncho and Bonko in the front row, their meters at 0 of 100;
    // specials unlocked; Friendo rests first when the member's turn is wanted. Returns whose turn it is.
    public static FriendlyEncounterActor Turn(Func<GameObject> member = null, Func<GameObject> friendo = null, Action save = null)
    {
        Start();
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        ZPlayerPrefs.SetInt("SpecialUnlocked", 1);
        // The save is written after Start opens it and before Build, so the scene loads what it
        // holds.
        save?.Invoke();
        GameObject m = member?.Invoke();
        GameObject f = friendo != null ? friendo() : Friend("Friendo", 50, true);
        // The member's name, upper-cased, must name a CharacterID, or Enum.Parse throws. Members
        // join with 40 saved FP.
        Build(m != null ? new[] { f, m } : new[] { f }, ("Friendo", ID.FRIENDO, 50),
            m != null ? (m.name, (ID)Enum.Parse(typeof(ID), m.name.ToUpper()), 40) : ("Nobody", ID.NONE, 20), ("Nobody", ID.NONE, 20));
        // Both enemies use the Enemy default base damage of 10. Bonko (Front_Front) is the first
        // front-row target.
        Begin(Initiator("Groncho_1", Enemy("Groncho", 100), POS.Front_Middle, Other(Enemy("Bonko", 100), POS.Front_Front)), true);
        ReadAll();
        // Friendo's turn comes first, and resting passes the turn on to the member.
        if (m != null) Rest();
        // This is the member when one was given, otherwise Friendo.
        FriendlyEncounterActor actor = Friends.Last();
        Run(3f, () => MenuOpen(actor));
        return actor;
    }

    // The member picks the move from its open menu and its first target (Space); steps till it has walked up and begun.
    public static bool Use(FriendlyEncounterMove move, params KeyCode[] targeting)
    {
        FriendlyEncounterActor actor = move.GetComponent<FriendlyEncounterActor>();
        Run(2f, () => MenuOpen(actor));
        // S moves the highlight from Basic to Special, the menu's second option.
        if (move == actor.specialAttack) Tap(KeyCode.S);
        // The first Space picks the move, the keys then move the target highlight, and the last
        // Space confirms the target.
        Tap(KeyCode.Space);
        foreach (KeyCode key in targeting) Tap(key);
        Tap(KeyCode.Space);
        Run(4f, () => Get<bool>(move, "performingMove"));
        return Get<bool>(move, "performingMove");
    }

    // The key a prompt shows.
    public static KeyCode Key(GameObject prompt)
    {
        string shown = prompt.GetComponentInChildren<TextMesh>(true).text;
        // Unity's letter KeyCodes equal their lower-case character codes, for example 'q' is 113,
        // which is KeyCode.Q.
        return shown == "SPACE" ? KeyCode.Space : (KeyCode)char.ToLower(shown[0]);
    }

    /// <summary>
    /// The result is always a letter that differs from key.
    /// </summary>
    public static KeyCode Wrong(KeyCode key) { return key == KeyCode.Q ? KeyCode.Z : KeyCode.Q; }

    public static float[] Meters() { return Controller.GetAllEnemyActors().Select(e => e.GetHealth()).ToArray(); }
}
