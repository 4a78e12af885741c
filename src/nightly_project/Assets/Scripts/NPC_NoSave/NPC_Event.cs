/*
 * Base for scripted NPC events; EndEvent advances the NPC's message box.
 */
using UnityEngine;

public class NPC_Event : MonoBehaviour {

    public virtual void DoEvent()
    {
        EndEvent();
    }

    public void EndEvent()
    {
        GetComponent<NPC>().GetNPCMessageBox().Read();
    }
}
