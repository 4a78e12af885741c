/*
 * Walks a set of NPCs out of town once the event fires. Every frame each remaining NPC moves at
 * leaveSpeed in its configured direction. It is destroyed once more than 18 units from the player,
 * and the event is ended when none are left.
 */
using UnityEngine;

public class Event_TownLeave : NPC_Event {
    private bool leaving;
    [SerializeField]
    private Leaveable[] leaveables;
    [SerializeField]
    private float leaveSpeed;

	public override void DoEvent () {
        leaving = true;
    }

	// Update is called once per frame
	void Update ()
    {
        if(leaving)
        {
            bool isEnd = true;
            foreach(Leaveable leave in leaveables)
            {
                // A destroyed GameObject compares equal to null in Unity, so removed NPCs are
                // skipped and no longer hold isEnd false.
                if(leave.npc != null)
                {
                    // Translate defaults to the NPC's own local axes, so a rotated NPC leaves
                    // along its rotated direction.
                    switch(leave.direction)
                    {
                        case(Leaveable.dir.DOWN):
                            {
                                leave.npc.transform.Translate(Vector3.down * leaveSpeed * Time.deltaTime);
                                break;
                            }
                        case(Leaveable.dir.UP):
                            {
                                leave.npc.transform.Translate(Vector3.up * leaveSpeed * Time.deltaTime);
                                break;
                            }
                        case (Leaveable.dir.LEFT):
                            {
                                leave.npc.transform.Translate(Vector3.left * leaveSpeed * Time.deltaTime);
                                break;
                            }
                        case (Leaveable.dir.RIGHT):
                            {
                                leave.npc.transform.Translate(Vector3.right * leaveSpeed * Time.deltaTime);
                                break;
                            }
                    }
                    // Distance is measured in 3D from Player2D.player; an NPC that never gets 18
                    // units away keeps the event running.
                    if(Vector3.Distance(leave.npc.transform.position, Player2D.player.transform.position) > 18)
                    {
                        Destroy(leave.npc.gameObject);
                    }
                    else
                    {
                        isEnd = false;
                    }
                }
            }
            if(isEnd)
            {
                EndEvent();
            }
        }
	}

    /// <summary>
    /// One inspector entry: the NPC to send off and the direction it walks.
    /// </summary>
    [System.Serializable]
    private class Leaveable
    {
        public GameObject npc;
        public dir direction;
        public enum dir
        {
            LEFT = 0,
            RIGHT = 1,
            UP = 2,
            DOWN = 3
        }
    }
}
