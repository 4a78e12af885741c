/*
 * Changes the player's frozen or interaction state according to setting, acting on the first
 * player type found in the order 2D, 2.5D, 3D. UnInitiate also unfreezes the player and clears the
 * NPC's initiated flag. The event ends after the change.
 */
using UnityEngine;

public class Event_UnfreezePlayer : NPC_Event
{

    public enum Setting
    {
        UnFreeze,
        Freeze,
        LockInteraction,
        UnlockInteraction,
        UnInitiate
    }

    public Setting setting;

    public override void DoEvent()
    {
        if (Player2D.player != null)
        {
            if (setting == Setting.UnFreeze)
            {
                // For the 2D player, an NPC with ignoreFreeze leaves the player frozen on both
                // UnFreeze and UnInitiate.
                if (!GetComponent<NPC>().ignoreFreeze)
                {
                    Player2D.player.UnfreezePlayer();
                }
            }
            else
            {
                if (setting == Setting.Freeze)
                {
                    Player2D.player.FreezePlayer();
                }
                else
                {
                    if (setting == Setting.LockInteraction)
                    {
                        Player2D.player.interactEnabled = false;
                    }
                    else
                    {
                        if (setting == Setting.UnlockInteraction)
                        {
                            Player2D.player.interactEnabled = true;
                        }else
                        {
                            // Reached only by UnInitiate, since the other four settings are
                            // handled above.
                            if (!GetComponent<NPC>().ignoreFreeze)
                            {
                                Player2D.player.UnfreezePlayer();                               
                            }

                            GetComponent<NPC>().initiated = false;
                        }
                    }
                }
            }
        }
        else if (Player2_5D.player != null)
        {
            if (setting == Setting.UnFreeze)
            {
                // The 2.5D branch does not check ignoreFreeze.
                Player2_5D.player.UnfreezePlayer();
            }
            else
            {
                if (setting == Setting.Freeze)
                {
                    Player2_5D.player.FreezePlayer();
                }
                else
                {
                    if (setting == Setting.LockInteraction)
                    {
                        Player2_5D.player.interactEnabled = false;
                    }
                    else
                    {
                        if (setting == Setting.UnlockInteraction)
                        {
                            Player2_5D.player.interactEnabled = true;
                        }else if(setting == Setting.UnInitiate)
                        {
                            Player2_5D.player.UnfreezePlayer();
                            GetComponent<NPC>().initiated = false;
                        }
                    }
                }
            }
        }else if(Player3D.player != null)
        {
            // The 3D player has no separate interaction toggle. UnFreeze, UnlockInteraction and
            // UnInitiate all unfreeze, while Freeze and LockInteraction both freeze.
            if(setting == Setting.UnFreeze || setting == Setting.UnlockInteraction || setting == Setting.UnInitiate)
            {
                Player3D.UnFreeze();
                if (setting == Setting.UnInitiate)
                {
                    GetComponent<NPC>().initiated = false;
                }
            }else
            {
                Player3D.Freeze();
            }
        }
        // If no player exists, nothing changes but the event still ends.
        EndEvent();
    }

}
