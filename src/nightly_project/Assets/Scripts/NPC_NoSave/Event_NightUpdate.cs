/*
 * Gives a townsperson a random line from possibleResponses each time it is talked to. On start,
 * unless named Botley, it renames and localizes the chains for the battle or leaving scene, chosen
 * from the parent's or its own name. It then fills in the player name and can route every message
 * to a given message box.
 */
using System.Collections.Generic;
using UnityEngine;

public class Event_NightUpdate : NPC_Event
{
    public List<NpcDialougeChain> possibleResponses;
    public string idleAnimationTrigger, talkAnimationTrigger;
    public GameObject messageBox;
    private bool nightEnabled;
    [SerializeField]
    private bool usesPlayerPrefs = true;
    // Use this for initialization
    void Start()
    {
        if (!gameObject.name.Contains("Botley"))
        {
            // Ids become Town Panic 1, Town Panic 2 and so on in list order before the localize
            // call.
            if (transform.parent.gameObject.name.Contains("During Battle"))
            {
                int num = 1;
                foreach (NpcDialougeChain chain in possibleResponses)
                {
                    chain.id = "Town Panic " + num.ToString();
                    num++;
                }
                LocalizationManager.Localize(ref possibleResponses, 3, "Town Panic");
            }
            if (transform.parent.gameObject.name.Contains("After Battle") || gameObject.name.Contains("Follower"))
            {
                int num = 1;
                foreach (NpcDialougeChain chain in possibleResponses)
                {
                    chain.id = "Leave Town " + num.ToString();
                    num++;
                }
                LocalizationManager.Localize(ref possibleResponses, 3, "Leaving Town");
            }
            if (usesPlayerPrefs)
            {
                // Only chains 0 and 3 get the name, so with this flag set the list needs at least
                // four chains.
                possibleResponses[0].dialogue[0].text = possibleResponses[0].dialogue[0].text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
                possibleResponses[3].dialogue[0].text = possibleResponses[3].dialogue[0].text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
            }
        }
        
        if (messageBox != null)
        {
            foreach (NpcDialougeChain chain in possibleResponses)
            {
                foreach (NPCMessage mess in chain.dialogue)
                {
                    mess.specificMessageBox = messageBox.GetComponent<MessageBox>();
                }
            }
        }
    }
    private void OnEnable()
    {
        // The first enable only sets the flag; later enables turn the BoxCollider2D back on if
        // there is one.
        if (nightEnabled && GetComponent<BoxCollider2D>() != null)
        {
            GetComponent<BoxCollider2D>().enabled = true;
        }
        nightEnabled = true;
    }
    public override void DoEvent()
    {
        // Integer Random.Range excludes the count, so any chain can be chosen; an empty list would
        // fail here.
        GetComponent<NPC>().InsertDialouge(possibleResponses[Random.Range(0, possibleResponses.Count)].dialogue);

        EndEvent();
    }
}
