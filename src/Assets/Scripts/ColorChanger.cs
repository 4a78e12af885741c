/*
 * Fades the terminal's text and background colors toward the player's chosen color and shares that
 * choice with other scripts. ChangeColor turns the stored "Player_Color" name into an index into
 * both color arrays and starts the fade. Update then eases currentTextColor and currentBackColor
 * toward those entries until a timer runs out, and during GameSection 0 it advances the Terminal's
 * line at that point. GetFavoriteColor reads through the static instance set in Awake.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour {
    [SerializeField]
    public Color[] textColors;
    [SerializeField]
    public Color[] backGroundColors;
    private bool isChangingColor;
    public Color currentTextColor;
    public Color currentBackColor;
    float changeTime = 0.75f;
    int targetIndex;
    public Light screenLight;
    public Camera cam;
    static ColorChanger cc;

    private void Awake()
    {
        // The static GetFavoriteColor goes through this, so it needs an awoken ColorChanger, and
        // the last one to wake wins.
        cc = this;
    }
    // Update is called once per frame
    void Update () {
        //Change the colors of the terimanl
        cam.backgroundColor = currentBackColor;
        if (isChangingColor)
        {
            changeTime -= Time.deltaTime;
            // Each frame closes a deltaTime*5 share of the remaining gap: at 60 fps that is about
            // 8%, so after the first 0.75 s roughly 2% is left.
            currentTextColor = Color.Lerp(currentTextColor, textColors[targetIndex], Time.deltaTime*5);
            currentBackColor = Color.Lerp(currentBackColor, backGroundColors[targetIndex], Time.deltaTime*5);
            if (changeTime <= 0)
            {
                isChangingColor = false;
                // Every later fade runs for a full second.
                changeTime = 1.00f;
                if(ZPlayerPrefs.GetInt("GameSection") == 0)
                {
                    Terminal.currentLine++;
                    Terminal.canChangeLine = true;
                }
            }
        }
    }
    //gets the favorite color of the player
    public static Color GetFavoriteColor()
    {
        int ci = 0;
        switch (ZPlayerPrefs.GetString("Player_Color"))
        {
            case ("red"):
                ci = 0;
                break;
            case ("blue"):
                ci = 1;
                break;
            case ("green"):
                ci = 2;
                break;
            case ("yellow"):
                ci = 3;
                break;
            case ("orange"):
                ci = 4;
                break;
            case ("purple"):
                ci = 5;
                break;
            case ("pink"):
                ci = 6;
                break;
        }
        // A name that matches no case keeps index 0, the same entry as "red".
        return cc.textColors[ci];
    }
    public void ChangeColor()
    {
        isChangingColor = true;
        // An unmatched name leaves targetIndex at its previous value, and "pink" needs both arrays
        // to hold at least seven colors.
        switch (ZPlayerPrefs.GetString("Player_Color"))
        {
            case ("red"):
                targetIndex = 0;
                break;
            case ("blue"):
                targetIndex = 1;
                break;
            case ("green"):
                targetIndex = 2;
                break;
            case ("yellow"):
                targetIndex = 3;
                break;
            case ("orange"):
                targetIndex = 4;
                break;
            case ("purple"):
                targetIndex = 5;
                break;
            case ("pink"):
                targetIndex = 6;
                break;
        }
    }
}
