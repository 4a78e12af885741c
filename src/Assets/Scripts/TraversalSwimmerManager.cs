/*
 * Builds the swimming scene's party from save data, skipping any slot whose PartyMember1 or
 * PartyMember2 key is absent. For each saved slot it instantiates that character and parks it on
 * this object's child 1 or 2. It then strips the character's following and NPC behaviour and
 * starts the forward-walk trigger as the swim cycle. Finally it sets the sprite layering and tints
 * the character by saved health through an added CharacterSpriteInterpolater.
 */
using UnityEngine;

public class TraversalSwimmerManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Party 1
        if (ZPlayerPrefs.HasKey("PartyMember1"))
        {
            // The saved integer is cast straight to a CharacterID, so it must be a value of that
            // enum.
            FriendlyEncounterActorInfo.CharacterID targetCharacter = (FriendlyEncounterActorInfo.CharacterID)ZPlayerPrefs.GetInt("PartyMember1");
            GameObject partyMember = PartyMemberDictionary.GetPartyMemberInstance(targetCharacter);

            partyMember.transform.parent = transform;
            // The world position is copied from child 1, so the member lands on that marker
            // whatever offset its new parent has.
            partyMember.transform.position = transform.GetChild(1).position;

            // Delete party member follower
            partyMember.GetComponent<PartyFollower>().enabled = false;
            // Destroy takes effect only after the current frame, so the component is disabled
            // first to keep it from acting in between.
            Destroy(partyMember.GetComponent<PartyFollower>());

            // Disable NPC functions
            partyMember.GetComponent<PartyMember>().enabled = false;
            Destroy(partyMember.GetComponent<PartyMember>());
            partyMember.GetComponent<NPCIdleController>().enabled = false;
            Destroy(partyMember.GetComponent<NPCIdleController>());

            // Swimming animation
            partyMember.GetComponent<Animator>().SetTrigger(partyMember.name.ToLower() + "_walkf");

            // Layer
            partyMember.GetComponent<SpriteRenderer>().sortingOrder = 2;
            // With VisibleOutsideMask, a sprite mask hides whatever part of the character it
            // covers.
            partyMember.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;

            // Sprite Damage effect
            partyMember.gameObject.AddComponent<CharacterSpriteInterpolater>();
            partyMember.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
            // The health ratio is the target interpolation, so 30 health of a 60 maximum gives
            // 0.5. The float casts avoid integer division, and the PartyMember read here still
            // works because the Destroy above has not taken effect yet.
            partyMember.GetComponent<CharacterSpriteInterpolater>().SetInterpolation((float)ZPlayerPrefs.GetInt("PartyMemberHealth_1") / (float)partyMember.GetComponent<PartyMember>().GetMaxHealth());
            partyMember.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }

        // Party 2
        if (ZPlayerPrefs.HasKey("PartyMember2"))
        {
            FriendlyEncounterActorInfo.CharacterID targetCharacter = (FriendlyEncounterActorInfo.CharacterID)ZPlayerPrefs.GetInt("PartyMember2");
            GameObject partyMember = PartyMemberDictionary.GetPartyMemberInstance(targetCharacter);

            partyMember.transform.parent = transform;
            partyMember.transform.position = transform.GetChild(2).position;

            // Delete party member follower
            partyMember.GetComponent<PartyFollower>().enabled = false;
            Destroy(partyMember.GetComponent<PartyFollower>());

            // Disable NPC functions
            partyMember.GetComponent<PartyMember>().enabled = false;
            partyMember.GetComponent<NPCIdleController>().enabled = false;
            Destroy(partyMember.GetComponent<NPCIdleController>());

            // Swimming animation
            partyMember.GetComponent<Animator>().SetTrigger(partyMember.name.ToLower() + "_walkf");

            // Layer
            partyMember.GetComponent<SpriteRenderer>().sortingOrder = 2;
            partyMember.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;

            // Sprite Damage effect
            partyMember.gameObject.AddComponent<CharacterSpriteInterpolater>();
            partyMember.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
            partyMember.GetComponent<CharacterSpriteInterpolater>().SetInterpolation((float)ZPlayerPrefs.GetInt("PartyMemberHealth_2") / (float)partyMember.GetComponent<PartyMember>().GetMaxHealth());
            partyMember.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }
    }
}
