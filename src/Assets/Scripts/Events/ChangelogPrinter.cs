/*
 * Types a list of lines onto a TextMesh one character per tick and plays a blip whenever none is
 * already playing. After the last line it sets the camera glitch and deactivates its parent. Start
 * needs changeLines to hold at least one line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Kino;

public class ChangelogPrinter : MonoBehaviour
{
    private TextMesh mTextMesh;
    private int lineIndex;
    private float curTimer;
    [SerializeField]
    private List<string> changeLines;
    private string curLine;
    private int curCharacter;
    private bool ended;

    [SerializeField]
    private AudioClip textSound;
    [SerializeField]
    private float characterTime = .02f;

    // Start is called before the first frame update
    void Start()
    {
        lineIndex = 0;
        mTextMesh = GetComponent<TextMesh>();
        curLine = changeLines[0];
        curTimer = characterTime;
        curCharacter = 0;
        Camera.main.GetComponent<AnalogGlitch>().scanLineJitter = 0.15f;
        GetComponent<AudioSource>().volume = SoundVolumeManager.DialougeVolume;
    }

    // Update is called once per frame
    void Update()
    {
        if (ended)
            return;

        curTimer -= Time.deltaTime;
        if(curTimer <= 0)
        {
            // The timer is reset rather than carried over, so characterTime 0.02 gives at most 50
            // characters per second and never more than one per frame.
            curTimer = characterTime;
            if (curCharacter < curLine.Length)
                mTextMesh.text += curLine[curCharacter];
            ++curCharacter;

            if (!GetComponent<AudioSource>().isPlaying)
            {
                // Even-numbered lines get a random pitch from 0.75 to 1.5 for each blip, and odd
                // lines play at pitch 1.
                if (lineIndex % 2 == 0)
                {
                    GetComponent<AudioSource>().pitch = Random.Range(.75f, 1.5f);
                }
                else
                {
                    GetComponent<AudioSource>().pitch = 1;
                }

                GetComponent<AudioSource>().PlayOneShot(textSound);
            }

            // The newline is added on the same tick as a line's last character, and an empty line
            // only adds a newline after one tick.
            if(curCharacter >= curLine.Length)
            {
                curCharacter = 0;
                ++lineIndex;
                mTextMesh.text += '\n';
                //End printer after last line
                if (lineIndex >= changeLines.Count)
                {
                    End();
                    return;
                }
                curLine = changeLines[lineIndex];
            }
        }
    }

    private void End()
    {
        Camera.main.GetComponent<AnalogGlitch>().colorDrift = 0.25f;
        Camera.main.GetComponent<AnalogGlitch>().scanLineJitter = 0f;

        ended = true;
        // Deactivating the parent also stops this object's Update.
        transform.parent.gameObject.SetActive(false);
    }
}
