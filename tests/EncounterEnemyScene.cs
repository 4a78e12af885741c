// The host's part of an enemy's move in a 2.5D battle (beside EncounterScene): Friendo and Grin against one enemy whose only move is
// the one under test, its projectiles as prefabs with their serialized fields, and what a turn left behind.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;

public static class EncounterEnemyScene
{
    public static void Members()
    {
        Start();
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        ZPlayerPrefs.SetInt("PartyMemberHealth_0", 50);
        ZPlayerPrefs.SetInt("PartyMemberHealth_1", 40);
        GameObject[] actors = { Friend("Friendo", 50, true), Friend("Grin", 40) };
        foreach (GameObject a in actors)
        {
            // Each friend gets a box spanning y −1 to 2 (centre 0.5, height 3).
            a.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            a.GetComponent<BoxCollider>().size = new Vector3(1f, 3f, 1f);
        }
        Build(actors, ("Friendo", ID.FRIENDO, 50), ("Grin", ID.GRIN, 40), ("Nobody", ID.NONE, 20));
    }

    // A battle the enemy opens (with a plain ally behind it, if named): its basic move is the one made by move (on the actor prefab),
    // its meter half full.
    public static EnemyEncounterActor Fight(string name, Func<GameObject, EnemyEncounterMove> move, string ally = null)
    {
        Members();
        Begin(Initiator(name + "_1", Host.Prefab(() =>
        {
            GameObject g = Enemy(name, 200);
            g.GetComponent<EnemyEncounterActor>().basicAttack = move(g);
            // 100 of the enemy's 200 is the half-full meter.
            Set(g.GetComponent<EnemyEncounterActor>(), "currentFriendshipPoints", 100f);
            return g;
        }), EnemyActorSetting.BATTLE_POSITION.Front_Middle,
            ally == null ? new EnemyActorSetting[0] : new[] { Other(Enemy(ally, 50), EnemyActorSetting.BATTLE_POSITION.Front_Back) }), false);
        // The opener sits at Front_Middle and is read back from index 1 of the front row.
        return Controller.enemyTeamFront[1];
    }

    // An enemy move of the given class with its serialized fields (sounds blank), as the actor prefab holds it.
    public static Func<GameObject, EnemyEncounterMove> Move<T>(string name, int damage, params (string field, object value)[] fields) where T : EnemyEncounterMove
    {
        return g =>
        {
            EnemyEncounterMove m = EnemyMove(g, name, damage, typeof(T));
            // A value given as a Func is built against the actor, so spots and children belong to
            // that actor. Other values are set as they are.
            foreach (var f in fields) Set(m, f.field, f.value is Func<GameObject, object> make ? make(g) : f.value);
            return m;
        };
    }

    // A projectile prefab: sprite, sound, a box with a rigidbody that floats, and its behaviour with its fields.
    public static Func<GameObject, GameObject> Projectile<T>(params (string field, object value)[] fields) where T : Component
    {
        return actor => Host.Prefab(() =>
        {
            GameObject g = Node(typeof(T).Name, null, typeof(SpriteRenderer), typeof(AudioSource), typeof(BoxCollider), typeof(Rigidbody), typeof(CharacterSpriteInterpolater), typeof(Animator));
            g.GetComponent<SpriteRenderer>().sprite = Blank();
            g.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
            // Gravity is off, so the projectile only moves as its behaviour drives it.
            g.GetComponent<Rigidbody>().useGravity = false;
            T t = g.AddComponent<T>();
            // Only a MonoBehaviour gets its sounds filled.
            if (t is MonoBehaviour) Sounds(t);
            foreach (var f in fields) Set(t, f.field, f.value);
            return g;
        });
    }

    // A child of the actor (a spot its move fires from, a viewer it shows) with these components.
    public static Func<GameObject, GameObject> Child(string name, params Type[] components)
    {
        return g => Node(name, g.transform, components);
    }

    public static Func<GameObject, Transform> Spot(string name) { return g => Node(name, g.transform).transform; }

    // Blank clips in each sound array the component's own class holds (count of them), and its single sounds.
    public static GameObject WithSounds(GameObject child, int count)
    {
        // The last MonoBehaviour is taken as the behaviour under test, added after any others on
        // the child.
        Component c = child.GetComponents<MonoBehaviour>().Last();
        EncounterScene.Sounds(c);
        // Only non-public instance AudioClip[] fields are filled. Clips are named after field and
        // index, e.g. "hitSounds0". A count of 0 leaves empty arrays.
        foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AudioClip[])))
            f.SetValue(c, Enumerable.Range(0, count).Select(i => Clip(f.Name + i)).ToArray());
        return child;
    }

    // Snoodlewonker's head as his actor holds it (its first child): jaw, bottom jaw, mandibles, the tongue shown once the jaw
    // breaks, the jaw's break points on his meter and the two moves of his second phase; his Subway Smash plays its sounds.
    public static void Head(GameObject snoodle, params float[] breaks)
    {
        GameObject head = Node("Head", snoodle.transform, typeof(SpriteRenderer));
        // The head must be the actor's first child.
        head.transform.SetAsFirstSibling();
        Transform jaw = Node("Jaw", head.transform, typeof(SpriteRenderer)).transform;
        Transform bottom = Node("BottomJaw", head.transform, typeof(SpriteRenderer)).transform;
        Node("Teeth", bottom, typeof(SpriteRenderer));
        GameObject tongue = Node("Tongue", head.transform, typeof(SpriteRenderer), typeof(Animator));
        // The tongue stays hidden until the jaw breaks.
        tongue.SetActive(false);
        SnoodlewonkerController_V2 c = head.AddComponent<SnoodlewonkerController_V2>();
        Sounds(c);
        // breaks needs at least three values; any beyond the third are ignored.
        foreach (var f in new (string, object)[] { ("jawTransform", jaw), ("bottomJawTransform", bottom), ("tongue", tongue),
            ("mandableL", Node("MandibleL", head.transform).transform), ("mandableR", Node("MandibleR", head.transform).transform),
            ("break1Health", breaks[0]), ("break2Health", breaks[1]), ("break3Health", breaks[2]), ("twitchSpeed", 30f), ("twitchWait", 0.1f),
            ("phaseTwoMove1", EnemyMove(snoodle, "Lick", 5)), ("phaseTwoMove2", EnemyMove(snoodle, "Bite", 5)) })
            Set(c, f.Item1, f.Item2);
        // Subway Smash is added as a move on the actor, not on the head.
        EnemyMove(snoodle, "SubwaySmash", 10, typeof(Move_Snoodlewonker_SubwaySmash));
    }

    // What the party lost of its 90 FP.
    public static float Hurt() { return 90f - Friends.Sum(f => f.GetHealth()); }

    // The move's clip events by name once the enemy's animator holds this trigger (false if it never did).
    public static bool Play(EnemyEncounterActor enemy, string trigger, params string[] events)
    {
        // Waits up to 6 s for the trigger. The events are then fired in the order given, all on
        // the basic move.
        Run(6f, () => Holds(enemy.GetComponent<Animator>(), trigger));
        if (!Holds(enemy.GetComponent<Animator>(), trigger)) return false;
        foreach (string e in events) Event(enemy.basicAttack, e);
        return true;
    }

    // The enemy walked back and its turn ended (what the narrator or anyone says read on, any other enemy's plain move played):
    // the party's turn has come.
    public static bool TurnEnded()
    {
        // Runs frame by frame for up to 8 s while the enemy team holds the turn. Another enemy's
        // shove is landed, and any talk is skipped rather than stepped.
        for (float t = 0; t < 8f && Controller.currentTeam == EncounterController.ATTACKING_TEAM.ENEMY; t += Game.Frame)
        {
            EnemyEncounterActor other = Controller.GetAllEnemyActors().FirstOrDefault(e => Holds(e.GetComponent<Animator>(), "move_shove_intro"));
            if (other != null) EncounterScene.Hit(other);
            if (Talking()) Skip(); else Host.Step(Game.Frame);
        }
        return Controller.currentTeam == EncounterController.ATTACKING_TEAM.FRIENDLY;
    }
}
