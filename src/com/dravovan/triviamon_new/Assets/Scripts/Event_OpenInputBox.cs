/*
 * Opens a shared input box during an NPC conversation and attaches the handler component that
 * matches inputEvent. The handler receives this event and, where needed, the accepted answers or
 * numbers. InsertResponse inserts the chain at a given index of responses into the NPC's dialogue,
 * so the order of responses decides which answer leads where. Before the box is shown, DoEvent
 * writes the player's name into it and sets the player portrait's interpolation from current
 * health. In the editor, ticking build fills responses with labelled empty chains for the selected
 * type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Update run in the editor, which is what lets the build checkbox generate
/// templates outside Play mode.
/// </summary>
[ExecuteInEditMode]
public class Event_OpenInputBox : NPC_Event {

    public enum InputBoxEvents
    {
        SetMoveName, YesNo, Specific, Number, AnswerResponsePair, Numbley, TownName, RecipeName, ThatGuy, SongName
    }

    /// <summary>
    /// This is the inspector trigger for BuildTemplate, and it is reset to false as soon as it
    /// fires.
    /// </summary>
    [SerializeField]
    private bool build;
    [SerializeField]
    public GameObject inputBox;
    [SerializeField]
    public InputBoxEvents inputEvent;
    /// <summary>
    /// specificAnswers are passed only to the Specific and AnswerResponsePair handlers, and
    /// specificNumbers only to Number.
    /// </summary>
    [SerializeField]
    public string[] specificAnswers;
    public int[] specificNumbers;
    /// <summary>
    /// InsertResponse indexes into this list. For YesNo, BuildTemplate lays out 0 as yes, 1 as no
    /// and 2 as misc.
    /// </summary>
    public List<NpcDialougeChain> responses;

    void Update()
    {
        if(build)
        {
            BuildTemplate();
        }
    }

    public override void DoEvent()
    {
        // Writes the saved player name, upper-cased, into a TextMesh four levels below the box's
        // first child, so the box hierarchy must keep that shape.
        inputBox.gameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Name").ToUpper();

        // Every InputBoxEvents value has a case here. A new value needs one too, or the box opens
        // with no handler attached.
        switch(inputEvent)
        {
            case InputBoxEvents.SetMoveName:
                inputBox.AddComponent<MoveName_InputBox>();
                inputBox.GetComponent<MoveName_InputBox>().SetInputBoxEvent(this);
            break;
            case InputBoxEvents.YesNo:
                inputBox.AddComponent<YesNo_InputBox>();
                inputBox.GetComponent<YesNo_InputBox>().SetInputBoxEvent(this);
            break;
            case InputBoxEvents.Specific:
                inputBox.AddComponent<AnswerSpecific_InputBox>();
                inputBox.GetComponent<AnswerSpecific_InputBox>().SetInputBoxEvent(this);
                inputBox.GetComponent<AnswerSpecific_InputBox>().SetAnswer(specificAnswers);
            break;
            case InputBoxEvents.Number:
                inputBox.AddComponent<NumberSpecific_InputBox>();
                inputBox.GetComponent<NumberSpecific_InputBox>().SetInputBoxEvent(this);
                inputBox.GetComponent<NumberSpecific_InputBox>().SetAnswer(specificNumbers);
            break;
            case InputBoxEvents.Numbley:
                inputBox.AddComponent<Numbley_InputBox>();
                inputBox.GetComponent<Numbley_InputBox>().SetInputBoxEvent(this);
                break;
            case InputBoxEvents.TownName:
                inputBox.AddComponent<TownName_InputBox>();
                // The TownName and RecipeName handlers also receive the speaking NPC.
                inputBox.GetComponent<TownName_InputBox>().speakingNPC = GetComponent<NPC>();
                inputBox.GetComponent<TownName_InputBox>().SetInputBoxEvent(this);
                break;
            case InputBoxEvents.AnswerResponsePair:
                inputBox.AddComponent<AnswerResponsePair_InputBox>();
                inputBox.GetComponent<AnswerResponsePair_InputBox>().SetInputBoxEvent(this);
                inputBox.GetComponent<AnswerResponsePair_InputBox>().SetAnswer(specificAnswers);
                break;
            case InputBoxEvents.RecipeName:
                inputBox.AddComponent<RecipeName_InputBox>();
                inputBox.GetComponent<RecipeName_InputBox>().speakingNPC = GetComponent<NPC>();
                inputBox.GetComponent<RecipeName_InputBox>().SetInputBoxEvent(this);
                break;
            case InputBoxEvents.ThatGuy:
                inputBox.AddComponent<ThatGuy_InputBox>();
                inputBox.GetComponent<ThatGuy_InputBox>().SetInputBoxEvent(this);
                break;
            case InputBoxEvents.SongName:
                inputBox.AddComponent<SongName_InputBox>();
                inputBox.GetComponent<SongName_InputBox>().SetInputBoxEvent(this);
                break;
        }

        // The box is activated only after the handler is attached and the portrait sprite is
        // rescaled.
        inputBox.gameObject.transform.GetChild(0).GetChild(2).localScale = new Vector3(1.08f, 1.08f, 1.08f);

        inputBox.gameObject.SetActive(true);

        GameObject playerSprite = inputBox.transform.GetChild(0).GetChild(2).gameObject;

        // The interpolator is added on the first opening and reused after that.
        if (playerSprite.GetComponent<CharacterSpriteInterpolater>() == null)
        {
            playerSprite.AddComponent<CharacterSpriteInterpolater>();
        }

        playerSprite.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
        // Both health values are cast to float so integer division does not truncate the ratio to
        // 0. For example, 30 of 40 health gives 0.75, against a start value of 1.
        playerSprite.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(((float)Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth()) / ((float)Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth()));
        playerSprite.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
    }

    /// <summary>
    /// responseID must be a valid index into responses.
    /// </summary>
    public void InsertResponse(int responseID)
    {
       GetComponent<NPC>().InsertDialouge(responses[responseID].dialogue);
    }

    private void BuildTemplate()
    {
        // Cleared first so each tick of the checkbox builds the template once.
        build = false;
        switch (inputEvent)
        {
            // SetMoveName and every type without a case leave responses untouched. YesNo, Specific
            // and Number replace the whole list, discarding any authored chains.
            case InputBoxEvents.SetMoveName:
                
            break;
            case InputBoxEvents.YesNo:
                responses = new List<NpcDialougeChain>();
                NpcDialougeChain yesDialouge = new NpcDialougeChain();
                // Each chain gets an id label and no dialogue yet.
                yesDialouge.id = "YES RESPONSE";
                responses.Add(yesDialouge);
                NpcDialougeChain noDialouge = new NpcDialougeChain();
                noDialouge.id = "NO RESPONSE";
                responses.Add(noDialouge);
                NpcDialougeChain miscDialouge = new NpcDialougeChain();
                miscDialouge.id = "MISC RESPONSE";
                responses.Add(miscDialouge);
            break;
            case InputBoxEvents.Specific:
                responses = new List<NpcDialougeChain>();
                NpcDialougeChain correctDialouge = new NpcDialougeChain();
                correctDialouge.id = "CORRECT RESPONSE";
                responses.Add(correctDialouge);
                NpcDialougeChain wrongDialouge = new NpcDialougeChain();
                wrongDialouge.id = "WRONG RESPONSE";
                responses.Add(wrongDialouge);
            break;
            case InputBoxEvents.Number:
                // Number adds a third chain for input that is not a number.
                responses = new List<NpcDialougeChain>();
                NpcDialougeChain correctNumberDialouge = new NpcDialougeChain();
                correctNumberDialouge.id = "CORRECT RESPONSE";
                responses.Add(correctNumberDialouge);
                NpcDialougeChain wrongNumberDialouge = new NpcDialougeChain();
                wrongNumberDialouge.id = "WRONG RESPONSE";
                responses.Add(wrongNumberDialouge);
                NpcDialougeChain notANumberDialouge = new NpcDialougeChain();
                notANumberDialouge.id = "NO NUMBER RESPONSE";
                responses.Add(notANumberDialouge);
                break;
        }
    }
}
