// Animals the buddy has heard of, for the player's favourite animal
public static class AnimalList
{
    /// <summary>
    /// 54 lowercase entries with no repeats; "polar bear" is the only one with a space, and "bear"
    /// is also an entry of its own.
    /// </summary>
    public static string[] animals = { "dog", "cat", "horse", "cow", "pig", "sheep", "goat", "chicken", "duck", "rabbit", "mouse", "rat",
        "hamster", "fish", "bird", "parrot", "owl", "eagle", "penguin", "lion", "tiger", "bear", "polar bear", "wolf", "fox", "deer", "moose",
        "elephant", "giraffe", "zebra", "monkey", "gorilla", "panda", "koala", "kangaroo", "camel", "hippo", "rhino", "snake", "lizard",
        "turtle", "frog", "shark", "whale", "dolphin", "octopus", "crab", "bee", "butterfly", "spider", "squirrel", "otter", "bat", "seal" };
}
