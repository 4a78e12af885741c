// The 2D world's pieces on top of DialogueScene: trigger boxes, the player's darkness (DarknessController on the player's sprite,
// the lantern's light under the lantern) and the music.
using UnityEngine;
using UnityEngine.StandIn;
using static DialogueScene;

public static class OverworldScene
{
    // A box collider at the position, a trigger or solid, on a new object with the given tag.
    public static GameObject Box2D(string name, Vector3 position, float size, bool trigger, string tag = "Untagged")
    {
        GameObject g = new GameObject(name);
        g.tag = tag;
        g.transform.position = position;
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = trigger;
        return g;
    }

    // The player's kinematic body, by which its triggers are met (Player tag, as the scene has it).
    public static void Body()
    {
        // Unity reports 2D trigger contacts only when one of the two colliders has a Rigidbody2D,
        // so the player's triggers need this body.
        Player2D.player.gameObject.AddComponent<Rigidbody2D>();
        Player2D.player.tag = "Player";
    }

    // The darkness round the player: Player > Sprite (DarknessController) > Lantern > Light.
    public static DarknessController Darkness()
    {
        // Expects the Player object's first child to be the sprite and the sprite's first child to
        // be the lantern.
        Transform sprite = GameObject.Find("Player").transform.GetChild(0);
        // With false the light keeps a zero local position, so it sits on the lantern.
        new GameObject("Light").transform.SetParent(sprite.GetChild(0), false);
        DarknessController darkness = sprite.gameObject.AddComponent<DarknessController>();
        BootScene.Set(darkness, "playerDarkness", new GameObject("PlayerDarkness").AddComponent<SpriteRenderer>());
        BootScene.Set(darkness, "changeSpeed", 5f);
        return darkness;
    }

    public static AudioSource Music(AudioClip start)
    {
        AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
        // The start clip may be null; a caller then sets and plays the clip itself.
        BootScene.Set(music.gameObject.AddComponent<MusicController>(), "startClip", start);
        return music;
    }

    // Holds a key for the given time, stepping frames.
    public static void Hold(KeyCode key, float seconds) { Game.Hold(key, seconds); }
}
