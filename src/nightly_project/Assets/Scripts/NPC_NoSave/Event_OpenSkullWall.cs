/*
 * Records in saved prefs that the teeth or eyes door was used, then has the parent SkullWall_2D
 * take that door state and ends.
 */
using UnityEngine;

public class Event_OpenSkullWall : NPC_Event {
    [SerializeField]
    private SkullWall_2D.state myType;
    public override void DoEvent()
    {
        if (myType == SkullWall_2D.state.teeth)
        {
            ZPlayerPrefs.SetInt("usedTeeth", 1);
        }
        
        else if (myType == SkullWall_2D.state.eyes)
        {
            ZPlayerPrefs.SetInt("usedEyes", 1);
        }
        
        transform.parent.GetComponent<SkullWall_2D>().SetDoorState(myType);

        EndEvent();
    }
}
