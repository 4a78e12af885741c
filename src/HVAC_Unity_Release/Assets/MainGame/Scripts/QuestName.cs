// The chapter 3 quests, in the order QuestController sets them up
public enum QuestName
{
    FishItOut,
    AFriendInHighPlaces,
    GoodBoy,
    NervousLover,
    SewerMan,
    NewRecipe,
    GrandmaOfDarkness,
    WaterMe,
    TheLavaLamp,
    AGrandAdventure,
    Puzzled,
    BirdWatching,
    SpecialDelivery,
    Shady,
    BandAid,
    AHardPlace,
    OnTheHouse,
    HowToBlacksmith
}
