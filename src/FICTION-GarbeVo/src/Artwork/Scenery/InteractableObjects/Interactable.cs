/*
 * Start pairs the parallel texts and delays arrays into messages and finds the scene object named
 * "MessageBox". DoEvent passes those pairs to its DEMO_MessageBox, and subclasses override DoEvent
 * or read messages directly.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Interactable : MonoBehaviour {

    public Font printFont;

    public string[] texts;
    public float[] delays;

    public List<KeyValuePair<String, float>> messages;

    [SerializeField]
    private GameObject mMessageBox;

    private int currentMessage;
    private bool isReading;

    public void Start() {

        messages = new List<KeyValuePair<String, float>>();

        if (texts.Length > 0) {
            
            for(int i = 0; i < texts.Length; i++) {
                // Pairs texts[i] with delays[i], so delays needs at least as many entries as
                // texts.
                messages.Add(new KeyValuePair<string, float>(texts[i], delays[i]));
            }
        }
        mMessageBox = GameObject.Find("MessageBox");
    
    }

    public virtual void DoEvent() {
        // An empty list shows nothing.
        if (messages.Count > 0) {
            mMessageBox.GetComponent<DEMO_MessageBox>().StartMessage(messages);
        }
    }

    public List<KeyValuePair<String, float>> getMessages() {
        return messages;
    }
}
