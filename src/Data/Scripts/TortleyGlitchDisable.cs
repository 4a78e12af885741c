/*
 * While the owning NPC's dialogue runs and is more than six messages from its end, every listed
 * shaker shakes in proportion to dialogue progress. DoEvent restores the scene and ends the event:
 * party colors and positions, UI, camera settings and the colored world all come back, and the
 * player is left frozen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TortleyGlitchDisable : NPC_Event {

    [SerializeField] private List<ObjectShaker> glitchShakers;

    [SerializeField] private GameObject blackSpook;
    [SerializeField] private GameObject coloredWorld, blackWhiteWorld;
    [SerializeField] private Vector3 playerReturnPos;
    [SerializeField] private Vector3 partyMemberAPos, partyMemberBPos;
    [SerializeField] private Vector3 companionPos;

    private bool glitching = true;

    public override void DoEvent() {
        UndoGlitch();

        EndEvent();
    }

    // Update is called once per frame
    void Update () {

        if (GetComponent<NPC>().initiated && 
            GetComponent<NPC>().GetCurrentIndex() < GetComponent<NPC>().GetDialogue().Count - 6) {

            glitching = true;

            // Example: index 10 of 40 messages gives 0.25, so the shake is 0.0375. Shaking stops
            // from index 34 on, so the 0.15 maximum is never reached.
            float percent = (float)GetComponent<NPC>().GetCurrentIndex() / GetComponent<NPC>().GetDialogue().Count;

            foreach(ObjectShaker s in glitchShakers) {

                s.InitiateShake(Mathf.Lerp(0f, 0.15f, percent), true);
            }

        }

    }

    private void UndoGlitch() { //Snap back

        if (TortleyGlitchNPC.originalColors != null) {
            // originalColors is indexed by party child, so it must not hold more entries than
            // PartyManager has children. The child named Friendo keeps its interpolater on its own
            // child 1.
            for (int i = 0; i < TortleyGlitchNPC.originalColors.Count; i++) {

                if (PartyManager.manager.transform.GetChild(i).gameObject.name == "Friendo") {

                    PartyManager.manager.transform.GetChild(i).GetChild(1).GetComponent<CharacterSpriteInterpolater>().SetInterpolation(TortleyGlitchNPC.originalColors[i]);
                } else {

                    PartyManager.manager.transform.GetChild(i).GetComponent<CharacterSpriteInterpolater>().SetInterpolation(TortleyGlitchNPC.originalColors[i]);
                }
            }
        }

        Player2_5D.player.interactEnabled = true;
        PartyManager.EnableUI();

        Player2_5D.player.transform.localPosition = playerReturnPos;

        // All party children are re-enabled before members 1 and 2 are placed.
        foreach (Transform t in PartyManager.manager.transform) {

            t.gameObject.SetActive(true);
        }

        PartyManager.manager.transform.GetChild(1).transform.localPosition = partyMemberAPos;
        PartyManager.manager.transform.GetChild(2).transform.localPosition = partyMemberBPos;


        CompanionFollower.follower.transform.localPosition = companionPos;

        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0f;
        Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0f;

        blackSpook.gameObject.SetActive(false);

        coloredWorld.gameObject.SetActive(true);
        blackWhiteWorld.gameObject.SetActive(false);

        Camera.main.backgroundColor = EnvironmentSpriteFactory.GetCameraColor();

        // Switches back to a perspective camera with a 45-degree field of view and a 0.3 near
        // clip.
        Camera.main.orthographic = false;
        Camera.main.fieldOfView = 45f;

        Camera.main.nearClipPlane = 0.3f;

        EnvironmentFader.fader.GetComponent<BoxCollider>().enabled = true;

        // FindObjectsOfType returns only active objects, so sprites on inactive objects keep their
        // black-and-white setting.
        SpriteColorUpdater[] allSprites = FindObjectsOfType<SpriteColorUpdater>();

        foreach(SpriteColorUpdater u in allSprites) {

            u.DisableBlackWhite();
        }

        Player2_5D.player.FreezePlayer();
    }
}
