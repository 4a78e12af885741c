/*
 * Shows a message that, once fixDelay seconds have passed, flashes a screen-break object for about
 * 0.15 s and then replaces its text with a line chosen by the source's curIndex. DoEvent only lets
 * the source spawn again, and the timing runs in Update whether or not it was called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
class DogMessageEvent
{
    public float delayTillFix;
    public float pauseAfter;
}

public class DogGlitchMessageController : NPC_Event
{
    public DogMessageGlitch src;

    public GameObject screenBreak;
    [SerializeField]
    private TextMesh textMesh;
    public bool isFirst = false;

    public float fixDelay = 1.25f;
    private bool screenBroke = false;
    private float screenBreakTimer = .15f;
    private bool screenBreakDone = false;

    public override void DoEvent()
    {
        src.canSpawn = true;
    }
    
    private void Update()
    {
        // fixDelay counts down first, screenBreak appears on the first frame at or below zero, and
        // it hides when screenBreakTimer runs out; screenBreakDone then stops everything. With
        // defaults the text swaps about 1.4 s after updates begin.
        if (fixDelay <= 0)
        {
            if (!screenBreakDone)
            {
                if (!screenBroke)
                {
                    screenBroke = true;
                    screenBreak.gameObject.SetActive(true);
                }
                else
                {
                    if (screenBreakTimer > 0)
                    {
                        screenBreakTimer -= Time.deltaTime;
                    }
                    else
                    {
                        screenBreakDone = true;
                        screenBreak.gameObject.SetActive(false);
                        SwapText();
                    }
                }
            }
        }
        else
        {
            fixDelay -= Time.deltaTime;
        }
    }

    private void SwapText()
    {
        // Every message except the first stops being interactive by disabling its NPC and its
        // child MessageBox.
        if (!isFirst)
        {
            GetComponent<NPC>().enabled = false;
            transform.GetChild(0).GetComponent<MessageBox>().enabled = false;
        }
            


        // curIndex values 8, 14 and 20 get escalating lines, the first using the stored player
        // name; any other index gets the pet line built from the stored animal name and type.
        if (src.curIndex == 8)
            textMesh.text = ZPlayerPrefs.GetString("Player_Name") + "? What's happening?";
        else if (src.curIndex == 14)
            textMesh.text = "No no no no something is wrong";
        else if (src.curIndex == 20)
            textMesh.text = "I CAN'T STOP IT";
        else
            textMesh.text = "You pet " + ZPlayerPrefs.GetString("Animal_Name") + " the " + ZPlayerPrefs.GetString("Player_Animal") + ".";
    }
}
