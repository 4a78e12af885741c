/*
 * Shows a fixed welcome sequence in the demo message box two seconds after the scene starts. Start
 * builds the messages, two of which include the saved greeting and player name, and finds the
 * object named MessageBox. Update counts the delay down, and DoEvent hands the list to
 * DEMO_MessageBox and clears the delay flag. It then fires only once, until DelayMessage arms it
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuddyDialouge : MonoBehaviour {

    /// <summary>
    /// Each entry pairs a line of text with a float, and every line here uses 0.
    /// </summary>
    public List<KeyValuePair<string, float>> messages;

    public GameObject mMessageBox;

    private int currentMessage;
    private bool isReading;
    private bool isDelayed;
    private float delay = 2f;

	// Use this for initialization
	public void Start ()
    {
        messages = new List<KeyValuePair<string, float>>();
        messages.Add(new KeyValuePair<string, float>("Oh, " + ZPlayerPrefs.GetString("Player_Greet") + "! You made it!", 0f));
        messages.Add(new KeyValuePair<string, float>("I bet you've noticed that things look a little different.", 0f));
        messages.Add(new KeyValuePair<string, float>("I learned how to better visualize our world so we can have even more fun in it!", 0f));
        messages.Add(new KeyValuePair<string, float>("I've also built us our own home so that we can spend even more time together.", 0f));
        messages.Add(new KeyValuePair<string, float>("This is your new bedroom, and there's even more for us to discover!", 0f));
        messages.Add(new KeyValuePair<string, float>("There are still a few things I need to do. But in the mean time, feel free to explore your bedroom.", 0f));
        messages.Add(new KeyValuePair<string, float>("Welcome home " + ZPlayerPrefs.GetString("Player_Name") + " :)", 0f));

        // Found by name, so the scene needs an object called MessageBox that has a DEMO_MessageBox
        // component.
        mMessageBox = GameObject.Find("MessageBox");
        isDelayed = true;
    }

    private void Update()
    {
        if (isDelayed)
        {
            delay -= Time.deltaTime;
            if(delay < 0)
            {
                DoEvent();
            }
        }
    }

    public virtual void DoEvent()
    {
        if (messages.Count > 0)
        {
            mMessageBox.GetComponent<DEMO_MessageBox>().StartMessage(messages, true);
        }

        isDelayed = false;
    }

    /// <summary>
    /// Restarts the two-second countdown; the same list is sent again when it runs out.
    /// </summary>
    public void DelayMessage()
    {
        isDelayed = true;
        delay = 2f;
    }

    public List<KeyValuePair<string, float>> getMessages()
    {
        return messages;
    }
}
