/*
 * Optionally makes targetSlasher slash downward once. It then sets the shared override flag and
 * locks or unlocks that slasher.
 */
using UnityEngine;

public class Event_EnableSlash : NPC_Event
{
    [SerializeField]
    private bool performSlash;
    [SerializeField]
    private bool lockSlash, unlockSlash;
    [SerializeField]
    private SlashController targetSlasher;
    [SerializeField]
    private bool enableOverride = true;

    public override void DoEvent()
    {
        if(performSlash && targetSlasher != null)
        {
            targetSlasher.Slash(Player2_5D.direction.DOWN);
        }

        if(enableOverride)
        {
            // overrideSlash is static, so this value applies to every SlashController, not only
            // targetSlasher.
            SlashController.overrideSlash = true;
        }
        else
        {
            SlashController.overrideSlash = false;
        }

        if(lockSlash)
        {
            targetSlasher.lockSlash = true;
        }
        // This check runs after the lock step, so with both flags set the slasher ends up
        // unlocked.
        if(unlockSlash)
        {
            targetSlasher.lockSlash = false;
        }
        EndEvent();
    }
}
