using UnityEngine;

public class Event_FadeToIsla : NPC_Event {

    [SerializeField]
    private SceneFader_2_5 fader;

    /// <summary>
    /// Set by DoEvent and cleared in Update once the fader is opaque, so the swap runs only once
    /// per trigger.
    /// </summary>
    private bool isFading = false;
    [SerializeField]
    private GameObject[] objectsToShow;
    [SerializeField]
    private GameObject[] objectsToHide;
    [SerializeField]
    private GameObject partyMemberA;
    [SerializeField]
    private GameObject partyMemberB;
    [SerializeField]
    private GameObject friendo;

    /// <summary>
    /// Chooses the trigger fired on this object's Animator when the fade completes: isla_idle when
    /// set, isla_transitionidle otherwise.
    /// </summary>
    [SerializeField]
    private bool arrivalTransition;
    [SerializeField]
    private bool ignoreColors;

    public override void DoEvent()
    {
        isFading = true;
        // The fader is unparented before it is activated, so it no longer moves with this object's
        // transform.
        fader.transform.parent = null;
        fader.SetupTransition(null, gameObject, Player2_5D.player.transform.position, true, DarknessController.darknessController.GetDarkness(), SceneFader_2_5.TargetPlayerDirection.RIGHT, true, false, true, true);
        fader.gameObject.SetActive(true);
    }

    void Start()
    {
        PartyManager.manager.LoadParty();
        foreach (Transform member in PartyManager.manager.transform)
        {
           if (member.GetComponent<PartyMember>() != null)
               member.GetComponent<PartyMember>().LoadHealth();
        }

        if (friendo != null)
        {
            CharacterSpriteInterpolater temp = friendo.GetComponent<CharacterSpriteInterpolater>();
            temp.Setup();
            temp.SetStartInterpolation(1.0f);
            // The ratio is saved health over max health; for example, 30 of 60 gives 0.5, applied
            // after the start interpolation is set to 1.
            temp.SetInterpolation(((float)ZPlayerPrefs.GetInt("PartyMemberHealth_0")) / ((float)PartyManager.manager.transform.GetChild(0).GetComponent<PartyMember>().GetMaxHealth()));
            temp.UpdateSprite();
        }

        if (partyMemberA != null)
        {
            if (PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>().ID != FriendlyEncounterActorInfo.CharacterID.NONE && partyMemberA.GetComponent<CharacterSpriteInterpolater>() != null)
            {
                Transform temp = PartyManager.manager.transform.GetChild(1);
                partyMemberA.GetComponent<Animator>().runtimeAnimatorController = temp.GetComponent<Animator>().runtimeAnimatorController;
                // The idle trigger name is the party member's object name, lowercased, plus
                // _idlef.
                partyMemberA.GetComponent<Animator>().SetTrigger(temp.name.ToLower() + "_idlef");
                partyMemberA.transform.parent.gameObject.SetActive(true);
                CharacterSpriteInterpolater temp2 = partyMemberA.GetComponent<CharacterSpriteInterpolater>();
              
                temp2.Setup();
                temp2.SetStartInterpolation(1.0f);
                temp2.SetInterpolation(((float)ZPlayerPrefs.GetInt("PartyMemberHealth_1")) / ((float)PartyManager.manager.transform.GetChild(1).GetComponent<PartyMember>().GetMaxHealth()));
                temp2.UpdateSprite();
            }
            else
                partyMemberA.transform.parent.gameObject.SetActive(false);
        }

        if (partyMemberB != null)
        {
            // Same as partyMemberA, but for party child 2 and the PartyMemberHealth_2 value.
            if (PartyManager.manager.transform.GetChild(2).GetComponent<PartyFollower>().ID != FriendlyEncounterActorInfo.CharacterID.NONE && partyMemberB.GetComponent<CharacterSpriteInterpolater>() != null)
            {
                Transform temp = PartyManager.manager.transform.GetChild(2);
                partyMemberB.GetComponent<Animator>().runtimeAnimatorController = temp.GetComponent<Animator>().runtimeAnimatorController;
                partyMemberB.GetComponent<Animator>().SetTrigger(temp.name.ToLower() + "_idlef");
                partyMemberB.transform.parent.gameObject.SetActive(true);
                CharacterSpriteInterpolater temp2 = partyMemberB.GetComponent<CharacterSpriteInterpolater>();

                temp2.Setup();
                temp2.SetStartInterpolation(1.0f);
                temp2.SetInterpolation(((float)ZPlayerPrefs.GetInt("PartyMemberHealth_2")) / ((float)PartyManager.manager.transform.GetChild(2).GetComponent<PartyMember>().GetMaxHealth()));
                temp2.UpdateSprite();
            }

            else
                partyMemberB.transform.parent.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (isFading)
        {
            // Reads the fader's own SpriteRenderer alpha each frame; the swap waits until it is at
            // least 1.
            if (fader.GetComponent<SpriteRenderer>().color.a >= 1.0f)
            {
                PartyManager.manager.LoadParty();
                foreach (GameObject gObject in objectsToShow)
                    gObject.gameObject.SetActive(true);
                foreach (GameObject gObject in objectsToHide)
                    gObject.gameObject.SetActive(false);

                isFading = false;
                if (partyMemberA != null)
                {
                    if (PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>().ID != FriendlyEncounterActorInfo.CharacterID.NONE)
                    {
                        Transform temp = PartyManager.manager.transform.GetChild(1);
                        if (!ignoreColors)
                            partyMemberA.GetComponent<Animator>().runtimeAnimatorController = temp.GetComponent<Animator>().runtimeAnimatorController;
                        partyMemberA.GetComponent<Animator>().SetTrigger(temp.name.ToLower() + "_idlef");
                        partyMemberA.transform.parent.gameObject.SetActive(true);
                    }
                    else
                        partyMemberA.transform.parent.gameObject.SetActive(false);
                }

                if (partyMemberB != null)
                {
                    if (PartyManager.manager.transform.GetChild(2).GetComponent<PartyFollower>().ID != FriendlyEncounterActorInfo.CharacterID.NONE)
                    {
                        Transform temp = PartyManager.manager.transform.GetChild(2);
                        if (!ignoreColors)
                            partyMemberB.GetComponent<Animator>().runtimeAnimatorController = temp.GetComponent<Animator>().runtimeAnimatorController;
                        partyMemberB.GetComponent<Animator>().SetTrigger(temp.name.ToLower() + "_idlef");
                        partyMemberB.transform.parent.gameObject.SetActive(true);
                    }
                    else
                        partyMemberB.transform.parent.gameObject.SetActive(false);
                }
                
                // The idle trigger is skipped if this object has no Animator.
                if (GetComponent<Animator>() != null)
                {
                    if (arrivalTransition)
                        GetComponent<Animator>().SetTrigger("isla_idle");
                    else
                        GetComponent<Animator>().SetTrigger("isla_transitionidle");
                }
                EndEvent();
            }
        }
    }
}
