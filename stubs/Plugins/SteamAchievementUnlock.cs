// Stand-in for the Steam achievements wrapper: records the unlocked achievements, no Steam.
using System.Collections.Generic;

public static class SteamAchievementUnlock
{
    public enum Achievement
    {
        OUR_NEW_TOWN,
        WAKEY_WAKEY,
        OUR_HERO,
        MY_BUTTON,
        FORGIVE_ME,
        HOW_DOES_IT_TASTE,
        NEED_A_HAND,
        COLLECTABLE,
        YOURE_SO_TALENTED,
        TASTES_LIKE_GWANDMA,
        POINTLESS,
        FLAWLESS_FRIENDSHIP
    }

    public static readonly HashSet<Achievement> unlocked = new HashSet<Achievement>();

    public static void UnlockAchievement(Achievement achievement)
    {
        unlocked.Add(achievement);
    }
}
