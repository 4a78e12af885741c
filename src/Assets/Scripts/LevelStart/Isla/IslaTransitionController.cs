/*
 * Stages Isla's arrival when "IslaTransition" is saved as 1, and in every case sets the party's
 * health-based sprite interpolation. Start runs its setup only under that flag: it hides the
 * player's and party members' children, detaches the camera at islaCam and hides Isla's body, arms
 * and eyes. Update then runs once, when the world loader's NPC is idle or there is no loader. It
 * restores those objects, places the party, fires "isla_arrive" and starts dialogue 4. The
 * completed flag limits Update's work to a single frame.
 */
using UnityEngine;

public class IslaTransitionController : MonoBehaviour
{
    [SerializeField] private Transform islaCam;
    [SerializeField] private Transform islaBody;
    [SerializeField] private Transform islaArms;
    [SerializeField] private Transform islaEyes;
    [SerializeField] private Transform traversalIsla;
    [SerializeField] private Transform IslaMasks;
    [SerializeField] private Vector3 targetPlayerPosition;
    [SerializeField] private Vector3 partyMemberAPosition;
    [SerializeField] private Vector3 partyMemberBPosition;
    [SerializeField] private CharacterSpriteInterpolater friendo;
    [SerializeField] private CharacterSpriteInterpolater memberA;
    [SerializeField] private CharacterSpriteInterpolater memberB;
    private bool completed;

    private void Update()
    {
        // Runs in the first frame where there is no world loader or its NPC's initiated flag is
        // false, and does not run again after completed is set.
        if (!completed && WorldLoader_2_5.worldLoader == null || (!completed && !WorldLoader_2_5.worldLoader.GetComponent<NPC>().initiated))
        {
            if (ZPlayerPrefs.GetInt("IslaTransition") == 1)
            {
                PartyManager.manager.gameObject.SetActive(false);
                Player2_5D.player.transform.GetChild(0).gameObject.SetActive(true);
                Player2_5D.player.transform.GetChild(1).gameObject.SetActive(true);
                PartyManager.manager.transform.GetChild(1).gameObject.SetActive(true);
                PartyManager.manager.transform.GetChild(2).gameObject.SetActive(true);
                // Reparenting the camera at sibling index 3 puts it back where Start found it as
                // GetChild(3).
                PartyCameraFollower.playerCam.gameObject.transform.parent = Player2_5D.player.transform;
                PartyCameraFollower.playerCam.gameObject.transform.SetSiblingIndex(3);
                PartyCameraFollower.playerCam.GetComponent<PartyCameraFollower>().enabled = true;
                IslaMasks.gameObject.SetActive(true);
                GetComponent<Animator>().SetTrigger("isla_arrive");
                traversalIsla.gameObject.SetActive(true);
                islaCam.gameObject.SetActive(true);
                islaBody.gameObject.SetActive(false);
                islaArms.gameObject.SetActive(false);
                islaEyes.gameObject.SetActive(false);

                // Start placed party child 0 at friendo's world position; here it takes
                // targetPlayerPosition as a local position instead.
                PartyManager.manager.transform.GetChild(0).transform.localPosition = targetPlayerPosition;
                PartyManager.manager.transform.GetChild(1).transform.localPosition = partyMemberAPosition;
                PartyManager.manager.transform.GetChild(2).transform.localPosition = partyMemberBPosition;

                GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(4);
                GetComponent<NPC>().InitiateDialouge(false, true);
                PartyManager.manager.SavePartyMemberLocations();
            }
            friendo.Setup();
            friendo.SetStartInterpolation(1);
            // The cast to float avoids integer division. A saved health of 5 over a maximum of 10
            // gives 0.5, where integer division would give 0.
            friendo.SetInterpolation((float)ZPlayerPrefs.GetInt("PartyMemberHealth_0") / PartyManager.manager.transform.GetChild(0).GetComponent<PartyMember>().GetMaxHealth());
            friendo.UpdateSprite();

            // Members A and B get an interpolation value only if the matching party child has a
            // PartyMember, so a smaller party leaves those sprites untouched.
            if (PartyManager.manager.transform.GetChild(1).GetComponent<PartyMember>() != null)
            {
                memberA.Setup();
                memberA.SetStartInterpolation(1);
                memberA.SetInterpolation((float)ZPlayerPrefs.GetInt("PartyMemberHealth_1") / PartyManager.manager.transform.GetChild(1).GetComponent<PartyMember>().GetMaxHealth());
                memberA.UpdateSprite();
            }

            if (PartyManager.manager.transform.GetChild(2).GetComponent<PartyMember>() != null)
            {
                memberB.Setup();
                memberB.SetStartInterpolation(1);
                memberB.SetInterpolation((float)ZPlayerPrefs.GetInt("PartyMemberHealth_2") / PartyManager.manager.transform.GetChild(2).GetComponent<PartyMember>().GetMaxHealth());
                memberB.UpdateSprite();
            }

            completed = true;
        }
    }

    void Start()
    {
        if (ZPlayerPrefs.GetInt("IslaTransition") == 1)
        {
            // Player child 3 is the camera. It is moved to islaCam and unparented, so it stays put
            // while its follower is disabled.
            Player2_5D.player.transform.GetChild(3).transform.position = islaCam.transform.position;
            Player2_5D.player.transform.GetChild(3).GetComponent<PartyCameraFollower>().enabled = false;
            Player2_5D.player.transform.GetChild(3).transform.parent = null;
            Player2_5D.player.transform.GetChild(0).gameObject.SetActive(false);
            Player2_5D.player.transform.GetChild(1).gameObject.SetActive(false);
            PartyManager.manager.transform.GetChild(1).gameObject.SetActive(false);
            PartyManager.manager.transform.GetChild(2).gameObject.SetActive(false);

            // Party child 0 is placed at friendo's world position so it lines up with that sprite
            // while the arrival is staged.
            PartyManager.manager.transform.GetChild(0).transform.position = friendo.transform.position;
            PartyManager.manager.transform.GetChild(1).transform.localPosition = partyMemberAPosition;
            PartyManager.manager.transform.GetChild(2).transform.localPosition = partyMemberBPosition;

            islaBody.gameObject.SetActive(false);
            islaArms.gameObject.SetActive(false);
            islaEyes.gameObject.SetActive(false);
        }
    }
}
