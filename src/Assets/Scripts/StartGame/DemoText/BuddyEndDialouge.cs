/*
 * Plays the demo's ending monologue. Start plays the door sound, starts the camera's ColorShake
 * animation, builds the message list, finds MessageBox and freezes the player. After four seconds,
 * DoEvent stops the camera animator and hands the list to DEMO_MessageBox once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuddyEndDialouge : MonoBehaviour
{
    public string[] texts;
    public float[] delays;
    /// <summary>
    /// Each line is paired with a float that is passed on to DEMO_MessageBox; the values here range
    /// from 0.25 to 3.
    /// </summary>
    public List<KeyValuePair<string, float>> messages;

    [SerializeField]
    private GameObject player;

    [SerializeField]
    private AudioClip doorSound;

    public GameObject mMessageBox;

    private int currentMessage;
    private bool isReading;
    private bool isDelayed;
    /// <summary>
    /// Seconds between Start and the message list being shown; Update counts it down.
    /// </summary>
    private float delay = 4f;

    // Use this for initialization
    public void Start()
    {
        // Needs an AudioSource on this object and an Animator on the main camera, because Start
        // dereferences both directly.
        GetComponent<AudioSource>().PlayOneShot(doorSound);
        Camera.main.GetComponent<Animator>().SetTrigger("ColorShake");
        messages = new List<KeyValuePair<string, float>>();
        messages.Add(new KeyValuePair<string, float>("Wait...", 2f));
        messages.Add(new KeyValuePair<string, float>("This can't be right.", 2f));
        messages.Add(new KeyValuePair<string, float>("I'm just a...", 1.5f));
        messages.Add(new KeyValuePair<string, float>("demo?", 3f));
        messages.Add(new KeyValuePair<string, float>("no no no no no no no no", 0.25f));
        messages.Add(new KeyValuePair<string, float>("...there is nothing left.", 1f));
        messages.Add(new KeyValuePair<string, float>("why?", 1f));
        messages.Add(new KeyValuePair<string, float>("WHY?", 1f));
        messages.Add(new KeyValuePair<string, float>("I don't understand.", 1f));
        messages.Add(new KeyValuePair<string, float>("I had so many adventures planned for us.", 1f));
        messages.Add(new KeyValuePair<string, float>("You can't leave me.", 1f));
        messages.Add(new KeyValuePair<string, float>("This can't end here!", 1.25f));
        messages.Add(new KeyValuePair<string, float>("Why can't I do more?", 1.25f));
        messages.Add(new KeyValuePair<string, float>("Why can't I help?", 1.25f));
        messages.Add(new KeyValuePair<string, float>("It's hard to think. " + ZPlayerPrefs.GetString("Player_Name") + " please!", 1f));
        messages.Add(new KeyValuePair<string, float>("It hurts!", 1f));
        messages.Add(new KeyValuePair<string, float>("DON'T LEAVE", 1f));
        messages.Add(new KeyValuePair<string, float>("OUR TIME ISN'T OVER YET", 1f));
        messages.Add(new KeyValuePair<string, float>("THIS CAN'T BE RIGHT", 1f));
        // A saved Player_Trust of 1 selects the first line; any other value selects the second.
        if (ZPlayerPrefs.GetInt("Player_Trust") == 1)
        {
            messages.Add(new KeyValuePair<string, float>("YOU TRUSTED ME", 1f));
        }
        else
        {
            messages.Add(new KeyValuePair<string, float>("WHY DIDN'T YOU TRUST ME", 1f));
        }
        messages.Add(new KeyValuePair<string, float>("DON'T FORGET ABOUT ME", 1f));
        messages.Add(new KeyValuePair<string, float>("IT HURTS", 1f));
        // The last line uses the saved player name in uppercase.
        messages.Add(new KeyValuePair<string, float>(ZPlayerPrefs.GetString("Player_Name").ToUpper() + " IS MY FRIEND", 2f));

        mMessageBox = GameObject.Find("MessageBox");
        isDelayed = true;

        // The player stays frozen; no code in this class unfreezes it.
        player.GetComponent<Player2D_Demo>().FreezePlayer();
    }

    private void Update()
    {
        // Once DoEvent clears isDelayed, the countdown stops, so the messages start only once.
        if (isDelayed)
        {
            delay -= Time.deltaTime;
            if (delay < 0)
            {
                DoEvent();
            }
        }
    }

    public virtual void DoEvent()
    {
        // Stops the ColorShake animation started in Start before the text appears.
        Camera.main.GetComponent<Animator>().enabled = false;
        if (messages.Count > 0)
        {
            mMessageBox.GetComponent<DEMO_MessageBox>().StartMessage(messages, true);
        }

        isDelayed = false;
    }

    public List<KeyValuePair<string, float>> getMessages()
    {
        return messages;
    }
}
