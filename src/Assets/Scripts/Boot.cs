using System.Globalization;
using System.Threading;
using UnityEngine;

public class Boot : MonoBehaviour
{
    public Terminal m_terminal;
    [SerializeField]
    private GameObject creditsScreen;
    // Use this for initialization
    void Awake()
    {
        // Forces en-US on both the thread and CultureInfo.CurrentCulture so number parsing and
        // formatting use a dot decimal separator on any machine locale.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
    }
    void Start()
    {

        //Disable the 2D player
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");
        // Runs once after half a second. If Boot has been deactivated by then, the player is left
        // as it is.
        Invoke("DisablePlayer", 0.5f);
    }
    //Disable the 2D player we don't use
    void DisablePlayer()
    {
        if (gameObject.activeInHierarchy)
        {
            if (Player2D.player != null)
            {
                if (Player2D.player.gameObject.activeInHierarchy)
                    Player2D.player.gameObject.SetActive(false);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        Cursor.visible = false;
        //Dont let the player pause at the Boot screen
        PauseController_2D.canPause = false;
    }
    public void startTerminal()
    {
        // GameSection 4 opens the credits screen instead of enabling the terminal.
        if (ZPlayerPrefs.GetInt("GameSection") == 4)
        {
            creditsScreen.gameObject.SetActive(true);
        }
        else
        {
            m_terminal.enabled = true;
        }

    }
    //disable this game object
    public void killLogo()
    {
        //Let the player pause
        PauseController_2D.canPause = true;
        gameObject.SetActive(false);
    }
}
