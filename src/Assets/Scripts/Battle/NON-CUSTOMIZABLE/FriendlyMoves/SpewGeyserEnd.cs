using UnityEngine;

public class SpewGeyserEnd : MonoBehaviour
{
    Move_Toot_SpewShot initiator;
    EnemyEncounterActor target;
    [Header("Spew Sounds")]
    [SerializeField]
    AudioClip rainSound;
    [SerializeField]
    AudioClip impactSound;

    
    public void Setup(Move_Toot_SpewShot src, EnemyEncounterActor target)
    {
        initiator = src;
        this.target = target;

        // Automatically determine spew height based on target.
        transform.position = target.transform.position + target.transform.up * target.centerHeight;

      

        // Play the rain sound
        initiator.PlaySound(rainSound);

        // Make sure this spew matches Buddy's color.
        gameObject.AddComponent<CharacterSpriteInterpolater>().Setup();
        // Starts at 0, then copies the initiator's current interpolation so the spew matches its
        // colors.
        gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0);
        gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation
            (src.GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
            gameObject.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
    }

    void PerformDamage()
    {
        // Play the impact sound
        initiator.PlaySound(impactSound);

       
        
        // Perform the damage.

        // Damage is the same boom, regardless.
        initiator.PerformDamage(false, target, 0.075f,-1, false);
    }
}
