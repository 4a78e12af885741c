/*
 * Holds the display text of equipment items (name, flavor text and effect text) in a static
 * dictionary keyed by the EquipmentList enum. BuildEquipmentData fills it when a manager instance
 * awakes. The static getters, the name lookup and SetRecipeName all read that dictionary, so they
 * need an awoken instance first; before then the dictionary is null. Not every enum member gets an
 * entry, and EquipmentValid reports whether one does. Some texts are built from saved player
 * preferences at build time, and GetEquipmentName reads the recipe name live from preferences.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentManager : MonoBehaviour {
  /// <summary>
  /// Only members passed to PushEquipmentInfo have data. CaneOfTheWise, Shovel, Hand, ScabbedHands
  /// and Max, among others, have none, so EquipmentValid returns false for them.
  /// </summary>
  public enum EquipmentList {
    CaneOfTheWise, KingRaffCrown, GeekyEyeglasses, ExtremelyNiceLetter, SarahsRunningShoes, Shovel, PristineApple, FriendshipHeart,
    DeadGrandma, FlaskOfUnlimitedAppleJuice, BattleAxe, TheDodecahedron, Coin, CaptainsChunk, SeveredTongue, Picture, Hand,
    BuddysBreakfast, SpoiledBreakfast, TheThing, TheNotsword, TheVeryBerry, BadgeOfUltimateFriendship, GlassOfWater, Pinecone,
    Oats, TootsTonic, MintConditionDeadFlounder, EllasNecklace, BeatBomb, HalfEatenRaff, ACoolHat, AStickWithExtraLength,
    LemonPieOfTheUndead, CandleOfPureLoneliness, GemOfConfusingPerspective, LarposLeftKidney, QuestionableBlackBelt,
    TheHelmetOfSevenSpikes, Sa, None, CanOfPears, PearCake, RollerSkates, Umbrella, RubberDuck, TimmyQuickFigurine, CauldronRecipe, ScabbedHands, Max
  }

  /// <summary>
  /// Static, so every EquipmentManager shares one table. Each Awake replaces it with a freshly
  /// built one.
  /// </summary>
  static Dictionary<EquipmentList, EquipmentInfo> equipmentData;

  void BuildEquipmentData ()
  {
    // A new dictionary each build, so no key left over from an earlier build can collide with the
    // Add calls below.
    equipmentData = new Dictionary<EquipmentList, EquipmentInfo>();

    // These scratch variables are reused for every entry. Only the EquipmentInfo object is new
    // each time, so each entry owns its own object and SetRecipeName can change one name without
    // touching the others.
    EquipmentList equipment;

    string equipmentName = string.Empty;
    string equipmentFlavorText = string.Empty;
    string equipmentEffect = string.Empty;

    // None gets an entry named "None", but GetEquipmentName returns "NONE" for it before
    // consulting the table. GetEquipmentByName("none") still finds this entry and returns None.
    equipment = EquipmentList.None;
    equipmentName = "None";
    equipmentFlavorText = "";
    equipmentEffect = "";
    EquipmentInfo data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.ExtremelyNiceLetter;
    equipmentName = "Extremely Nice Letter";
    equipmentFlavorText = "The paper looks blank, awaiting your words to give it life.";
    // Effect strings are display text only; nothing in this class applies them.
    equipmentEffect = "If equipped, all enemies will take an instant (+8) damage at start of battle. Lose Extremely Nice Letter on use.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.SarahsRunningShoes;
    equipmentName = "Sarah's Running Shoes";
    equipmentFlavorText = "These belonged to an old friend who loved to run.";
    equipmentEffect = "Chance to negate half of the damage taken when hit.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.PristineApple;
    equipmentName = "Pristine Apple";
    equipmentFlavorText = "An apple a day keeps the monsters away. You are thankful to whoever was in the well for giving you this.";
    equipmentEffect = "All party members heal (+2) at the start of their turn.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.DeadGrandma;
    // The displayed name is spelled differently from the enum member. GetEquipmentByName matches
    // the lowercased displayed name, so "dead gwandma" finds DeadGrandma and "dead grandma"
    // returns None.
    equipmentName = "Dead Gwandma";
    equipmentFlavorText = "She's still pretty dead, but her presence inspires you.";
    equipmentEffect = "Boosts your max Friendship Points by (+20).";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.FlaskOfUnlimitedAppleJuice;
    equipmentName = "Flask of Unlimited Apple Juice";
    equipmentFlavorText = "This magic flask never runs out of pure, savory apple juice. The nectar of the gods.";
    equipmentEffect = "During your defense, heal for (+2) for every attack you perfectly block.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.BattleAxe;
    equipmentName = "Battle Axe";
    equipmentFlavorText = "This is a really sharp battle axe. I see some dried blood on it if you want a taste.";
    equipmentEffect = "Chance to reflect (+2) damage when attacked.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.TheDodecahedron;
    equipmentName = "The Dodecahedron";
    equipmentFlavorText = "Its shape is so advanced that there would be no physical way to show its true form. Just know that it has twelve faces.";
    equipmentEffect = "Your attacks do (+12) damage per status effect on this character.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.Coin;
    equipmentName = "Coin";
    equipmentFlavorText = "Deep scratches and corrosion have eaten away at most of this coin, but it is still quite a relic! Maybe you can make a wish with it.";
    equipmentEffect = "Every party member gets (+2) damage per basic attack.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.SeveredTongue;
    equipmentName = "Severed Tongue";
    equipmentFlavorText = "A human tongue. Rad!";
    equipmentEffect = "While equipped, you can store up to (4) compliments.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.Picture;
    equipmentName = "Picture";
    // The animal is read once, when the table is built, so a Player_Animal saved afterwards shows
    // up only after the table is rebuilt.
    equipmentFlavorText = "A picture of " + GrabAnimalName() + ". It's not as cool anymore.";
    equipmentEffect = "It does nothing.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.BuddysBreakfast;
    // Buddy_Name is read when the table is built, and this name stays fixed from then on.
    equipmentName = ZPlayerPrefs.GetString("Buddy_Name") + "'s Breakfast";
    equipmentFlavorText = "The most nutritious and beautifully baked meal made by your best buddy.";
    equipmentEffect = "Slightly extends the duration of your block.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.SpoiledBreakfast;
    equipmentName = "Spoiled Breakfast";
    equipmentFlavorText = "A gross but intriguing meal full of maggots and broken dreams.";
    equipmentEffect = "Gain the \"Stinky\" debuff when entering combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.TheThing;
    equipmentName = "The Thing";
    equipmentFlavorText = "It is still as gross as you remember. You don't really want to equip it because it makes you feel like a terrible person.";
    equipmentEffect = "You start every battle with the \"Emotional Barrier\" buff.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.TheVeryBerry;
    equipmentName = "The Very Berry";
    equipmentFlavorText = "This is a Very Berry, last one of its kind. It holds the immense and dangerous power to make anyone who tastes it feel a bit happier.";
    equipmentEffect = "You start with the \"Positive Attitude\" buff at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.BadgeOfUltimateFriendship;
    equipmentName = "Badge of Ultimate Friendship";
    equipmentFlavorText = "This badge can only be worn by the most prestigious of friends. Everyone that sees it knows you mean friendly business.";
    equipmentEffect = "Chance to apply the \"Butterflies\" debuff to a random enemy at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.GlassOfWater;
    equipmentName = "Glass of Water";
    equipmentFlavorText = "You're surprised to see it stand so perfectly in your bag. Even when you're moving, the water stays placid. Could it be magic water?";
    equipmentEffect = "This is just plain water, but it will boost your max Friendship Points by (+10).";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.Pinecone;
    equipmentName = "Pinecone";
    equipmentFlavorText = "This pinecone looks suspicious. Almost like it knows too much. This sentient pinecone gives its holder the power to cheat death.";
    equipmentEffect = "When your Friendship Meter hits 0, instantly boost back up to full. Lose Pinecone on use.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.Oats;
    equipmentName = "Oats";
    equipmentFlavorText = "You kept these? They are made special for Botley, but I guess you can have them.";
    equipmentEffect = "Chance to apply the \"Unconditional Love\" effect to a random enemy at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.TootsTonic;
    equipmentName = "Toot's Tonic";
    equipmentFlavorText = "Kept one for yourself, huh? I'm sure Toot won't mind!";
    equipmentEffect = "Chance to apply the \"Dumb & Dizzy\" debuff to a random enemy at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.BeatBomb;
    equipmentName = "Beat Bomb";
    equipmentFlavorText = "This bomb explodes into a thousand shrieking notes. It sounds awful and usually leads to bleeding ears.";
    equipmentEffect = "If a party member leaves with this equipped, deal (+20) damage to your attacker. Lose Beat Bomb on use.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.ACoolHat;
    equipmentName = "A Cool Hat";
    equipmentFlavorText = "Enemies admire your cool hat and can't take their eyes off of it.";
    equipmentEffect = "You start with the \"Kudos\" buff at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.AStickWithExtraLength;
    equipmentName = "A Stick with Extra Length";
    equipmentFlavorText = "This stick is extra long, so that makes it extra cool.";
    equipmentEffect = "While equipped, you will always attack first in battle.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.LemonPieOfTheUndead;
    equipmentName = "Lemon Pie of the Undead";
    equipmentFlavorText = "While the name can sound quite scary, the Lemon Pie of the Undead seems like an ordinary lemon pie. But this one whispers things to you.";
    equipmentEffect = "Your special attack's cooldown is reset at start of battle.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.CandleOfPureLoneliness;
    equipmentName = "Candle of Pure Loneliness";
    equipmentFlavorText = "This candle holds the power of pure and immense loneliness that will surely make anyone depressed.";
    equipmentEffect = "Chance to apply the \"Insecure\" debuff to a random enemy at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.GemOfConfusingPerspective;
    equipmentName = "Gem of Confusing Perspective";
    equipmentFlavorText = "When peering inside the gem, different viewers might see different things. I see a wagon, though.";
    equipmentEffect = "Chance to apply the \"Existential Crisis\" debuff to a random enemy at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.LarposLeftKidney;
    equipmentName = "Larpo's Left Kidney";
    equipmentFlavorText = "It's still quite fresh. Larpo might want it back if you're willing to part with such a beautiful specimen.";
    equipmentEffect = "Extremely small chance to instantly befriend every enemy in combat. Yeah, it's that powerful.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.QuestionableBlackBelt;
    equipmentName = "Questionable Black Belt";
    equipmentFlavorText = "Whether it be for karate or keeping your pants up, you can't deny how shady this Black Belt looks and feels.";
    equipmentEffect = "When Friendship Points drop below 10, the \"Emotional Barrier\" buff is applied. Used only once per battle.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.TheHelmetOfSevenSpikes;
    // The name uses a digit, so a name lookup must pass "the helmet of 7 spikes".
    equipmentName = "The Helmet of 7 Spikes";
    equipmentFlavorText = "Upon further examination, the spikes looked poorly glued onto the cheaply made helmet. Still pretty rad!";
    equipmentEffect = "You start with the \"Muscle Memory\" buff at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.Sa;
    equipmentName = "Sa";
    equipmentFlavorText = "He is still just sitting in your bag, glaring at you with a calm smile.";
    equipmentEffect = "Deal (+5) damage with your basic attack, but deal (+1) damage to a random teammate.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.CanOfPears;
    equipmentName = "Can of Pears";
    equipmentFlavorText = "Aren't these Bean's pears? You kept them? Wow, you're kind of a monster. I hope he won't mind!";
    equipmentEffect = "Chance to apply the \"Awkward Silence\" effect to a random enemy at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.PearCake;
    equipmentName = "Pear Cake";
    equipmentFlavorText = "You can tell it was made it with love and a whole lot of ripe, juicy pears!";
    equipmentEffect = "Damage performed is doubled, but damage taken is also doubled.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.RollerSkates;
    equipmentName = "Roller Skates";
    equipmentFlavorText = "These bad boys will make you the fastest person in town or your money back, guaranteed!";
    equipmentEffect = "Your entire party moves faster outside of combat when walking around.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.Umbrella;
    equipmentName = "Umbrella";
    equipmentFlavorText = "From windy, rainy, and bloody storms, this umbrella has seen it all.";
    equipmentEffect = "You start with the \"Good Vibes\" buff at the start of combat.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.RubberDuck;
    equipmentName = "Rubber Duck";
    equipmentFlavorText = "It squeaks! What a cool, little bath toy! ";
    equipmentEffect = "Whenever you befriend an enemy, heal for (+5) Friendship Points.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.TimmyQuickFigurine;
    equipmentName = "Timmy Quick Figurine";
    equipmentFlavorText = "A small yet sturdy figurine of the speedy comic book character, Timmy Quick!";
    equipmentEffect = "Reduces total cooldown for special attack by 1.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);

    equipment = EquipmentList.CauldronRecipe;
    // The stored name starts as the saved RecipeName and can be replaced by SetRecipeName.
    // GetEquipmentName ignores it and reformats the saved preference instead, while
    // GetEquipmentByName still matches this stored value.
    equipmentName = ZPlayerPrefs.GetString("RecipeName");
    equipmentFlavorText = "Cauldron left it sitting in the sun all day to really ripen the flavor! Ignore the flies.";
    equipmentEffect = "Chance for REST to heal an extra (+5) Friendship Points.";
    data = new EquipmentInfo(equipmentName, equipmentFlavorText, equipmentEffect);
    PushEquipmentInfo(equipment, data);
  }

  /// <summary>
  /// Renames the recipe entry in place. This throws a NullReferenceException if no manager has
  /// built the table yet.
  /// </summary>
  public static void SetRecipeName (string name) {
    equipmentData[EquipmentList.CauldronRecipe].equipmentName = name;
  }

  /// <summary>
  /// Only membership is checked, so the None entry counts as valid.
  /// </summary>
  public static bool EquipmentValid (EquipmentList equipment) {
    if (equipmentData.ContainsKey(equipment)) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Builds the article-plus-animal phrase for the Picture's flavor text, falling back to "a dog"
  /// when no Player_Animal is saved.
  /// </summary>
  string GrabAnimalName () {
    if (!ZPlayerPrefs.HasKey("Player_Animal")) {
      return "a dog";
    }
    // For example, a saved "owl" gives "an owl" and "cat" gives "a cat".
    if (beginsWithVowel(ZPlayerPrefs.GetString("Player_Animal"))) {
      return "an " + ZPlayerPrefs.GetString("Player_Animal");
    }
    return "a " + ZPlayerPrefs.GetString("Player_Animal");
  }

  bool beginsWithVowel (string word) {
    // Only the first character is tested, and only against lowercase vowels, so "Owl" counts as
    // not beginning with a vowel.
    switch(word[0]) {
      case 'a':
      case 'e':
      case 'i':
      case 'o':
      case 'u':
        return true;
      default:
        return false;
    }
  }

  void PushEquipmentInfo(EquipmentList equipment, EquipmentInfo data)
  {
    // Dictionary.Add, so pushing the same enum value twice within one build throws
    // ArgumentException instead of overwriting.
    equipmentData.Add(equipment, data);
  }

  /// <summary>
  /// Logs every entry through PrintEquipment using MonoBehaviour.print. The order is the
  /// dictionary's enumeration order, not the enum's.
  /// </summary>
  void PrintAllEquipment ()
  {
    print("PRINTING EQUIPMENT...\n");

    foreach (KeyValuePair<EquipmentList, EquipmentInfo> kv in equipmentData)
    {
      PrintEquipment(kv.Value);
    }
  }

  void PrintEquipment (EquipmentInfo equipment)
  {
    print("\nNAME: " + equipment.equipmentName + "\nDESCRIPTION: " + equipment.equipmentFlavorText + "\nEFFECT: " + equipment.equipmentEffect + "\n");
  }
  
  // Grab an equipment enum by providing its name
  public static EquipmentList GetEquipmentByName (string name) {
    // Each stored name is lowercased but the argument is not, so callers must pass lowercase:
    // "coin" finds Coin, while "Coin" matches nothing and returns None. The first match in
    // dictionary order wins.
    foreach (KeyValuePair<EquipmentList, EquipmentInfo> kv in equipmentData) {
      if (kv.Value.equipmentName.ToLower().Equals(name)) {
        return kv.Key;
      }
    }
    return EquipmentList.None;
  }

  public static string GetEquipmentName (EquipmentList equipment)
  {
    // None is answered before the table lookup, with uppercase "NONE" rather than the stored
    // "None".
    if (equipment == EquipmentList.None) {
      return "NONE";
    }
    if (equipment == EquipmentList.CauldronRecipe) {
      // Split() with no arguments splits on whitespace and yields empty strings for repeated
      // spaces, which the loop skips. Each word gets its first letter uppercased, and the words
      // are rejoined with single spaces, so "apple  pie" becomes "Apple Pie".
      string[] inp = ZPlayerPrefs.GetString("RecipeName").Split();
      string final = string.Empty;
      foreach (string s in inp) {
        if (s.Length == 0) continue;
        final += s.ToCharArray()[0].ToString().ToUpper() + s.Substring(1);
        final += " ";
      }
      final = final.TrimEnd();
      return final;
    }
    // The indexer lookup throws KeyNotFoundException for a member without an entry, as do the
    // flavor and effect getters below, so check EquipmentValid first.
    return equipmentData[equipment].equipmentName;
  }

  public static string GetEquipmentFlavorText (EquipmentList equipment)
  {
    return equipmentData[equipment].equipmentFlavorText;
  }

  public static string GetEquipmentEffect (EquipmentList equipment)
  {
    return equipmentData[equipment].equipmentEffect;
  }

  /// <summary>
  /// Building in Awake fills the table before the Start methods of objects loaded with this one, so
  /// those Start methods can already use the static getters.
  /// </summary>
  void Awake()
  {
    BuildEquipmentData();
  }
}

/// <summary>
/// A plain mutable holder; its public fields let SetRecipeName rename an entry in place.
/// </summary>
class EquipmentInfo {
  public string equipmentName;
  public string equipmentFlavorText;
  public string equipmentEffect;

  public EquipmentInfo(string name, string flavorText, string effect) {
    equipmentName = name;
    equipmentFlavorText = flavorText;
    equipmentEffect = effect;
  }
}
