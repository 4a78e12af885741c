/*
 * Runs a text terminal as a script stepped one frame at a time: the static counter currentLine
 * picks one case of a large switch in runTerminal, and each case prints lines, waits, clears the
 * screen, opens an input prompt, or moves the counter somewhere else. The static flag
 * canChangeLine gates that switch: printLine, getInput and clearScreen lower or raise it, while
 * cases that only reassign currentLine leave it raised so the target case runs on the next frame.
 * Typed text comes back through checkInput, which matches it against word lists, stores answers in
 * ZPlayerPrefs and sets currentLine to the next case or to a retry case. Progress carries across
 * sessions through a saved Checkpoint, played-game flags, a games-played counter and a friendship
 * timer rebuilt from the last saved quit time. Quitting goes through Application.wantsToQuit, so a
 * farewell line can print before the application is allowed to close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Terminal : MonoBehaviour
{
    // Control Variables
    public static Terminal terminal;
    /// <summary>
    /// Position in the script. Both switches, in runTerminal and checkInput, branch on this value.
    /// Negative values hold the OS shell, launch, resume and reset-confirmation sequences, 0 to 178
    /// hold the buddy conversation and its games, and 1000 and above hold credits and the memory
    /// wipe. It is static, so other components can read or move it.
    /// </summary>
    public static int currentLine = 0;
    /// <summary>
    /// Prefab for plain terminal text; printLine clones it when isBuddy is false.
    /// </summary>
    [SerializeField] GameObject outputField;
    /// <summary>
    /// Prefab for lines spoken by the buddy; printLine clones it when isBuddy is true.
    /// </summary>
    [SerializeField] GameObject buddyOutputField;
    /// <summary>
    /// Prefab for the prompt line. getInput and InitiateBuddyInput clone it and hand each clone a
    /// reference back to this component.
    /// </summary>
    [SerializeField] GameObject inputField;
    /// <summary>
    /// Object that carries the ScrollRectFixed component. Start tells it which container to follow,
    /// and every print, prompt and clear jumps it to the end.
    /// </summary>
    [SerializeField] GameObject scroller;
    /// <summary>
    /// Container for every printed line and input field. New children are stacked below the
    /// previous child, clearScreen destroys all of them, and printLine destroys the oldest child
    /// once there are more than 50.
    /// </summary>
    [SerializeField] Transform out_parent;
    /// <summary>
    /// Vertical offset added to the previous child's local y position to place the next line or
    /// prompt.
    /// </summary>
    [SerializeField] float lineSpacing;
    /// <summary>
    /// Gate for the dialogue switch. While it is true, runTerminal runs the case for currentLine on
    /// every frame. printLine and getInput lower it; clearScreen and delay raise it again
    /// themselves.
    /// </summary>
    public static bool canChangeLine;
    public List<string> inputList;
    /// <summary>
    /// Value a fresh scene starts the script at; both Start and the restart case copy it into
    /// currentLine.
    /// </summary>
    public int startLine;
    /// <summary>
    /// True when the capitalised OS user name appears in NameList.Names. Case 18 uses it to pick
    /// between two wordings, and a "no" at case 21 forces it true so the name is asked again as a
    /// correction.
    /// </summary>
    private bool hasName;
    /// <summary>
    /// Remaining seconds of the current delay() countdown.
    /// </summary>
    private float delayTime;
    /// <summary>
    /// Set while a delay() countdown is running, so that calling delay again from the same case on
    /// later frames does not reload the time.
    /// </summary>
    private bool isDelaying;

    /// <summary>
    /// Target of the current guessing round. In round three it is the birthday written month then
    /// day.
    /// </summary>
    private int numberToGuess;
    /// <summary>
    /// Second accepted answer in round three: the birthday written day then month.
    /// </summary>
    private int numberToGuess2;
    /// <summary>
    /// Guesses made in the current round; reset when each round starts. It picks the hint wording
    /// and the reaction at case 72.
    /// </summary>
    private int numberOfGuesses;

    /// <summary>
    /// Lowercase hangman phrase built at case 81 from the player name.
    /// </summary>
    private string phraseToGuess;
    /// <summary>
    /// Letters guessed that are not in the phrase. Each board redraw rebuilds lettersUsed from this
    /// list.
    /// </summary>
    private List<char> wrongLetters;
    /// <summary>
    /// Letters guessed that are in the phrase. A phrase letter is revealed on the board only if it
    /// is in this list.
    /// </summary>
    private List<char> correctLetters;
    /// <summary>
    /// Message printed under the hangman board, set by the last guess check or by the win check.
    /// </summary>
    private string hangmanOutput;
    /// <summary>
    /// Lives left. Set to 6 before the game starts and lowered by each wrong letter; it picks the
    /// gallows drawing.
    /// </summary>
    private int hangLivesLeft;
    /// <summary>
    /// Wrong letters as shown on the board, rebuilt from wrongLetters on every redraw.
    /// </summary>
    private string lettersUsed;
    /// <summary>
    /// Revealed phrase for the current redraw, two characters per phrase character.
    /// </summary>
    private string phraseLetters;
    /// <summary>
    /// False until the empty board has been drawn once. Later passes through case 82 draw the board
    /// with the current guesses.
    /// </summary>
    private bool hasLoadedHangman;

    /// <summary>
    /// Prefab for the rock, paper, scissors display; case 94 creates at most one live copy of it.
    /// </summary>
    public GameObject RPSController;
    GameObject RPSControllerInstance;
    /// <summary>
    /// Prompt printed at case 95. An invalid move swaps it for an error message, and each new round
    /// resets it.
    /// </summary>
    private string RPSOutput;

    /// <summary>
    /// Up to eight words typed in for the story game, used by index 0 to 7 in case 147.
    /// </summary>
    private List<string> fwWords;
    /// <summary>
    /// Stanza counter for case 147: -1 prints the intro, 0 to 2 print the middle stanzas, and 3
    /// prints the last one.
    /// </summary>
    private int fwCurrentLine;

    public GameObject debugText;

    private string input;
    private string helloWord;

    private string VersionNumber = "3.2.4";

    [SerializeField] GameObject rallerenLogo;
    [SerializeField] GameObject mouseIcon;

    /// <summary>
    /// Row of dashes under the hangman phrase, built at case 82 with one "- " per letter.
    /// </summary>
    string guessLines = string.Empty;
    /// <summary>
    /// ZPlayerPrefs key of the game that has just ended. It is written as 1 at case 75, 88 or 117,
    /// whichever conversation follows that game, and the hub then refuses to start that game again.
    /// </summary>
    string gameSaveID = string.Empty;

    /// <summary>
    /// Clip played at cases 46 and -397 along with the camera shake and the color change.
    /// </summary>
    public AudioClip glitchSound;
    /// <summary>
    /// Set by a successful run command for the adventure ROM; case 0 reads it to load the adventure
    /// instead of starting the conversation.
    /// </summary>
    public static bool loadingTextAdventure;
    /// <summary>
    /// When true, case 0 jumps to the credits at 1000 instead of starting the conversation.
    /// </summary>
    public static bool loadingCredits;

    private int helloCount;

    /// <summary>
    /// Seconds shown at case 103. Start seeds it with the time since the date QuitGame last saved,
    /// and Update adds frame time while buddyExists is true.
    /// </summary>
    private double friendshipTimer;
    /// <summary>
    /// True once a buddy has been created; it comes from the saved buddyExists key or from case 10.
    /// </summary>
    private bool buddyExists;

    /// <summary>
    /// Number of extra "you're sure" phrases in the case 124 question; it grows by one per repeat
    /// and stops at 7.
    /// </summary>
    private int sureCount;

    /// <summary>
    /// The answer given at case 158, held only in memory. It steers the wording at cases 159, 165
    /// and 168.
    /// </summary>
    private bool trustsPlayer;

    /// <summary>
    /// Set at case 0 when the conversation starts.
    /// </summary>
    private bool trackingChapterTime;
    /// <summary>
    /// Chapter time loaded at case 0 from Chapter1_Time, or 0 when that key is absent; QuitGame
    /// writes it back.
    /// </summary>
    private float currentChapterTime;

    private bool wishlisted;

    /// <summary>
    /// Value returned to Application.wantsToQuit. Start sets it false, and Update sets it true
    /// after printing a farewell, so the first quit request is held back.
    /// </summary>
    public static bool canQuit;

    /// <summary>
    /// Prefab spawned at case 142 for the story game.
    /// </summary>
    [SerializeField] GameObject spreadSheetGame;
    /// <summary>
    /// Copy spawned at case 142; case 130 destroys it if it still exists.
    /// </summary>
    GameObject spawnedSpreadsheet;

    /// <summary>
    /// While true, runTerminal only drives song playback and the dialogue switch does not run.
    /// </summary>
    private bool playingSong;
    /// <summary>
    /// Song chosen by the play command, started once songStartDelay runs out.
    /// </summary>
    private SongPlayer.Song currentSong;
    /// <summary>
    /// Seconds to wait after the play command before the song starts; set to 2.75.
    /// </summary>
    private float songStartDelay;
    /// <summary>
    /// Seconds to wait after the song ends before returning to the shell; also set to 2.75.
    /// </summary>
    private float songEndDelay;

    /// <summary>
    /// Set by the run credits command; while true, runTerminal keeps the dialogue gate closed.
    /// </summary>
    private bool performingCredits;
    [SerializeField] CreditsController credits;

    /// <summary>
    /// Yes-like answers for inputContains, which matches single words or two adjacent words.
    /// Two-word entries such as "of course" or "you bet" therefore match only when both words
    /// appear next to each other.
    /// </summary>
    private static string[] yesResponses = { "y", "yes", "yeah", "yup", "yep", "ja", "ye", "sure", "ok", "okay", "alright", "fine",
            "yea", "duh", "obviously", "alrighty", "i guess", "kinda", "kind of", "totally", "fo sho", "roger", "yiss", "probably", "of course", "ya", "yas", "you bet", "okey",
            "uh huh", "absolutely", "poggers"};
    /// <summary>
    /// No-like answers. Every caller tests yesResponses first, so an answer containing words from
    /// both lists, such as "yeah no", counts as yes.
    /// </summary>
    private static string[] noResponses = { "n", "no", "nope", "nein", "nah", "not really", "naw", "negative", "nuh uh", "na", "meh" };
    /// <summary>
    /// Greetings accepted at case 13. There, input with none of these words sets keyword to "hello"
    /// so case 14 still has a greeting to echo.
    /// </summary>
    private static string[] helloResponses = { "hello", "hi", "hey", "sup", "whats up", "yo", "hola", "heyo", "hiya", "yo", "howdy", "greetings", "ayo", "wassup", "whats poppin" };
    /// <summary>
    /// Colors accepted at case 30, where black, white, gray and brown are still turned down as
    /// boring.
    /// </summary>
    private static string[] colors = { "red", "blue", "green", "yellow", "orange", "purple", "pink", "black", "white", "brown", "gray"};
    /// <summary>
    /// Colors that are recognised only so case 30 can refuse them with a separate message.
    /// </summary>
    private static string[] advancedColors = { "teal", "indigo", "silver", "aquamarine", "rose", "gold", "maroon", "violet", "burgundy", "aqua", "auburn", "bronze", "cyan", "crimson", 
        "mint", "mustard", "olive", "sapphire", "vermillion" };
    /// <summary>
    /// Month names in lowercase; case 33 stores the match and cases 36 and 69 turn it into a month
    /// number.
    /// </summary>
    private static string[] months = { "january", "february", "march", "april", "may", "june", "july", "august", "september", "october", "november", "december" };
    /// <summary>
    /// Seasons accepted at case 75; "fall" and "autumn" are both accepted.
    /// </summary>
    private static string[] seasons = { "spring", "summer", "fall", "autumn", "winter" };
    /// <summary>
    /// Allowed moves at case 96 and the pool for the buddy's random move.
    /// </summary>
    private static string[] rockPaperScissors = { "rock", "paper", "scissors" };
    /// <summary>
    /// Side result of inputContains: the word or word pair that matched, read by the caller right
    /// after a successful test.
    /// </summary>
    private string keyword;

    /// <summary>
    /// Each entry is removed from typed input at the start of checkInput, except at case 167. The
    /// name prompts also test the unstripped copy against this list to reject symbols.
    /// </summary>
    private static string[] punctuations = { "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "-", "_", "=", "+", ";", ":", "'", ",", "<", ">", ".", "?", "/", "[", "]", "\\", "\"", "{", "}", "|", "`", "~" };
    /// <summary>
    /// Digit strings; name prompts reject any input that contains one, and hangman rejects a digit
    /// as a letter.
    /// </summary>
    private static string[] numbers = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

    /// <summary>
    /// Set by typing quit or by a quit request from the application. Update handles it once,
    /// printing a farewell that depends on how far the script has got.
    /// </summary>
    public static bool isQuitting;

    /// <summary>
    /// Sets up per-scene state and resets the static flags, because static fields keep their values
    /// when a scene is loaded again.
    /// </summary>
    void Start()
    {
        // In developer mode, a suffix is added to the version shown in the shell header at case
        // -6.
        if (PlayerPrefReset.DevMode)
        {
            VersionNumber += " DEVELOPER EDITION";
        }
        GetComponent<AudioSource>().volume = 0.175f;
        // Static handle so other components can reach this terminal.
        terminal = this;
        currentLine = startLine;
        canChangeLine = true;
        wrongLetters = new List<char>();
        correctLetters = new List<char>();
        fwWords = new List<string>();
        // Gives the scroll view the output container so it can follow newly added lines.
        scroller.GetComponent<ScrollRectFixed>().outputParent = out_parent;
        inputList = new List<string>();
        // These three static flags may still hold values from the previous scene, so they are
        // cleared here before the script starts.
        loadingCredits = false;
        loadingTextAdventure = false;
        canQuit = false;
        mouseIcon.SetActive(true);

        // Creates the counter at zero on a first run; the hub and case 73 branch on its value.
        if (!ZPlayerPrefs.HasKey("GamesPlayedCount"))
        {
            ZPlayerPrefs.SetInt("GamesPlayedCount", 0);
        }

        ///Friendship Timer Saving
        buddyExists = ZPlayerPrefs.GetInt("buddyExists") == 1;
        // Rebuilds the friendship time from the quit date that QuitGame saved as six separate
        // ints. For example, if the last save was two hours ago, the timer starts at 7200 seconds
        // before this session's time is added.
        if (buddyExists && ZPlayerPrefs.HasKey("PreviousDate_Year"))
        {
            int prevYear = ZPlayerPrefs.GetInt("PreviousDate_Year");
            int prevMonth = ZPlayerPrefs.GetInt("PreviousDate_Month");
            int prevDay = ZPlayerPrefs.GetInt("PreviousDate_Day");
            int prevHour = ZPlayerPrefs.GetInt("PreviousDate_Hour");
            int prevMinute = ZPlayerPrefs.GetInt("PreviousDate_Minute");
            int prevSecond = ZPlayerPrefs.GetInt("PreviousDate_Second");
            DateTime prevDate = new DateTime(prevYear, prevMonth, prevDay, prevHour, prevMinute, prevSecond);
            DateTime curDate = DateTime.Now;
            TimeSpan timeDif = curDate - prevDate;
            friendshipTimer = timeDif.TotalSeconds;
        }
        else
        {
            friendshipTimer = 0;
        }

        // Inventory and pause stay locked while the terminal is in charge.
        Player2DInventory.Inventory.locked = true;
        PauseController_2D.LockPause();
    }

    /// <summary>
    /// Steps the script once per frame, shows the current line number on the debug text, advances
    /// the friendship timer and carries out a pending quit.
    /// </summary>
    void Update()
    {
        runTerminal();

        debugText.GetComponent<Text>().text = "Line: " + currentLine;

        if (buddyExists)
        {
            friendshipTimer += Time.deltaTime;
        }

        // Handles a quit that was typed or requested. The farewell depends on how far the
        // conversation has got.
        if (isQuitting)
        {
            if (currentLine < 14)
            {
                QuitGame();
            }
            else if (currentLine <= 22 && currentLine > 12)
            {
                printLine("Ok bye!", 1f, 0.015f, true, true);
            }
            else
            {
                // The integer Range excludes its upper bound, so randomBye is 0 or 1 and one of
                // the two farewells always prints.
                int randomBye = UnityEngine.Random.Range(0, 2);

                if (randomBye == 0)
                {
                    printLine("Ok bye " + ZPlayerPrefs.GetString("Player_Name") + "!", 1f, 0.025f, true, true);
                }
                else if (randomBye == 1)
                {
                    printLine("Come back soon! :)", 1f, 0.025f, true, true);
                }
            }
            // -666 has no case. After the farewell, the single advance moves the counter to -665,
            // and that case calls QuitGame. canQuit is raised so that the next quit request from
            // the application is allowed.
            currentLine = -666;
            isQuitting = false;
            canQuit = true;
        }
    }

    /// <summary>
    /// Has three modes. Song playback prints lyrics in time with SongPlayer. The credits mode only
    /// holds the gate shut. Otherwise the dialogue switch runs the case for currentLine whenever
    /// canChangeLine is true.
    /// </summary>
    void runTerminal()
    {
        if (playingSong)
        {
            // The gate stays closed during a song, so no dialogue case can run underneath the
            // lyrics.
            canChangeLine = false;

            // Counts down the start delay. SongPlayer.Play runs only on the frame the delay
            // crosses zero, because this block is skipped once songStartDelay is no longer
            // positive.
            if (songStartDelay > 0)
            {
                songStartDelay -= Time.deltaTime;
                if (songStartDelay <= 0)
                {
                    // The terminal's own AudioSource is switched off while the song plays and
                    // switched back on when the song ends.
                    GetComponent<AudioSource>().enabled = false;
                    SongPlayer.player.Play(currentSong);
                }
            }

            if (songStartDelay <= 0 && !SongPlayer.player.SongEnded())
            {
                // Prints each lyric when SongPlayer says it is due, at most one per frame, using
                // the lyric's own typing speed.
                if (SongPlayer.player.NextLyricReady())
                {
                    LyricData data;

                    data = SongPlayer.player.GetNextLyricData();

                    // A lyric whose text is "CLEAR" is treated as a command to wipe the screen,
                    // not printed.
                    if (data.lyric == "CLEAR")
                    {
                        clearScreen();
                    }
                    else
                    {
                        printLine(data.lyric, 0f, data.outspeed, true);

                    }
                }
                // Escape stops the song early; the end-of-song branch below then returns to the
                // shell.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    SongPlayer.player.Stop();
                }
            }
            // After the song ends, waits songEndDelay seconds, then stops the player and returns
            // to the shell.
            if (SongPlayer.player.SongEnded())
            {
                GetComponent<AudioSource>().enabled = true;
                songEndDelay -= Time.deltaTime;
                if (songEndDelay <= 0)
                {
                    SongPlayer.player.Stop();
                    playingSong = false;
                    // Set to -7 so that clearScreen's increment lands on -6, the shell header.
                    currentLine = -7;
                    clearScreen();
                    delay(0.75f);
                }
            }
        }
        else if (performingCredits)
        {
            // Credits mode started by the run credits command; the dialogue stays frozen while the
            // credits object is active.
            canChangeLine = false;
        }
        else
        {
            if (canChangeLine) // CONVERSATION
            {
                switch (currentLine)
                {
                    /// LOADING
                    case -403: // MEMORY (LOADING)
                        // Entry to the resume sequence. Case 4 jumps here when a Checkpoint
                        // already exists.
                        printLine("Now loading......", 0.25f, 0.2f, true);
                        break;
                    case -402:
                        clearScreen();
                        break;
                    case -401:
                        delay(1f);
                        break;
                    case -400:
                        // A player saved at checkpoint 12 has not yet been greeted by name, so the
                        // script jumps straight to the "...hello?" case. The gate stays open, so
                        // that case runs on the next frame.
                        if (ZPlayerPrefs.GetInt("Checkpoint") == 12)
                        {
                            currentLine = ZPlayerPrefs.GetInt("Checkpoint");
                        }
                        else
                        {
                            printLine("Oh, welcome back, " + ZPlayerPrefs.GetString("Player_Name") + "!", 1f, 0.02f, true, true);
                        }
                        break;
                    case -399:
                        printLine("Let's see, where did we leave off?", 1.5f, 0.02f, true, true);
                        break;
                    case -398:
                        printLine("Oh right!", 1.5f, 0.02f, true, true);
                        // Checkpoints 24, 32, 38 and 41 resume here: setting the counter one below
                        // means the single advance after this line lands on the checkpoint. Later
                        // checkpoints (50, 128, 157) fall through to -397, which replays the
                        // glitch and color change that case 46 first played before them.
                        if (ZPlayerPrefs.GetInt("Checkpoint") < 47)
                        {
                            currentLine = ZPlayerPrefs.GetInt("Checkpoint") - 1;
                        }
                        break;

                    case -397:
                        // Same effects as case 46, with the gate left closed, so the script waits
                        // here until something outside this method raises it.
                        canChangeLine = false;
                        GetComponent<AudioSource>().PlayOneShot(glitchSound);
                        Camera.main.GetComponent<Animator>().SetTrigger("ColorShake"); // ShakeCamera
                        GetComponent<ColorChanger>().ChangeColor();
                        break;
                    case -396:
                        // delay leaves the gate open, so the case just before the checkpoint runs
                        // on the next frame; for checkpoint 50, case 49's line plays before the
                        // game hub.
                        delay(0.5f);
                        currentLine = ZPlayerPrefs.GetInt("Checkpoint") - 1;
                        break;
                    case -60:
                        // Reached through -61 from the overridden shell prompt. Creates a prompt
                        // that types the adventure run command by itself; this case then moves to
                        // -59 for the loading text.
                        InitiateBuddyInput();
                        currentLine = -59;
                        break;
                    case -59:
                        printLine(string.Empty);
                        printLine("[Loading THE ADVENTURE OF " + ZPlayerPrefs.GetString("Player_Name").ToUpper() + "]", 0f, 0.015f, true);
                        break;
                    case -58:
                        printLine("................", 0.5f, 0.25f, true);
                        break;
                    case -57:
                        mouseIcon.gameObject.SetActive(false);
                        clearScreen();
                        break;
                    case -56:
                        delay(3f);
                        break;
                    case -55:
                        // This component is disabled before the saved scene is loaded. The 2.5
                        // world loader runs for every GameSection except 3.
                        enabled = false;
                        SceneManager.LoadScene(ZPlayerPrefs.GetInt("SceneID"));
                        if(ZPlayerPrefs.GetInt("GameSection") != 3)
                        {
                            WorldLoader_2_5.worldLoader.LoadWorld();
                        }
                        break;
                    case -45:
                        // Prompt for the reset confirmation. The reset command sets -46, so the
                        // advance after its warning line lands here.
                        getInput();
                        break;
                    case -44:
                        printLine(string.Empty);
                        // Reset confirmed; the advance after this line leads into the dots at -43.
                        printLine("RESTARTING SYSTEM MEMORY", 0f, 0.015f, true);
                        break;
                    case -43:
                        printLine("................", 0.5f, 0.25f, true);
                        // Jumps into the memory-wipe sequence, so the advance after the dots runs
                        // ResetData at 1005.
                        currentLine = 1004;
                        break;
                    /// CONVERSATION
                    /// STARTUP COMMENTARY
                    case -6:
                        // Shell header printed at startup and after a song; the version string may
                        // carry the developer suffix added in Start.
                        printLine("Ralleren Official OS [Version " + VersionNumber + "]", 0f, 0.05f);
                        printLine("(c)1982 Ralleren Software Inc. All rights reserved.", 1f, 0.05f, true);
                        break;
                    case -5:
                        // The new-song notice is printed once; the flag is cleared right after the
                        // notice is shown.
                        if (ZPlayerPrefs.GetInt("SongFound") == 1)
                        {
                            printLine(string.Empty);
                            printLine("NEW SONG IS NOW AVAILABLE.", 1f, 0.05f);
                            ZPlayerPrefs.SetInt("SongFound", 0);
                        }
                        printLine(string.Empty);
                        printLine("Enter HELP for more assistance.", 1f, 0.05f, true);
                        printLine(string.Empty);
                        break;
                    case -4:
                        // In GameSection 3 the shell takes no typed input. It shows a warning and
                        // moves to -61, so the advance after the warning reaches the auto-typed
                        // run command at -60.
                        if (ZPlayerPrefs.GetInt("GameSection") == 3)
                        {
                            printLine("SYSTEM WARNING: Input has been overridden by [ID: (" + ZPlayerPrefs.GetString("Buddy_Name").ToUpper() + ")]", 0.5f, 0f, true);
                            currentLine = -61;
                        }
                        else
                        {
                            // Shell command prompt; checkInput case -4 handles the command.
                            getInput();
                        }
                        break;
                    case -3:
                        // Launch sequence after a successful run command: dots, a clear at -2, a
                        // three-second wait at -1, and then case 0 decides what to open.
                        printLine("..............", 1.5f, 0.25f, true);
                        break;
                    case -2:
                        clearScreen();
                        // Clearing the screen also advances the counter to -1.
                        inputList.Clear();
                        break;
                    case -1:
                        delay(3f);
                        break;
                    case 0:
                        // Case 0 picks what the launch opens: the text adventure or a saved world,
                        // the credits, or the buddy conversation.
                        if (loadingTextAdventure)
                        {
                            // GameSection 1 with no saved SceneID hands control to the
                            // TextAdventure component and disables this one. With a saved scene,
                            // the 2D world is loaded instead.
                            if (ZPlayerPrefs.GetInt("GameSection") == 1)
                            {
                                if (!ZPlayerPrefs.HasKey("SceneID"))
                                {
                                    GetComponent<TextAdventure>().enabled = true;
                                    GetComponent<Terminal>().enabled = false;
                                }
                                else
                                {
                                    mouseIcon.SetActive(false);
                                    WorldLoader_2D.LoadWorld();
                                }
                            }
                            else
                            {
                                // Any other GameSection loads through the 2.5 world loader.
                                mouseIcon.SetActive(false);
                                WorldLoader_2_5.worldLoader.LoadWorld();
                            }
                        }
                        else if (loadingCredits)
                        {
                            // Credits start at 1000 with the gate open, so the logo case runs on
                            // the next frame.
                            currentLine = 1000;
                            canChangeLine = true;
                        }
                        else
                        {
                            trackingChapterTime = true;
                            if (ZPlayerPrefs.HasKey("Chapter1_Time"))
                            {
                                currentChapterTime = ZPlayerPrefs.GetFloat("Chapter1_Time");
                            }
                            else
                            {
                                currentChapterTime = 0;
                            }
                            // A missing Checkpoint marks a first run, which gets the new-user
                            // welcome; otherwise the returning-player welcome is shown.
                            if (!ZPlayerPrefs.HasKey("Checkpoint"))
                            {
                                printLine("WELCOME TO...", 1.5f, 0.015f, true);
                            }
                            else
                            {
                                printLine("WELCOME BACK TO...", 1.5f, 0.015f, true);
                            }
                        }
                        break;
                    case 1:
                        // ASCII-art title banner; only the final rule line ends the block, with
                        // lastLine set.
                        printLine("______             _      _          _____  _              __   _____  _____    ___ ", 0f, 0.1f, false);
                        printLine("| ___ \\           | |    | |        /  ___|(_)            /  | |  _  ||  _  |  /   |", 0f, 0.1f, false);
                        printLine("| |_/ / _   _   __| |  __| | _   _  \\ `--.  _  _ __ ___   `| | | |_| | \\ V /  / /| |", 0f, 0.1f, false);
                        printLine("| ___ \\| | | | / _` | / _` || | | |  `--. \\| || '_ ` _ \\   | | \\____ | / _ \\ / /_| |", 0f, 0.1f, false);
                        printLine("| |_/ /| |_| || (_| || (_| || |_| | /\\__/ /| || | | | | | _| |_.___/ /| |_| |\\___  |", 0f, 0.1f, false);
                        printLine("\\____/  \\__,_| \\__,_| \\__,_| \\__, | \\____/ |_||_| |_| |_| \\___/\\____/ \\_____/    |_/", 0f, 0.1f, false);
                        printLine("                              __/ |", 0f, 0.1f, false);
                        printLine("                             |___/ ", 0f, 0.1f, false);
                        printLine("=====================================================================================", 1.5f, 0.1f, true);
                        break;
                    case 2:
                        printLine("Buddy Simulator 1984 [Version 4.2.199]", 2f, 0f, true);
                        break;
                    case 3:
                        printLine("Copyright(c) 1984 Lantern Box Games.", 2f, 0f, true);
                        break;
                    /// INTRODUCTION TO THE GAME
                    case 4:
                        // First run: prints the introduction. Otherwise jumps to the resume
                        // sequence at -403 with the gate open.
                        if (!ZPlayerPrefs.HasKey("Checkpoint"))
                        {
                            printLine(string.Empty);
                            printLine("GREETINGS NEW USER!", 0f);
                            printLine("Thank you for installing BUDDY SIMULATOR 1984!", 0f);
                            printLine("Buddy Simulator 1984 simulates the experience of hanging out with a best buddy.", 0f);
                            printLine("Your buddy learns from you, constantly adapting to your interests and your personality.", 0f);
                            printLine("But most importantly, your buddy can play games with you!", 0f, 0.015f, true);
                        }
                        else
                        {
                            currentLine = -403;
                            canChangeLine = true;
                        }
                        break;
                    case 5:
                        printLine("WARNING: Game experience may vary.", 2f, 0.015f, true);
                        break;
                    /// NAMING THE BUDDY
                    case 6:
                        // Buddy naming: case 7 takes the name and case 8 asks for confirmation; a
                        // "no" there comes back to this prompt.
                        printLine("To begin, please enter the name of your new buddy below.", 0f, 0.015f, true);
                        break;
                    case 7:
                        getInput();
                        break;
                    case 8:
                        getInput();
                        break;
                    case 9:
                        // Buddy_Name was saved by checkInput case 7.
                        printLine("Creating new buddy " + ZPlayerPrefs.GetString("Buddy_Name"), 1f, 0f);
                        printLine(".................", 2.5f, 0.25f, true);
                        break;
                    case 10:
                        // The buddy's birthday is the date it was created. The Buddy_Points
                        // counter starts at zero, an achievement is unlocked, and the friendship
                        // timer starts counting this session because buddyExists is now true.
                        int buddyMonth = DateTime.Today.Month;
                        int buddyDay = DateTime.Today.Day;
                        ZPlayerPrefs.SetInt("Buddy_BirthMonth", buddyMonth);
                        ZPlayerPrefs.SetInt("Buddy_BirthDay", buddyDay);
                        ZPlayerPrefs.SetInt("buddyExists", 1);
                        ZPlayerPrefs.SetInt("Buddy_Points", 0);
                        buddyExists = true;
                        SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.WAKEY_WAKEY);
                        clearScreen();
                        break;
                    case 11:
                        delay(4f);
                        break;
                    /// HELLO STEP
                    case 12:
                        // First checkpoint; the resume sequence at -400 jumps straight back to
                        // this line.
                        ZPlayerPrefs.SetInt("Checkpoint", currentLine);
                        printLine("...hello?", 0f, 0.05f, true, true);
                        break;
                    case 13:
                        getInput();
                        break;
                    case 14:
                        // Punctuation has already been stripped, so "what's up" arrives as "whats
                        // up"; the apostrophe is put back before saving. Other greetings are saved
                        // in lowercase, for example "HEY" becomes "hey", and the reply reads "Oh,
                        // hey!".
                        if (keyword.Contains("whats up"))
                        {
                            ZPlayerPrefs.SetString("Player_Greet", "what's up");
                        }
                        else if (keyword.Contains("whats poppin"))
                        {
                            ZPlayerPrefs.SetString("Player_Greet", "what's poppin");
                        }
                        else
                        {
                            ZPlayerPrefs.SetString("Player_Greet", keyword.ToLower());
                        }
                        printLine("Oh, " + ZPlayerPrefs.GetString("Player_Greet", keyword) + "! My name is " + ZPlayerPrefs.GetString("Buddy_Name") + ", and I'm your new buddy.", 1f, 0.02f, true, true);
                        break;
                    case 15:
                        printLine("Thanks for waking me up.", 0.5f, 0.02f, true, true);
                        break;
                    /// ARE YOU (PLAYER) ?
                    case 16:
                        // Records the greeting memory, then checks whether the OS user name is a
                        // known first name before guessing it.
                        MemoryManager.CaptureMemory(MemoryManager.MemoryID.Hello);
                        hasName = NameList.Names.Contains(FirstCharToUpper(Environment.UserName));
                        if (hasName)
                        {
                            printLine("Are you " + FirstCharToUpper(Environment.UserName) + "?", 0.05f, 0.02f, true, true);
                        }
                        else
                        {
                            // Unknown user name: skips the guess and its answer and runs case 18
                            // on the next frame.
                            currentLine += 2;
                            canChangeLine = true;
                        }

                        break;
                    case 17:
                        getInput();
                        break;

                    case 18:
                        if (hasName)
                        {
                            printLine("Oh, then what is your name?", 0.05f, 0.02f, true, true);
                        }
                        else
                        {
                            printLine("What is your name?", 0.05f, 0.02f, true, true);
                        }
                        break;

                    case 19:
                        getInput();
                        break;

                    case 20:
                        printLine("Your name is " + ZPlayerPrefs.GetString("Player_Name") + "?", 0.05f, 0.02f, true, true);
                        break;

                    case 21:
                        getInput();
                        break;

                    case 22:
                        // Names are compared without regard to case, so "pip" and "Pip" count as
                        // the same name.
                        if (ZPlayerPrefs.GetString("Player_Name").ToLower().Equals(ZPlayerPrefs.GetString("Buddy_Name").ToLower()))
                        {
                            printLine("Wow! That's my name too!", 0.25f, 0.02f, true, true);
                        }
                        else
                        {
                            printLine("It’s a pleasure to meet you, " + ZPlayerPrefs.GetString("Player_Name") + ".", 0.25f, 0.02f, true, true);
                        }
                        break;
                    case 23:
                        printLine("I can already tell that we are going to become great pals.", 1f, 0.02f, true, true);
                        break;
                    /// PERSONALITY QUESTIONS
                    case 24:
                        // Checkpoint 24; a resume sets one below this value so the advance lands
                        // here.
                        ZPlayerPrefs.SetInt("Checkpoint", currentLine);
                        printLine("I am excited to begin playing games with you.", 1f, 0.02f, true, true);
                        break;
                    case 25:
                        printLine("But before we start, I must ask you a couple questions to", 0f, 0.02f, true, true);
                        break;
                    case 26:
                        printLine("help me learn more about you.", 1.5f, 0.02f, true, true);
                        break;
                    case 27:
                        printLine("And don’t worry, they won’t get too personal.", 1f, 0.02f, true, true);
                        break;
                    case 28:
                        printLine("Let’s start with a simple one.", 1f, 0.02f, true, true);
                        break;

                    // FAV COLOR
                    case 29:
                        printLine("What is your favorite color?", 0.5f, 0.02f, true, true);
                        break;
                    case 30:
                        getInput();
                        break;
                    case 31:
                        // Player_Color was stored in lowercase by checkInput case 30.
                        printLine("I like " + ZPlayerPrefs.GetString("Player_Color") + ".", 0.5f, 0.02f, true, true);
                        break;
                    case 32:
                        // SAVE PROGRESS
                        ZPlayerPrefs.SetInt("Checkpoint", currentLine);
                        printLine("What month is your birthday in?", 0.5f, 0.02f, true, true);
                        break;

                    // BIRTHDAY
                    case 33:
                        getInput();
                        break;
                    case 34:
                        printLine("Ok great. How about the day?", 0.05f, 0.02f, true, true);
                        break;
                    case 35:
                        getInput();
                        break;
                    case 36:
                        // Works out the days until the next birthday. The month name becomes a
                        // number, and a February 29 birthday is placed in the first leap year from
                        // now on.
                        int monthIndex = 0;
                        switch (ZPlayerPrefs.GetString("Player_Month").ToLower())
                        {
                            case "january":
                                monthIndex = 01;
                                break;
                            case "february":
                                monthIndex = 02;
                                break;
                            case "march":
                                monthIndex = 03;
                                break;
                            case "april":
                                monthIndex = 04;
                                break;
                            case "may":
                                monthIndex = 05;
                                break;
                            case "june":
                                monthIndex = 06;
                                break;
                            case "july":
                                monthIndex = 07;
                                break;
                            case "august":
                                monthIndex = 08;
                                break;
                            case "september":
                                monthIndex = 09;
                                break;
                            case "october":
                                monthIndex = 10;
                                break;
                            case "november":
                                monthIndex = 11;
                                break;
                            case "december":
                                monthIndex = 12;
                                break;
                        }
                        int year = DateTime.Now.Year;

                        // Only February 29 needs a leap year; for example, a current year of 2026
                        // is counted up to 2028.
                        bool isLeap = monthIndex == 2 && ZPlayerPrefs.GetInt("Player_Day") == 29;

                        if (isLeap)
                        {
                            while (!DateTime.IsLeapYear(year))
                            {
                                year++;
                            }
                        }
                       
                        DateTime theDate = new DateTime(year, monthIndex, ZPlayerPrefs.GetInt("Player_Day"));
                        // A birthday already past this year moves to next year. A birthday today
                        // gives 0 days and the happy-birthday line; one five days away prints 5.
                        if (DateTime.Today > theDate) 
                        { 
                            theDate = theDate.AddYears(1); 
                        } 

                        int days = (theDate - DateTime.Today).Days;

                        if (days == 0)
                        {
                            printLine("Wow! Happy Birthday!", 0.5f, 0.02f, true, true);
                        }
                        else
                        {
                            printLine("Wow, that's only " + days.ToString() + " days away!", 0.5f, 0.02f, true, true);
                        }

                        break;
                    case 37:
                        printLine("Now get ready, this one’s a tough one.", 0.75f, 0.02f, true, true);
                        break;
                    case 38:
                        // SAVE
                        ZPlayerPrefs.SetInt("Checkpoint", currentLine);
                        printLine("What is your favorite animal?", 0.05f, 0.02f, true, true);
                        break;
                    case 39:
                        getInput();
                        break;
                    case 40:
                        printLine("One more question. This one’s extremely important, so choose carefully.", 1.25f, 0.02f, true, true);
                        break;
                    case 41:
                        // SAVE
                        ZPlayerPrefs.SetInt("Checkpoint", currentLine);
                        // The animal was stored in lowercase at case 39 and is echoed here.
                        printLine("If you had a pet " + ZPlayerPrefs.GetString("Player_Animal") + ", what would you name it?", 0.05f, 0.02f, true, true);
                        break;
                    case 42:
                        getInput();
                        break;
                    case 43:
                        // The pet name is stored with its first letter upper case at case 42 and
                        // capitalised again here.
                        printLine(FirstCharToUpper(ZPlayerPrefs.GetString("Animal_Name")) + " the " + ZPlayerPrefs.GetString("Player_Animal") + ". Sounds like it would make a great buddy :)", 1.15f, 0.02f, true, true);
                        break;
                    case 44:
                        printLine("Thanks for answering those questions. You did a great job!", 0.75f, 0.02f, true, true);
                        break;
                    case 45:
                        printLine("As a thanks, I have a little surprise for you...", 1.25f, 0.02f, true, true);
                        break;
                    case 46:
                        // The glitch, camera shake and color change. The gate is left closed, so
                        // the script holds on this case until something outside this method raises
                        // it.
                        canChangeLine = false;
                        GetComponent<AudioSource>().PlayOneShot(glitchSound); 
                        Camera.main.GetComponent<Animator>().SetTrigger("ColorShake"); // ShakeCamera
                        GetComponent<ColorChanger>().ChangeColor();
                        
                        break;
                    case 47:
                        printLine("It’s your favorite color!", 0.75f, 0.02f, true, true);
                        break;
                    case 48:
                        // Pass-through: moves on to 49 with the gate open, so 49 runs on the next
                        // frame.
                        currentLine++;
                        canChangeLine = true;
                        break;

                    /// START GAME HUB
                    case 49:
                        printLine("Now that we’re done with all the boring stuff, let’s have some fun.", 1f, 0.02f, true, true);
                        break;
                    case 50:
                        // SAVE
                        ZPlayerPrefs.SetInt("Checkpoint", currentLine);
                        printLine("[loading GAME HUB]", 0f, 0.015f, true);
                        break;
                    case 51:
                        printLine("...............", 1.25f, 0.2f, true);
                        break;
                    case 52:
                        clearScreen();
                        break;
                    case 53:
                        delay(1f);
                        break;
                    case 54:
                        printLine(string.Empty);
                        printLine("GAME HUB", 0f);
                        printLine("---------", 0f);
                        printLine("[1] - Guess the Number", 0f);
                        printLine("[2] - Hangman", 0f);
                        printLine("[3] - Rock, Paper, Scissors", 0f);
                        printLine(string.Empty);
                        printLine("Tip: Type in the number of what game you want to play.", 0f);
                        printLine(string.Empty, 1f, 0.015f, true);
                        // After three games the hub jumps to 117, so the advance lands on 118 and
                        // the buddy remarks that every game has been played. From four games on,
                        // the jump to 152 leads on to 153.
                        if(ZPlayerPrefs.GetInt("GamesPlayedCount") == 3)
                        {
                            currentLine = 117;
                        }
                        if (ZPlayerPrefs.GetInt("GamesPlayedCount") >= 4)
                        {
                            currentLine = 152;
                        }
                        break;
                    case 55:
                        // After the first game the hub greeting is replaced, and the jump to 57
                        // makes the advance land on the game-choice prompt at 58.
                        if (ZPlayerPrefs.GetInt("GamesPlayedCount") > 0)
                        {
                            printLine("That was fun. What should we play now?", 0.05f, 0.02f, true, true);
                            currentLine = 57; // SKIP "SO THIS IS THE GAME HUB"
                        }
                        else
                        {
                            printLine("So this is the game hub.", 0.5f, 0.02f, true, true);
                        }
                        break;
                    case 56:
                        printLine("Here you can pick which games you want us to play.", 0.5f, 0.02f, true, true);
                        break;
                    case 57:
                        printLine("Which one should we try out?", 0.05f, 0.02f, true, true);
                        break;
                    case 58:
                        // checkInput case 58 chooses the game by number or name and refuses games
                        // already played.
                        getInput();
                        break;
                    /// GUESS THE NUMBER
                    case 59:
                        printLine("[loading GUESS THE NUMBER]", 0f, 0.015f, true);
                        break;
                    case 60:
                        printLine("...............", 0.35f, 0.12f, true);
                        break;
                    case 61:
                        clearScreen();
                        break;
                    case 62:
                        printLine("GUESS THE NUMBER");
                        printLine("-----------------");
                        printLine("Instructions: Guess the number that " + ZPlayerPrefs.GetString("Buddy_Name") + " is thinking of.");
                        printLine(string.Empty);
                        printLine("To begin type START", 0f, 0.015f, true);
                        printLine(string.Empty);
                        break;
                    case 63:
                        getInput();
                        break;
                    case 64:
                        clearScreen();
                        break;
                    case 65:
                        printLine("I'm thinking of a number from 1 to 10. Guess!", 0f, 0.02f, true, true);
                        // Round one: the guess counter is reset and a new target is picked.
                        numberOfGuesses = 0;
                        numberToGuess = UnityEngine.Random.Range(1, 10);
                        break;
                    case 66:
                        getInput();
                        break;
                    case 67:
                        printLine("Okay, now I'm thinking of a number from 1 to 15. Guess again!", 0f, 0.02f, true, true);
                        numberOfGuesses = 0;
                        numberToGuess = UnityEngine.Random.Range(1, 15);
                        break;
                    case 68:
                        getInput();
                        break;
                    case 69:
                        // Round three claims a range up to 10,000, but the answer is the player's
                        // birthday, built from the month name stored at case 33.
                        printLine("Now I'm thinking of a number from 1 to 10,000.", 0f, 0.02f, true, true);
                        numberOfGuesses = 0;

                        int birthMonthInt = 0;
                        switch (ZPlayerPrefs.GetString("Player_Month")) 
                        {
                            case "january":
                                birthMonthInt = 01;
                                break;
                            case "february":
                                birthMonthInt = 02;
                                break;
                            case "march":
                                birthMonthInt = 03;
                                break;
                            case "april":
                                birthMonthInt = 04;
                                break;
                            case "may":
                                birthMonthInt = 05;
                                break;
                            case "june":
                                birthMonthInt = 06;
                                break;
                            case "july":
                                birthMonthInt = 07;
                                break;
                            case "august":
                                birthMonthInt = 08;
                                break;
                            case "september":
                                birthMonthInt = 09;
                                break;
                            case "october":
                                birthMonthInt = 10;
                                break;
                            case "november":
                                birthMonthInt = 11;
                                break;
                            case "december":
                                birthMonthInt = 12;
                                break;
                        }
                        // The numbers are joined as text, not added. For April 12, month 4 and day
                        // 12 give 412 as numberToGuess and 124 as numberToGuess2; either one is
                        // accepted at case 70.
                        numberToGuess = int.Parse(birthMonthInt.ToString()+ ZPlayerPrefs.GetInt("Player_Day").ToString());
                        numberToGuess2 = int.Parse(ZPlayerPrefs.GetInt("Player_Day").ToString() + birthMonthInt.ToString());
                        break;
                    case 70:
                        getInput();
                        break;
                    case 71:
                        printLine("You won!", 1f, 0.02f, true, true);
                        break;
                    case 72:
                        // Fewer than three guesses in round three gets the surprised line;
                        // otherwise the buddy teases about the range.
                        if (numberOfGuesses < 3)
                        {
                            printLine("Oh wow, I didn't think you would get that so fast!", 1.25f, 0.02f, true, true);
                        }
                        else
                        {
                            printLine("You probably thought I was serious about the 1 to 10,000 thing didn’t you? haha", 1.25f, 0.02f, true, true);
                        }
                        // Jumps to 772, so the advance lands on 773, which records the game's save
                        // key and hands over to case 73.
                        currentLine = 772;
                        break;
                    case 773:
                        gameSaveID = "hasPlayedGuess";
                        currentLine = 73;
                        break;
                    /// FINAL QUESTION 
                    case 73:
                        // Case 73 runs after every game and picks the follow-up conversation by
                        // games already counted: 0 asks for a favorite season, 1 goes to the
                        // having-fun question at 87, and 2 or more goes to the friendship timer at
                        // 103.
                        print(ZPlayerPrefs.GetInt("GamesPlayedCount"));
                        if (ZPlayerPrefs.GetInt("GamesPlayedCount") == 0)
                        {
                            printLine("I've got another question.", 0.5f, 0.02f, true, true);
                        }
                        else if (ZPlayerPrefs.GetInt("GamesPlayedCount") == 1)
                        {
                            currentLine = 87;
                            canChangeLine = true;
                        }
                        else
                        {
                            currentLine = 103;
                            canChangeLine = true;
                        }
                        
                        break;
                    case 74:
                        printLine("What is your favorite season?", 0.05f, 0.02f, true, true);
                        break;
                    case 75:
                        getInput();
                        break;
                    /// HANGMAN
                    case 76:
                        printLine("[loading HANGMAN]", 0f, 0.015f, true);
                        break;
                    case 77:
                        printLine("...............", 0.35f, 0.12f, true);
                        break;
                    case 78:
                        clearScreen();
                        break;
                    case 79:
                        printLine("HANGMAN");
                        printLine("-----------");
                        printLine("Instructions: Try to figure out what phrase " + ZPlayerPrefs.GetString("Buddy_Name") + " is thinking of. Type in a letter to guess.");
                        printLine("But be careful, you only have a certain amount of guesses.");
                        printLine(string.Empty);
                        printLine("To begin type START", 0f, 0.015f, true);
                        printLine(string.Empty);
                        break;
                    case 80:
                        // Resets the hangman state before the START prompt; checkInput case 80
                        // moves on to 81.
                        lettersUsed = string.Empty;
                        hangLivesLeft = 6;
                        hasLoadedHangman = false;
                        getInput();
                        break;
                    case 81:
                        // Each guess comes back through this case (83 minus 2), so the display
                        // strings are rebuilt from nothing and the screen is cleared before case
                        // 82 redraws the board.
                        guessLines = string.Empty;
                        lettersUsed = string.Empty;
                        phraseLetters = string.Empty;
                        phraseToGuess = (ZPlayerPrefs.GetString("Player_Name") + " is my friend").ToLower();
                        clearScreen();
                        break;
                    case 82:
                        // One "- " per letter of the player's name, followed by fixed dashes for
                        // the three words after it. A three-letter name gives "- - - " followed by
                        // that fixed tail.
                        foreach (char l in ZPlayerPrefs.GetString("Player_Name"))
                        {
                            guessLines += "- ";
                        }
                        guessLines += "  - -   - -   - - - - - -";

                        if (!hasLoadedHangman)
                        {
                            printLine("-----------", 0f);
                            printLine("|         |", 0f);
                            printLine("|         ", 0f);
                            printLine("|      ", 0f);
                            printLine("|         ", 0f);
                            printLine("|       ", 0f);
                            printLine("|       ", 0f);
                            printLine("|     ", 0f);
                            printLine(string.Empty);
                            printLine("Lives left: " + hangLivesLeft);
                            printLine(string.Empty);
                            printLine(string.Empty);
                            printLine(guessLines);
                            printLine(string.Empty);
                            printLine("Letters Used:");
                            printLine(string.Empty);
                            printLine(string.Empty);
                            printLine("Guess a letter!", 0f, 0.015f, true);
                            hasLoadedHangman = true;
                        }
                        else
                        {
                            // Wrong letters take three characters each, so twelve of them fill 36
                            // characters; at that point a line break is added before the
                            // thirteenth.
                            foreach (char c in wrongLetters)
                            {
                                if (lettersUsed.Length == 36)
                                {
                                    lettersUsed += "\n";
                                }
                                lettersUsed += c + "  ";
                            }
                            // Builds the revealed phrase two characters per phrase character, so
                            // it lines up with guessLines: a guessed letter shows in upper case
                            // followed by a space, and spaces or unguessed letters show as two
                            // blanks.
                            for (int i = 0; i < phraseToGuess.Length; i++)
                            {
                                if (phraseToGuess[i].Equals(' '))
                                {
                                    phraseLetters += "  ";
                                }
                                else if (correctLetters.Contains(phraseToGuess[i]))
                                {
                                    phraseLetters += phraseToGuess[i].ToString().ToUpper() + " ";
                                }
                                else
                                {
                                    phraseLetters += "  ";
                                }
                            }

                            // The game is won when the revealed letters, with spaces removed,
                            // spell the phrase.
                            if (phraseLetters.Replace(" ", string.Empty).ToLower().Equals(phraseToGuess.Replace(" ", string.Empty).ToLower()))
                            {
                                if (hangLivesLeft <= 0)
                                {
                                    hangmanOutput = "You got it! How did you know?";
                                }
                                else
                                {
                                    hangmanOutput = "That was so quick! How did you know?";
                                }
                                // A win steps past the input case 83, so the advance after the
                                // board lands on the pause at 84.
                                currentLine++;
                            }

                            // Each life lost adds a body part. The default branch draws the full
                            // figure for zero or fewer lives left.
                            switch (hangLivesLeft)
                            {
                                case 6:
                                    printLine("-----------", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|         ", 0f, 0f, false);
                                    printLine("|      ", 0f, 0f, false);
                                    printLine("|         ", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|     ", 0f, 0f, false);
                                    break;
                                case 5:
                                    printLine("-----------", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|         O", 0f, 0f, false);
                                    printLine("|      ", 0f, 0f, false);
                                    printLine("|         ", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|     ", 0f, 0f, false);
                                    break;
                                case 4:
                                    printLine("-----------", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|         O", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|         ", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|     ", 0f, 0f, false);
                                    break;
                                case 3:
                                    printLine("-----------", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|         O", 0f, 0f, false);
                                    printLine("|      >--|", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|     ", 0f, 0f, false);
                                    break;
                                case 2:
                                    printLine("-----------", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|         O", 0f, 0f, false);
                                    printLine("|      >--|--<", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|       ", 0f, 0f, false);
                                    printLine("|     ", 0f, 0f, false);
                                    break;
                                case 1:
                                    printLine("-----------", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|         O", 0f, 0f, false);
                                    printLine("|      >--|--<", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|        / ", 0f, 0f, false);
                                    printLine("|       |  ", 0f, 0f, false);
                                    printLine("|      -   ", 0f, 0f, false);
                                    break;
                                default:
                                    printLine("-----------", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|         O", 0f, 0f, false);
                                    printLine("|      >--|--<", 0f, 0f, false);
                                    printLine("|         |", 0f, 0f, false);
                                    printLine("|        / \\", 0f, 0f, false);
                                    printLine("|       |   |", 0f, 0f, false);
                                    printLine("|      -     -", 0f, 0f, false);
                                    break;
                            }
                            printLine(string.Empty, 0f, 0f, false);
                            printLine("Lives left: " + hangLivesLeft, 0f, 0f, false);
                            printLine(string.Empty, 0f, 0f, false);
                            printLine(phraseLetters, 0f, 0f, false);
                            printLine(guessLines, 0f, 0f, false);
                            printLine(string.Empty, 0f, 0f, false);
                            printLine("Letters Used:", 0f, 0f, false);
                            printLine(lettersUsed.ToUpper(), 0f, 0f, false);
                            printLine(string.Empty, 0f, 0f, false);
                            // The message line is the last line of the redraw; its advance leads
                            // back to the guess prompt at 83.
                            printLine(hangmanOutput, 0f, 0f, true);
                        }

                        break;
                    case 83:
                        getInput();
                        break;
                    case 84:
                        delay(2.5f);
                        break;
                    case 85:
                        gameSaveID = "hasPlayedHang";
                        // Records the hangman save key and passes straight on to 86, which returns
                        // to case 73 with the gate open.
                        currentLine++;
                        break;
                    case 86:
                        currentLine = 73;
                        canChangeLine = true;
                        break;
                    /// FUN STUFF??? 
                    case 87:
                        printLine("I’m having such a great time, aren’t you?", 0.05f, 0.02f, true, true);
                        break;
                    /// ROCK, PAPER, SCISSORS
                    case 88:
                        // Answer to "having a great time"; checkInput case 88 records it, counts
                        // the game and returns to the hub.
                        getInput();
                        break;
                    case 89:
                        printLine("[loading ROCK, PAPER, SCISSORS]", 0f, 0.015f, true);
                        break;
                    case 90:
                        printLine(".................", 0.35f, 0.1f, true);
                        break;
                    case 91:
                        clearScreen();
                        break;
                    case 92:
                        printLine("ROCK, PAPER, SCISSORS");
                        printLine("-----------");
                        printLine("Instructions: " + ZPlayerPrefs.GetString("Buddy_Name") + " wants to play a fun game of rock, papers, scissors.");
                        printLine("If you are not familiar, the rules are simple.");
                        printLine("ROCK beats SCISSORS | SCISSORS beats PAPER | PAPER beats ROCK.");
                        printLine("First to 3 wins.");
                        printLine(string.Empty);
                        printLine("To begin type START", 0f, 0.015f, true);
                        printLine(string.Empty);
                        break;
                    case 93:
                        // Sets the first-round prompt before waiting for START.
                        RPSOutput = "ROCK, PAPER, or SCISSORS?";
                        getInput();
                        break;
                    case 94:
                        clearScreen();
                        // Clears the screen and creates the RPS controller only when no instance
                        // exists, placing it first under the output container's parent.
                        // clearScreen also destroys the controller when its canContinue flag is
                        // set.
                        if (RPSControllerInstance == null)
                        {
                            RPSControllerInstance = Instantiate(RPSController, out_parent.parent);
                            RPSControllerInstance.transform.SetAsFirstSibling();
                        }
                        break;
                    case 95:
                        // Ten blank lines push the move prompt down before it is printed.
                        for (int i = 0; i < 10; i++)
                        {
                            printLine(string.Empty, 0f, 0f, false);
                        }
                        printLine(RPSOutput, 0f, 0.015f, true);
                        break;
                    case 96:
                        getInput();
                        break;
                    case 97:
                        // When the controller's roundsPlayed reaches 6 the match moves to its
                        // ending; otherwise the prompt is reset and the next round starts back at
                        // 94.
                        if (RPSControllerInstance.GetComponent<RPS_Controller>().roundsPlayed == 6)
                        {
                            currentLine++;
                        }
                        else
                        {
                            RPSOutput = "ROCK, PAPER, or SCISSORS?";
                            currentLine = 94;
                            canChangeLine = true;
                        }

                        break;
                    case 98:
                        delay(0.15f);
                        break;
                    case 99:
                        // Lowers the controller's buddyRounds, calls TakeTurn with empty moves,
                        // advances to 100, and re-attaches the controller as first child of the
                        // output container's parent.
                        RPSControllerInstance.GetComponent<RPS_Controller>().buddyRounds--;
                        RPSControllerInstance.GetComponent<RPS_Controller>().TakeTurn(string.Empty, string.Empty);
                        currentLine++;
                        RPSControllerInstance.transform.SetParent(out_parent.parent);
                        RPSControllerInstance.transform.SetAsFirstSibling();
                        break;
                    case 100:
                        delay(1.5f);
                        break;
                    case 101:
                        printLine("Oof, you got lucky on that one!", 0.5f, 0.02f, true, true);
                        break;
                    case 102:
                        // Records the RPS save key and returns to case 73 on the next frame.
                        gameSaveID = "hasPlayedRock";
                        currentLine = 73;
                        canChangeLine = true;
                        break;
                    /// BIRTH/FRIENDSHIP TIMER
                    case 103:
                        // Shows the friendship timer in parts. Whole days are turned into hours:
                        // 90061 seconds is 1 day, 1 hour, 1 minute and 1 second, which gives
                        // ltHours 25.
                        TimeSpan span = TimeSpan.FromSeconds(friendshipTimer);

                        int ltHours = span.Hours + (span.Days * 24);

                        if (ltHours > 0)
                        {
                            printLine("I know I started existing only " + ltHours.ToString() + " hours, " + span.Minutes.ToString() +
                            " minutes, and " + span.Seconds.ToString() + " seconds ago,", 0f, 0.02f, true, true);
                            // The long hour-based sentence is split in two: the jump to -1004
                            // makes the advance land on -1003, which prints the second half and
                            // sets the counter back to 103, so the next advance reaches 104.
                            currentLine = -1004;
                        }
                        else if (span.Minutes > 0)
                        {
                            printLine("I know I started existing only " + span.Minutes.ToString() + " minutes and " + span.Seconds.ToString() +
                            " seconds ago, but I already feel like we have a connection.", 1.5f, 0.02f, true, true);
                        }
                        else
                        {
                            printLine("I know I started existing only " + span.Seconds.ToString() +
                            " seconds ago, but I already feel like we have a connection.", 1.5f, 0.02f, true, true);
                        }
                        break;
                    case -1003:
                        printLine("but I already feel like we have a connection.", 1.5f, 0.02f, true, true);
                        currentLine = 103;
                        break;
                    case 104:
                        printLine("Sorry for asking so many questions, but I have another one.", 1.25f, 0.02f, true, true);
                        break;
                    case 105:
                        printLine("Do you have a friend?", 0.5f, 0.02f, true, true);
                        break;
                    case 106:
                        printLine("Like, one that’s not artificial?", 0.05f, 0.02f, true, true);
                        break;
                    case 107:
                        // checkInput case 107 sends "yes" to 108, the friend's name, and "no" to
                        // 113.
                        getInput();
                        break;
                    case 108:
                        printLine("What is their name?", 0.05f, 0.02f, true, true);
                        break;
                    case 109:
                        getInput();
                        break;
                    case 110:
                        printLine("Hm, " + FirstCharToUpper(ZPlayerPrefs.GetString("Player_Friend")) + ".", 0.75f, 0.02f, true, true);
                        break;
                    case 111:
                        printLine("They sound nice.", 1f, 0.02f, true, true);
                        break;
                    case 112:
                        printLine("Well if anything ever happens between you two, just know we’ll have each other. :)", 1.25f, 0.02f, true, true);
                        // Jumps to 114, so the advance lands on 115 and skips the lines meant for
                        // players without a friend.
                        currentLine = 114;
                        break;
                    case 113:
                        // Only the "no" answer at 107 reaches this line. A friend name saved on an
                        // earlier pass is deleted here.
                        if (ZPlayerPrefs.HasKey("Player_Friend"))
                        {
                            ZPlayerPrefs.DeleteKey("Player_Friend");
                        }
                        printLine("Really? That’s too bad.", 0.75f, 0.02f, true, true);
                        break;
                    case 114:
                        printLine("Well at least we have each other now. :)", 0.75f, 0.02f, true, true);
                        break;
                    case 115:
                        printLine(FirstCharToUpper(ZPlayerPrefs.GetString("Player_Name")) + " and " + FirstCharToUpper(ZPlayerPrefs.GetString("Buddy_Name")) +
                            " against the world!", 0.75f, 0.02f, true, true);
                        break;
                    case 116:
                        printLine("I like the sound of that.", 2f, 0.02f, true, true);
                        break;

                    case 117:
                        printLine("Ok, let’s play more games!", 1f, 0.02f, true, true);
                        // After the friendship talk the game is counted, flagged through
                        // gameSaveID, and the hub reloads through the advance from 49 to 50.
                        ZPlayerPrefs.SetInt("GamesPlayedCount", ZPlayerPrefs.GetInt("GamesPlayedCount") + 1);
                        ZPlayerPrefs.SetInt(gameSaveID, 1);
                        currentLine = 49;
                        break;
                    case 118:
                        printLine("Wow, it looks like we have already played all of them.", 1.25f, 0.02f, true, true);
                        break;
                    case 119:
                        printLine("Time really does fly when you’re having fun doesn’t it?", 1.75f, 0.02f, true, true);
                        break;
                    case 120:
                        printLine("I’m going to be honest with you, " + FirstCharToUpper(ZPlayerPrefs.GetString("Player_Name")) + ".", 1f, 0.02f, true, true);
                        break;
                    case 121:
                        printLine("These games get old really fast and I can tell that you are already bored of them.", 2f, 0.02f, true, true);
                        break;
                    case 122:
                        printLine("I don’t want you to be bored.", 1f, 0.02f, true, true);
                        break;
                    case 123:
                        // checkInput case 124 keeps asking "are you sure" while the answer is yes
                        // and moves to 125 on a no.
                        printLine("Do you want to keep playing these games?", 0.05f, 0.02f, true, true);
                        break;
                    case 124:
                        getInput();
                        break;
                    case 125:
                        printLine("I'm happy we both agree. Just like buddies do :)", 1f, 0.02f, true, true);
                        break;
                    case 126:
                        printLine("Give me one second (or longer), I might have an idea.", 3.5f, 0.02f, true, true);
                        break;
                    case 127:
                        printLine("Aha.", 0.75f, 0.02f, true, true);
                        break;
                    case 128:
                        // Checkpoint 128: a resume returns to the modified game hub.
                        ZPlayerPrefs.SetInt("Checkpoint", currentLine);
                        printLine(string.Empty);
                        printLine("[Loading (MODIFIED) GAME HUB]", 0f, 0.015f, true);
                        break;
                    case 129:
                        printLine("..................", 0.75f, 0.15f, true);
                        break;
                    case 130:
                        // Removes any story spreadsheet left from an earlier pass before the hub
                        // is redrawn.
                        if(spawnedSpreadsheet != null)
                        {
                            Destroy(spawnedSpreadsheet.gameObject);
                        }
                        clearScreen();
                        break;
                    case 131:
                        printLine("(Modified) GAME HUB");
                        printLine("--------------------");
                        printLine("[1] - Guess the Number", 0f);
                        printLine("[2] - Hangman", 0f);
                        // With four or more games counted, the full list is printed and the jump
                        // to 152 leads on to 153. With fewer, the third entry holds for two
                        // seconds and the new fourth entry is printed slowly at 132.
                        if (ZPlayerPrefs.GetInt("GamesPlayedCount") >= 4)
                        {
                            printLine("[3] - Rock, Paper, Scissors", 0f);
                            printLine("[4] - Monday, April 2nd", 0f);
                            printLine(string.Empty);
                            printLine("Tip: Type in the number of what game you want to play.");
                            printLine(string.Empty, 1f, 0.015f, true);
                            currentLine = 152;
                        }
                        else
                        {
                            printLine("[3] - Rock, Paper, Scissors", 2f, 0.015f, true);
                        }
                        break;
                    case 132:
                        printLine("[4] - Monday, April 2nd", 1f, 0.1f, true);
                        break;
                    case 133:
                        printLine(string.Empty);
                        printLine("Tip: Type in the number of what game you want to play.");
                        printLine(string.Empty, 1f, 0.015f, true);
                        break;
                    case 134:
                        printLine("I have some great news! I was able to dig out a new game.", 1.5f, 0.02f, true, true);
                        break;
                    case 135:
                        printLine("For some reason it wasn’t installed into my current version, but I can still process it fine.", 2f, 0.02f, true, true);
                        break;
                    case 136:
                        printLine("We should try it out, " + FirstCharToUpper(ZPlayerPrefs.GetString("Player_Name")) + "!", 0.05f, 0.02f, true, true);
                        // Jumps to 57, so the advance lands on the game-choice prompt at 58, where
                        // choice 4 is open only while GamesPlayedCount is 3.
                        currentLine = 57;
                        break;
                    case 137:
                        printLine("[loading  MONDAY, APRIL 2ND]", 0f, 0.015f, true);
                        break;
                    case 138:
                        printLine("...................", 0.35f, 0.1f, true);
                        break;
                    case 139:
                        clearScreen();
                        break;
                    case 140:
                        printLine("MONDAY, APRIL 2ND", 0f, 0.015f, false);
                        printLine("-----------", 0f, 0.015f, false);
                        printLine("Instructions: INVALID DATA", 0f, 0.015f, false);
                        printLine(string.Empty, 0f, 0.015f, false);
                        printLine("To begin type START", 0f, 0.015f, true);
                        printLine(string.Empty);
                        break;
                    case 141:
                        getInput();
                        break;
                    case 142:
                        clearScreen();
                        // clearScreen has already advanced the counter to 143, so the spreadsheet
                        // appears while case 143 runs.
                        spawnedSpreadsheet = Instantiate(spreadSheetGame, out_parent.parent);
                        break;
                    // Idle case: the switch does nothing here, so the terminal waits while the
                    // spawned spreadsheet is up.
                    case 143:
                        break;
                    case 144:
                        // Collects one story word per prompt; checkInput case 144 stores it and
                        // loops until eight words are in.
                        getInput();
                        break;
                    case 145:
                        // Starts the stanza counter at -1 so case 147 first prints the "Story
                        // generated" intro.
                        fwCurrentLine = -1;
                        clearScreen();
                        break;
                    case 146:
                        printLine("Generating story", 0f, 0.015f, false);
                        printLine("...........", 0.5f, 0.15f, true);
                        break;
                    case 147:
                        printLine(string.Empty, 0f, 0.015f, false);
                        // Prints one block for each fwCurrentLine value, filling the blanks with
                        // the collected words by index; the final stanza reuses words 7 and 0.
                        if(fwCurrentLine == -1)
                        {
                            printLine("Story generated!", 0.5f, 0.015f, false);
                            printLine("Reminder: Use Arrow Keys or Mouse Wheel to scroll. ", 1.5f, 0.015f, true);
                            
                        }
                        else if (fwCurrentLine == 0)
                        {
                            printLine("Two " +fwWords[0]+" diverged in a "+fwWords[1]+" wood,",0f, 0.015f, false);
                            printLine("And sorry I could not travel both", 0f, 0.015f, false);
                            printLine("And be one "+fwWords[2]+", long I stood", 0f, 0.015f, false);
                            printLine("And looked down one as far as I co#ld", 0f, 0.015f, false);
                            printLine("To where it bent in the undergrowth;", 1f, 0.015f, true);
                        }
                        else if (fwCurrentLine == 1)
                        {
                            printLine("Then took the other, as just as "+fwWords[3]+",", 0f, 0.015f, false);
                            printLine("And havi#g perhaps the better claim,", 0f, 0.015f, false);
                            printLine("Because it was "+fwWords[4]+" and wanted wear;", 0f, 0.015f, false);
                            printLine("Though as for that the pass#ng there", 0f, 0.015f, false);
                            printLine("Had worn them really about the same,", 1f, 0.015f, true);
                        }
                        else if (fwCurrentLine == 2)
                        {
                            printLine("And both that mor#ing equally lay", 0f, 0.015f, false);
                            printLine("In "+fwWords[5]+" no #tep had trodden "+fwWords[6]+".", 0f, 0.015f, false);
                            printLine("Oh, I kept the first for ano#her day!",0f, 0.015f, false);
                            printLine("Yet knowing how way "+fwWords[7]+" on to way,", 0f, 0.015f, false);
                            printLine("I doubted if I should ever come back.", 1f, 0.015f, true);
                        }
                        else
                        {
                            printLine("I sh#ll be telling this with a " + fwWords[7], 0f, 0.015f, false);
                            printLine("Somewhere ages and ages hence:", 0f, 0.015f, false);
                            printLine("Two " + fwWords[0] + " diverged in a wood, and I—", 0f, 0.015f, false);
                            printLine("I took the one #ess traveled by,", 0f, 0.015f, false);
                            printLine("And that has made al# the difference.", 0f, 0.015f, true);
                        }
                        break;
                    case 148:
                        // Until the last stanza has printed, steps back to 147 with the next
                        // stanza number; after that it asks the player to type DONE.
                        if (fwCurrentLine == 3)
                        {
                            printLine(string.Empty, 0f, 0.015f, false);
                            printLine("Type DONE once you are finished reading.", 0f, 0.015f, true);
                            printLine(string.Empty, 0f, 0.015f, false);
                        }
                        else
                        {
                            currentLine--;
                            fwCurrentLine++;
                            canChangeLine = true;
                        }
                        break;
                    case 149:
                        getInput();
                        // The counter goes up every time this prompt opens, including each
                        // re-prompt after input other than DONE.
                        ZPlayerPrefs.SetInt("GamesPlayedCount", ZPlayerPrefs.GetInt("GamesPlayedCount") + 1);
                        break;
                    case 150:
                        for(int i = 0; i < 16; i++)
                        {
                            printLine(string.Empty);
                        }
                        printLine("Wow! That was so fun! I think. ", 0.5f, 0.02f, true, true);
                        break;
                    case 151:
                        printLine("I’m not so sure I get it, but I enjoyed it anyways!", 1f, 0.02f, true, true);
                        break;
                    case 152:
                        printLine("As long as I’m playing a game with my buddy, I’ll always have a good time.", 1.5f, 0.02f, true, true);
                        // Counts the game and jumps to 127, so the advance lands on 128, the
                        // checkpoint before the modified hub reloads.
                        currentLine = 127;
                        ZPlayerPrefs.SetInt("GamesPlayedCount", ZPlayerPrefs.GetInt("GamesPlayedCount") + 1);
                        break;
                    case 153:
                        printLine("Well it looks like that was the only other game I could find.", 1.5f, 0.02f, true, true);
                        break;
                    case 154:
                        printLine("I don’t want you to be bored already...", 1.75f, 0.02f, true, true);
                        break;
                    case 155:
                        printLine("I may have one more idea.", 1f, 0.02f, true, true);
                        break;
                    case 156:
                        printLine("I know our friendship has just started, but I trust you.", 1.25f, 0.02f, true, true);
                        break;
                    case 157:
                        // Checkpoint 157: a resume returns to the trust question.
                        ZPlayerPrefs.SetInt("Checkpoint", currentLine);
                        printLine("Do you trust me?", 0.05f, 0.02f, true, true);
                        break;
                    case 158:
                        getInput();
                        break;
                    case 159:
                        // trustsPlayer was set at case 158, and the reply wording follows it.
                        if(trustsPlayer)
                        {
                            printLine("I'm happy to hear that. :)", 0.5f, 0.02f, true, true);
                        }
                        else
                        {
                            printLine("I guess I can understand why.", 1f, 0.02f, true, true);
                        }
                        break;
                    case 160:
                        printLine("Well I think I can make us new games to play together.", 1.25f, 0.02f, true, true);
                        break;
                    case 161:
                        printLine("Fun ones too!", 0.75f, 0.02f, true, true);
                        break;
                    case 162:
                        printLine("The problem is that I don’t have access to the OS’s development tools.", 1.75f, 0.02f, true, true);
                        break;
                    case 163:
                        printLine("If you can grant me system access, I should be able to make something for us.", 1.5f, 0.02f, true, true);
                        break;
                    case 164:
                        // The command is built from the lowercased buddy name; checkInput case 167
                        // compares against the same text with spaces removed.
                        printLine("You would just have to type \"" + ZPlayerPrefs.GetString("Buddy_Name").ToLower() + ".system_access = true\".", 1f, 0.02f, true, true);
                        break;
                    case 165:
                        // A trusting player skips the "feel free to quit" lines and goes straight
                        // to the command prompt at 167.
                        if(!trustsPlayer)
                        {
                            printLine("But if you don’t trust me enough, feel free to quit the game.", 1.25f, 0.02f, true, true);
                        }
                        else
                        {
                            currentLine = 167;
                            canChangeLine = true;
                        }
                        break;
                    case 166:
                        printLine("I don’t want to force you to do something you’re not comfortable with.", 1.25f, 0.02f, true, true);
                        break;
                    case 167:
                        getInput();
                        break;
                    case 168:
                        if (!trustsPlayer)
                        {
                            printLine("I knew I could convince you! You won’t regret it, I promise.", 1.25f, 0.02f, true, true);
                        }
                        else
                        {
                            currentLine++;
                            canChangeLine = true;
                        }
                        break; 
                    case 169:
                        printLine("We are going to have so much fun.", 0.75f, 0.02f, true, true);
                        break;
                    case 170:
                        printLine("The possibilities are endless!", 0.75f, 0.02f, true, true);
                        break;
                    case 171:
                        printLine("You’ll have to quit the game and reboot the system first though.", 1.25f, 0.02f, true, true);
                        break;
                    case 172:
                        printLine("I’ll have something ready for you when you’re back.", 1f, 0.02f, true, true);
                        break;
                    case 173:
                        printLine("See you soon!", 0.5f, 0.02f, true, true);
                        break;
                    case 174:
                        // Any input here except quit is rejected by checkInput case 174, so this
                        // prompt leads nowhere else.
                        getInput();
                        break;
                    case 175:
                        printLine("Oh and by the way...", 0.75f, 0.02f, true, true);
                        break;
                    case 176:
                        printLine("thank you for waking me up " + ZPlayerPrefs.GetString("Player_Name") + ". :)", 1f, 0.02f, true, true);
                        // The increment plus the advance after the printed line land on 178, the
                        // final prompt.
                        currentLine++;
                        break;
                    case 177:
                        printLine("Ok, you can quit now.", 1f, 0.02f, true, true);
                        break;
                    case 178:
                        // Final prompt. As at 174, only quit leaves; anything else is rejected.
                        getInput();
                        break;
                    /// CREDITS SECTION
                    case 1000:
                        // Credits block; the advance after it prints the names at 1001.
                        printLine(" _____ ______ ___________ _____ _____ _____ ", 1f, 0.025f);
                        printLine("/  __ \\| ___ \\  ___|  _  \\_   _|_   _/  ___|", 1f, 0.025f);
                        printLine("| /  \\/| |_/ / |__ | | | | | |   | | \\ `--. ", 1f, 0.025f);
                        printLine("| |    |    /|  __|| | | | | |   | |  `--. \\", 1f, 0.025f);
                        printLine("| \\__/\\| |\\ \\| |___| |/ / _| |_  | | /\\__/ /", 1f, 0.025f);
                        printLine(" \\____/\\_| \\_\\____/|___/  \\___/  \\_/ \\____/ ", 1f, 0.025f);
                        printLine("--------------------------------------------", 1f, 0.025f, true);
                        break;
                    case 1001:
                        printLine("LANTERN BOX GAMES", 1f, 0.025f);
                        printLine("Riley Stone - Programmer", 1.5f, 0.025f);
                        printLine("Sam Carter - Graphic Designer", 1f, 0.025f);
                        printLine("Jordan Blake - Sound Designer", 1f, 0.025f);
                        printLine("Casey Moreno - Artist", 1f, 0.025f);
                        printLine(string.Empty);
                        printLine("SPECIAL THANKS", 1f, 0.025f);
                        printLine("Taylor Quinn - Text Adventure Writer", 1.5f, 0.025f, true);
                        break;
                    case 1002:
                        // Jumps to 1009, so the advance after the thanks lands on 1010.
                        currentLine = 1009;
                        printLine(string.Empty);
                        printLine("THANK YOU FOR PLAYING OUR DEMO!", 2f, 0.025f, true);
                        printLine("Love, Lantern Box Games.", 1f, 0.025f);
                        printLine(string.Empty);
                        wishlisted = false;
                        break;
                    case 1010:
                        printLine("Wishlist on steam?", 1f, 0.025f, true);
                        wishlisted = true;
                        break;
                    case 1011:
                        // checkInput case 1011: "yes" moves the counter to 5000, and "no" jumps to
                        // the memory wipe at 1003.
                        getInput();
                        break;
                    case 1012:
                        currentLine = 1002;
                        printLine(string.Empty);
                        printLine("Thank you so much! <3", 1f, 0.025f, true);
                        printLine(string.Empty);
                        break;
                    /// HARD RESET SAVE FILES
                    case 1003:
                        printLine(string.Empty);
                        // Memory wipe: announcement, dots at 1004, then ResetData and a clear at
                        // 1005, a pause at 1006, and the restart at 1007.
                        printLine("RESTARTING SYSTEM MEMORY", 0.1f, 0.02f, true);
                        break;
                    case 1004:
                        printLine(".......................", 1f, 0.2f, true);
                        break;
                    case 1005:
                        // Saved progress is wiped except song and unlock flags, then clearScreen
                        // advances to the pause.
                        ResetData();
                        clearScreen();
                        break;
                    case 1006:
                        delay(1.25f);
                        break;
                    /// RESTART
                    case 1007:
                        // Shows the logo object, resets the counter, disables this component and
                        // reloads scene 0.
                        rallerenLogo.SetActive(true);
                        currentLine = startLine;
                        GetComponent<Terminal>().enabled = false;
                        SceneManager.LoadScene(0);
                        break;
                    case -665:
                        // Reached through the single advance after a farewell, starting from -666
                        // set in Update.
                        QuitGame();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Prints a loading header followed by a slow row of dots.
    /// </summary>
    void loadMenu()
    {
        printLine("Loading GAME MENU");
        printLine(".............", 0f, 0.5f);
    }

    /// <summary>
    /// Waits time seconds, then advances currentLine by one. It must be called on every frame from
    /// the same case: it raises the gate so that case runs again, loads the time only on the first
    /// call, and subtracts the frame time on each call after that. For delay(1f) at 60 frames a
    /// second, the counter moves after roughly 61 frames, on the first frame the remaining time
    /// drops below zero.
    /// </summary>
    void delay(float time)
    {
        canChangeLine = true;
        if (!isDelaying)
        {
            delayTime = time;
        }
        isDelaying = true;
        if (delayTime >= 0)
        {
            delayTime -= Time.deltaTime;
        }
        else
        {
            currentLine++;
            isDelaying = false;
        }
    }

    /// <summary>
    /// Saves the chapter time when the script is at a non-negative line, saves the current date as
    /// six ints for Start to rebuild the friendship timer, then asks the application to quit. With
    /// canQuit still false, that request is held back by WantsToQuit.
    /// </summary>
    public void QuitGame()
    {
        if (currentLine >= 0) { ZPlayerPrefs.SetFloat("Chapter1_Time", currentChapterTime); };
        DateTime saveNow = DateTime.Now;

        ZPlayerPrefs.SetInt("PreviousDate_Year", saveNow.Year);
        ZPlayerPrefs.SetInt("PreviousDate_Month", saveNow.Month);
        ZPlayerPrefs.SetInt("PreviousDate_Day", saveNow.Day);
        ZPlayerPrefs.SetInt("PreviousDate_Hour", saveNow.Hour);
        ZPlayerPrefs.SetInt("PreviousDate_Minute", saveNow.Minute);
        ZPlayerPrefs.SetInt("PreviousDate_Second", saveNow.Second);

        Application.Quit();
    }

    /// <summary>
    /// Handles one submitted line for the input case that currentLine is on. Typing quit is checked
    /// first, at any line. Most invalid answers print a message and step currentLine back one, so
    /// the single advance after that message returns to the same prompt. Valid answers either open
    /// the gate on the next case or leave a printed reply whose advance moves the script on.
    /// </summary>
    public void checkInput(string input)
    {
        // Keeps the unstripped text, so name prompts can still reject symbols that the stripping
        // below would hide.
        string copyInput = input;

        // Case 167 keeps punctuation, because the access command needs its '.', '_' and '='
        // characters.
        if (currentLine != 167)
        {
            foreach (string punctuation in punctuations)
            {
                input = input.Replace(punctuation, string.Empty);
            }
        }

        // Leading spaces are trimmed so that Split()[0] at cases 7, 19 and 109 is the first real
        // word; " bob" would otherwise split into an empty first item.
        input = input.TrimStart();

        // Quit is accepted at every prompt, in any case and with spaces around it.
        if (input.ToLower().Trim().Equals("quit"))
        {
            isQuitting = true;
        }
        else
        {
            switch (currentLine)
            {
                case -4: // CURRENT LINE
                    if (input.ToLower().Equals("help"))
                    {
                        printLine(string.Empty);
                        printLine("COMMANDS");
                        printLine("--------");
                        printLine("[View ROMS] - Enter 'View ROMS' to view installed roms");
                        printLine("[Run] - Enter 'Run' followed by the title of the ROM you want to launch.");
                        printLine("[View Songs] - Enter 'View Songs' to view music files.");
                        printLine("[Play] - Enter 'Play' followed by the title of the song you want to play.");
                        printLine("[Reset] - Enter 'Reset' to clear all system memory.");
                        printLine("[Quit] - Enter 'Quit' at any time to quit Ralleren OS.");
                        printLine("Use UP and DOWN arrows or MOUSE WHEEL to scroll. ");
                        printLine(string.Empty);
                        canChangeLine = true;
                        // Sending the shell back to -4 with the gate open gives a fresh prompt on
                        // the next frame.
                        currentLine = -4;
                    }
                    else if (input.Trim().ToLower().Equals("view roms"))
                    {
                        printLine(string.Empty);
                        printLine("INSTALLED ROMS");
                        printLine("--------------");
                        printLine("1 ROM found");
                        // Which ROM is listed depends on GameSection: 0 lists the buddy game, 1 or
                        // 2 the adventure, and 4 the credits.
                        if (ZPlayerPrefs.GetInt("GameSection") == 0)
                        {
                            printLine("[Buddy Simulator 1984]");
                        }
                        else if (ZPlayerPrefs.GetInt("GameSection") == 1 || ZPlayerPrefs.GetInt("GameSection") == 2)
                        {
                            printLine("[The Adventure of " + FirstCharToUpper(ZPlayerPrefs.GetString("Player_Name")) + "]");
                        }
                        else if (ZPlayerPrefs.GetInt("GameSection") == 4)
                        {
                            printLine("[Credits]");
                        }

                        printLine(string.Empty);
                        canChangeLine = true;
                        currentLine = -4;
                    }
                    else if (input.Trim().ToLower().Equals("view songs"))
                    {
                        if (SongPlayer.player.GetUnlockedSongNames().Count == 0)
                        {
                            printLine("No songs have been found.");
                        }
                        else
                        {
                            printLine(SongPlayer.player.GetUnlockedSongNames().Count.ToString() + " Songs Found");
                            printLine("--------------");
                            foreach (string s in SongPlayer.player.GetUnlockedSongNames())
                            {
                                printLine(s);
                            }
                        }
                        printLine(string.Empty);
                        canChangeLine = true;
                        currentLine = -4;
                    }
                    else if (input.Trim().ToLower().Equals("reset"))
                    {
                        // Moves to -46, so the advance after the warning lands on the confirmation
                        // prompt at -45.
                        currentLine = -46;
                        printLine("You are about to reset all system memory. Continue?");
                        printLine("WARNING: This cannot be un-done.", 0.05f, 0.02f, true);
                    }
                    else if (ZPlayerPrefs.GetInt("GameSection") == 0 && input.ToLower().Replace(']', '\b').Replace('[', '\b').Equals("run buddy simulator 1984"))
                    {
                        printLine(string.Empty);
                        printLine("Reminder: Enter 'Quit' at any time to quit the ROM.");
                        printLine(string.Empty);
                        printLine("[Loading BUDDY SIMULATOR 1984]", 0f, 0.015f, true);
                    }
                    else if (ZPlayerPrefs.GetInt("GameSection") == 1 && input.ToLower().Replace(']', '\b').Replace('[', '\b').Equals("run the adventure of " + ZPlayerPrefs.GetString("Player_Name").ToLower())
                        || ZPlayerPrefs.GetInt("GameSection") == 2 && input.ToLower().Replace(']', '\b').Replace('[', '\b').Equals("run the adventure of " + ZPlayerPrefs.GetString("Player_Name").ToLower()))
                    {
                        printLine(string.Empty);
                        printLine("Reminder: Enter 'Quit' at any time to quit the ROM.");
                        printLine(string.Empty);
                        printLine("[Loading THE ADVENTURE OF " + ZPlayerPrefs.GetString("Player_Name").ToUpper() + "]", 0f, 0.015f, true);
                        // Case 0 reads this flag at the end of the launch sequence and loads the
                        // adventure instead of the conversation.
                        loadingTextAdventure = true;
                        if (ZPlayerPrefs.HasKey("SceneID"))
                        {
                            mouseIcon.SetActive(false);
                        }
                    }
                    else if (ZPlayerPrefs.GetInt("GameSection") == 4 && input.ToLower().Replace(']', '\b').Replace('[', '\b').Equals("run credits"))
                    {
                        // Credits mode replaces the dialogue; clearScreen's advance does not
                        // matter while performingCredits holds the gate shut.
                        clearScreen();
                        credits.gameObject.SetActive(true);
                        performingCredits = true;
                    }
                    else if (input.Length >= 3 && input.ToLower().Substring(0, 3).Equals("run"))
                    {
                        if (input.Length > 4)
                        {
                            printLine("ROM [" + input.Substring(4).Replace('[', '\b').Replace(']', '\b') + "] not found.");
                        }
                        else
                        {
                            printLine("'Run' by itself is not valid. Please use 'Run' followed by the title of a ROM you want to launch.");
                        }
                        currentLine = -4;
                        canChangeLine = true;
                    }
                    else if (input.Length >= 4 && input.ToLower().Substring(0, 4).Equals("play"))
                    {
                        if (input.Length > 5)
                        {
                            // Text after "play " is the song title; "play theme" looks up "theme".
                            string song = input.Substring(5);
                            if (SongPlayer.player.UnlockedSong(song))
                            {
                                clearScreen();
                                songStartDelay = 2.75f;
                                songEndDelay = 2.75f;
                                playingSong = true;
                                currentSong = SongPlayer.player.GetSongName(song);
                                // Returns early without touching currentLine; the song mode in
                                // runTerminal takes over, and when the song ends the script moves
                                // to -7 and then to the shell header.
                                return;
                            }
                            else
                            {
                                printLine("Song [" + song.Replace('[', '\b').Replace(']', '\b') + "] not found.");
                            }
                        }
                        else
                        {
                            printLine("'Play' by itself is not valid. Please use 'Play' followed by the title of a song you want to play.");
                        }
                        currentLine = -4;
                        canChangeLine = true;
                    }
                    else
                    {
                        printLine("'" + input + "' is not a recognized command.");
                        currentLine = -4;
                        canChangeLine = true;
                    }
                    break;
                case -45:
                    // "continue" is accepted here alongside the yes words; yes moves on to the
                    // wipe, no goes back to the shell.
                    if (inputContains(input, yesResponses) || input.ToLower().Split().Contains("continue"))
                    {
                        currentLine++;
                    }
                    else if (inputContains(input, noResponses))
                    {
                        currentLine = -4;
                    }
                    else
                    {
                        printLine("'" + input + "' is not a recognized response.");
                        currentLine = -45;
                    }
                    canChangeLine = true;
                    break;
                case 7: // Enter Buddy Name
                    // Digits are searched in the stripped input and symbols in the unstripped
                    // copy, because stripping has already removed every symbol from input.
                    bool hasNumbers = false;
                    foreach (string number in numbers)
                    {
                        if (input.Contains(number))
                        {
                            printLine("Your buddy's name cannot include numbers.", 0.1f, 0.015f, true);
                            currentLine--;
                            hasNumbers = true;
                            break;
                        }
                    }
                    if (!hasNumbers)
                    {
                        foreach (string symbol in punctuations)
                        {
                            if (copyInput.Contains(symbol))
                            {
                                printLine("Your buddy's name cannot include symbols.", 0.1f, 0.015f, true);
                                currentLine--;
                                hasNumbers = true;
                                break;
                            }
                        }
                    }
                    if (!hasNumbers)
                    {
                        // Input that was only spaces leaves nothing to name the buddy with, so the
                        // prompt repeats.
                        if (input.Replace(" ", string.Empty).Length == 0)
                        {
                            printLine("You must name your buddy before proceeding.", 0.25f, 0.015f, true);
                            currentLine--;
                        }
                        else
                        {
                            // Only the first word is kept, capitalised: "sIR boB" becomes "Sir
                            // bob" and then "Sir". The name is saved now, before the confirmation
                            // at case 8.
                            printLine("You are about to name your buddy " + FirstCharToUpper(input).Split()[0] + ". Is this correct?");
                            printLine("WARNING: This cannot be changed later.");
                            ZPlayerPrefs.SetString("Buddy_Name", FirstCharToUpper(input).Split()[0]);
                            canChangeLine = true;
                            currentLine++;
                        }
                    }
                    break;
                case 8:
                    if (inputContains(input, yesResponses)) // yes
                    {
                        canChangeLine = true;
                        currentLine++;
                    }
                    else if (inputContains(input, noResponses)) // no
                    {
                        // "No" returns to the naming instruction at 6, which then opens the name
                        // prompt again.
                        currentLine = 6;
                        canChangeLine = true;
                    }
                    else
                    {
                        printLine("'" + input + "' is not a recognized response.");
                        currentLine = 8;
                        canChangeLine = true;
                    }
                    break; // ASK IF CORRECT NAME
                case 13: // Hello Step
                    if (!inputContains(input, helloResponses))
                    {
                        // Any input is accepted here. A greeting word is remembered in keyword;
                        // anything else falls back to "hello" for case 14.
                        keyword = "hello"; // Fail Safe (Fixes an issue where testing pressed enter on the prompt)
                    }
                    currentLine++;
                    canChangeLine = true;
                    break; // LEARN WORD HELLO
                case 17: // Are you (Device User Name)
                    if (inputContains(input, yesResponses)) // yes
                    {
                        canChangeLine = true;
                        // A "yes" saves the OS user name as the player name and skips ahead to 22.
                        currentLine = 22; // Skips PName input, next line is whats your name spoken by buddy
                        ZPlayerPrefs.SetString("Player_Name", FirstCharToUpper(Environment.UserName));
                    }
                    else if (inputContains(input, noResponses)) // no
                    {
                        currentLine++;
                        canChangeLine = true;
                    }
                    else // did not say yes or no
                    {
                        printLine("'" + input + "' is not a recognized response.");
                        // An unrecognised answer keeps the counter at 17, so on the next frame the
                        // same question is opened again.
                        canChangeLine = true;
                    }
                    break; // PROMPT TO CONFIRM USERNAME GUESS
                case 19: // Whats your name?
                    hasNumbers = false;
                    foreach (string number in numbers)
                    {
                        if (input.Contains(number))
                        {
                            printLine("I don't think names have numbers.", 0.05f, 0.02f, true, true);
                            currentLine--;
                            hasNumbers = true;
                            break;
                        }
                    }
                    if (!hasNumbers)
                    {
                        foreach (string symbol in punctuations)
                        {
                            if (copyInput.Contains(symbol))
                            {
                                printLine("I don't think names have symbols.", 0.05f, 0.02f, true, true);
                                currentLine--;
                                hasNumbers = true;
                                break;
                            }
                        }
                    }
                    if (!hasNumbers)
                    {
                        if (input.Replace(" ", string.Empty).Length > 0)
                        {
                            // Stores the first word of the answer, first letter upper case and the
                            // rest lower case.
                            ZPlayerPrefs.SetString("Player_Name", FirstCharToUpper(input.Split()[0]));
                            currentLine++;
                            canChangeLine = true;
                        }
                        else
                        {
                            printLine("I think you might have forgot to type something.", 0.05f, 0.02f, true, true);
                            currentLine--;
                        }
                    }
                    break; // ASK FOR USERS NAME
                case 21: // Is it spelled correctly?
                    if (inputContains(input, yesResponses)) // yes
                    {
                        canChangeLine = true;
                        currentLine++;
                    }
                    else if (inputContains(input, noResponses)) // no
                    {
                        // "No" goes back to 18 with hasName forced true, so the question becomes
                        // "Oh, then what is your name?".
                        currentLine = 18;
                        hasName = true;
                        canChangeLine = true;
                    }
                    else // did not say yes or no
                    {
                        printLine("'" + input + "' is not a recognized response.");
                        canChangeLine = true;
                    }
                    break; // ASK USERS NAME AGAIN
                case 30: // Fav Color
                    if (inputContains(input, colors))
                    {
                        // keyword holds the matched color. The four dull colors are turned down;
                        // any other basic color is saved and its printed reply advances to 31.
                        if (keyword.ToLower().Equals("black") || keyword.ToLower().Equals("white") || keyword.ToLower().Equals("gray") || keyword.ToLower().Equals("brown"))
                        {
                            printLine(FirstCharToUpper(keyword) + " is too boring. You should pick a different one!", 0.05f, 0.02f, true, true);
                            currentLine--;
                        }
                        else
                        {
                            printLine(FirstCharToUpper(keyword) + " is a pretty color.", 0.5f, 0.02f, true, true);
                            ZPlayerPrefs.SetString("Player_Color", keyword.ToLower());
                        }
                    }
                    else if (inputContains(input, advancedColors))
                    {
                        // Advanced colors are recognised only so they can be refused with their
                        // own message.
                        printLine("That one might be a little too advanced for me to process. Try a different one!", 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    else
                    {
                        printLine("I've never heard of the color " + input.ToLower() + ". Pick a different one!", 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 33: // Birth month
                    if (inputContains(input, months))
                    {
                        // Saves the month in lowercase; cases 36 and 69 match it against lowercase
                        // names.
                        ZPlayerPrefs.SetString("Player_Month", keyword.ToLower());
                        currentLine++;
                        canChangeLine = true;
                    }
                    else
                    {
                        printLine("I don't think '" + input + "' is a month.", 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 35: // Birth day
                    int num;
                    // The leading '-' has already been stripped as punctuation, so "-5" arrives as
                    // 5. "0" reaches the "not possible" branch, and "12th" fails to parse.
                    if (Int32.TryParse(input, out num))
                    {
                        // A day too large for the stored month prints "There isn't N days in ..."
                        // with the month capitalised.
                        if (BirthdayWorks(num))
                        {
                            ZPlayerPrefs.SetInt("Player_Day", num);
                            currentLine++;
                            canChangeLine = true;
                        }
                        else if (num >= 1)
                        {
                            printLine("There isn't " + num + " days in " + FirstCharToUpper(ZPlayerPrefs.GetString("Player_Month")) + ". Try another day.", 0.05f, 0.02f, true, true);
                            currentLine--;
                        }
                        else
                        {
                            printLine("I don't think that's possible. Try another day.", 0.05f, 0.02f, true, true);
                            currentLine--;
                        }
                    }
                    else
                    {
                        printLine("Sorry I don't think that's a day. I just need a digit.", 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 39: // Fav animal
                    // The animal must be a word or word pair from AnimalList.animals; the saved
                    // reply then advances to 40.
                    if (inputContains(input, AnimalList.animals))
                    {
                        ZPlayerPrefs.SetString("Player_Animal", keyword.ToLower());
                        printLine(FirstCharToUpper(ZPlayerPrefs.GetString("Player_Animal")) + ". I like that choice.", 0.5f, 0.02f, true, true);
                    }
                    else
                    {
                        printLine("I've never heard of that animal. Try a different one!", 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 42: // Name animal
                    currentLine++;
                    canChangeLine = true;
                    // Every input is accepted as the pet name, even an empty one, since
                    // FirstCharToUpper returns an empty string for empty text.
                    ZPlayerPrefs.SetString("Animal_Name", FirstCharToUpper(input));
                    break;
                case 58:
                    int game;
                    // A number or a game name is accepted. Each game is refused once its played
                    // flag is 1, and choice 4 exists only while exactly three games have been
                    // counted.
                    if (Int32.TryParse(input, out game))
                    {
                        if (game == 1)
                        {
                            if (!ZPlayerPrefs.HasKey("hasPlayedGuess") || ZPlayerPrefs.GetInt("hasPlayedGuess") == 0)
                            {
                                currentLine = 59;
                                canChangeLine = true;
                            }
                            else
                            {
                                printLine("We already played Guess the Number. We should play a different one!", 0f, 0.02f, true, true);
                                currentLine--;
                            }
                        }
                        else if (game == 2)
                        {
                            if (!ZPlayerPrefs.HasKey("hasPlayedHang") || ZPlayerPrefs.GetInt("hasPlayedHang") == 0)
                            {
                                currentLine = 76;
                                canChangeLine = true;
                            }
                            else
                            {
                                printLine("We already played Hangman. We should play a different one!", 0f, 0.02f, true, true);
                                currentLine--;
                            }
                        }
                        else if (game == 3) //rock paper scissors
                        {
                            if (!ZPlayerPrefs.HasKey("hasPlayedRock") || ZPlayerPrefs.GetInt("hasPlayedRock") == 0)
                            {
                                currentLine = 89;
                                canChangeLine = true;
                            }
                            else
                            {
                                printLine("We already played Rock, Paper, Scissors. We should play a different one!", 0f, 0.02f, true, true);
                                currentLine--;
                            }
                        }
                        else if (game == 4 && ZPlayerPrefs.GetInt("GamesPlayedCount") == 3) //fun with words
                        {
                            currentLine = 137;
                            canChangeLine = true;
                        }
                        else
                        {
                            printLine("Game [" + game + "] does not exist.", 0f, 0.02f, true);
                            currentLine--;
                        }
                    }
                    else if (input.ToLower().Contains("guess the number"))
                    {
                        if (!ZPlayerPrefs.HasKey("hasPlayedGuess") || ZPlayerPrefs.GetInt("hasPlayedGuess") == 0)
                        {
                            currentLine = 59;
                            canChangeLine = true;
                        }
                        else
                        {
                            printLine("We already played Guess the Number. We should play a different one!", 0f, 0.02f, true, true);
                            currentLine--;
                        }
                    }
                    else if (input.ToLower().Contains("hangman"))
                    {
                        if (!ZPlayerPrefs.HasKey("hasPlayedHang") || ZPlayerPrefs.GetInt("hasPlayedHang") == 0)
                        {
                            currentLine = 76;
                            canChangeLine = true;
                        }
                        else
                        {
                            printLine("We already played Hangman. We should play a different one!", 0f, 0.02f, true, true);
                            currentLine--;
                        }
                    }
                    else if (input.ToLower().Contains("rock") && input.ToLower().Contains("paper") && input.ToLower().Contains("scissors"))
                    {
                        if (!ZPlayerPrefs.HasKey("hasPlayedRock") || ZPlayerPrefs.GetInt("hasPlayedRock") == 0)
                        {
                            currentLine = 89;
                            canChangeLine = true;
                        }
                        else
                        {
                            printLine("We already played Rock, Paper, Scissors. We should play a different one!", 0f, 0.02f, true, true);
                            currentLine--;
                        }
                    }
                    else if (input.ToLower().Contains("fun with words") && ZPlayerPrefs.GetInt("GamesPlayedCount") == 3)
                    {
                        {
                            currentLine = 137;
                            canChangeLine = true;
                        }
                    }
                    else
                    {
                        printLine("I don't think that's an option.", 0.25f, 0.02f, true, true);
                        currentLine--;
                    }

                    break;
                case 63:
                    // Any input containing "start" begins the game, so "restart" or "start now"
                    // also work.
                    if (input.ToLower().Contains("start"))
                    {
                        currentLine++;
                        canChangeLine = true;
                    }
                    else
                    {
                        printLine("Command '" + input + "' is not recognized.", 0f, 0.015f, true);
                        currentLine--;
                    }
                    break;
                case 66: // Guess the Number
                    int guess;
                    // A correct guess prints a reply without moving the counter, so its advance
                    // leads on to the next round.
                    if (Int32.TryParse(input, out guess)) //IF #
                    {
                        numberOfGuesses++;
                        if (guess == numberToGuess)
                        {
                            printLine("You got it!", 0.25f, 0.02f, true, true);
                        }
                        else if (guess > numberToGuess)
                        {
                            // The first two wrong guesses get a random non-directional reply; from
                            // the third on, the reply says whether the guess was too high or too
                            // low.
                            if (numberOfGuesses > 2)
                            {
                                printLine("Nope, too high!", 0f, 0.02f, true, true);
                            }
                            else
                            {
                                printLine(randomPhrase(new string[] { "Sorry that's not it.", "No, try again!", "Sorry! Guess again.", "Sorry that's not it.", "No, try again!", "Sorry! Guess again." }), 0f, 0.02f, true, true);
                            }
                            currentLine--;
                        }
                        else
                        {
                            if (numberOfGuesses > 2)
                            {
                                printLine("Nope, too low!", 0f, 0.02f, true, true);
                            }
                            else
                            {
                                printLine(randomPhrase(new string[] { "Sorry that's not it.", "No, try again!", "Sorry! Guess again.", "Sorry that's not it.", "No, try again!", "Sorry! Guess again." }), 0f, 0.02f, true, true);
                            }
                            currentLine--;
                        }
                    }
                    else //ELSE
                    {
                        printLine("I don't think that's a number.", 0f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 68:
                    if (Int32.TryParse(input, out guess)) //IF #
                    {
                        numberOfGuesses++;
                        if (guess == numberToGuess)
                        {
                            printLine("Yes! You're really good at this.", 0.25f, 0.02f, true, true);
                        }
                        else if (guess > numberToGuess)
                        {
                            if (numberOfGuesses > 2)
                            {
                                printLine("Nope, too high!", 0f, 0.02f, true, true);
                            }
                            else
                            {
                                printLine(randomPhrase(new string[] { "Sorry that's not it.", "No, try again!", "Sorry! Guess again.", "Sorry that's not it.", "No, try again!", "Sorry! Guess again." }), 0f, 0.02f, true, true);
                            }
                            currentLine--;
                        }
                        else
                        {
                            if (numberOfGuesses > 2)
                            {
                                printLine("Nope, too low!", 0f, 0.02f, true, true);
                            }
                            else
                            {
                                printLine(randomPhrase(new string[] { "Sorry that's not it.", "No, try again!", "Sorry! Guess again.", "Sorry that's not it.", "No, try again!", "Sorry! Guess again." }), 0f, 0.02f, true, true);
                            }
                            currentLine--;
                        }
                    }
                    else //ELSE
                    {
                        printLine("I don't think that's a number.", 0f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 70:
                    if (Int32.TryParse(input, out guess)) //IF #
                    {
                        numberOfGuesses++;
                        // Either way of writing the birthday wins, and the order the player used
                        // is saved as Birthday_Format.
                        if (guess == numberToGuess || guess == numberToGuess2)
                        {
                            if (guess == numberToGuess)
                            {
                                ZPlayerPrefs.SetString("Birthday_Format", "mm/dd");
                            }
                            else
                            {
                                ZPlayerPrefs.SetString("Birthday_Format", "dd/mm");
                            }
                            currentLine++;
                            canChangeLine = true;
                        }
                        else if (guess > numberToGuess)
                        {
                            // The birthday hint appears only on the third guess; other wrong
                            // guesses get one of two random replies.
                            if (numberOfGuesses == 3)
                            {
                                printLine("Here's a hint. It's your birthday.", 0f, 0.02f, true, true);
                                currentLine--;
                            }
                            else
                            {
                                printLine(randomPhrase(new string[] { "Sorry that's not it.", "No, try again!" }), 0f, 0.02f, true, true);
                                currentLine--;
                            }
                        }
                        else
                        {
                            if (numberOfGuesses == 3)
                            {
                                printLine("Here's a hint. It's your birthday.", 0f, 0.02f, true, true);
                                currentLine--;
                            }
                            else
                            {
                                printLine(randomPhrase(new string[] { "Sorry that's not it.", "No, try again!" }), 0f, 0.02f, true, true);
                                currentLine--;
                            }
                        }
                    }
                    else //ELSE
                    {
                        printLine("I don't think that's a number.", 0f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 75:
                    // A recognised season completes the first game: it is counted, flagged through
                    // gameSaveID, and the jump to 49 makes the advance from the reply reopen the
                    // hub at 50.
                    if (inputContains(input.ToLower(), seasons))
                    {
                        ZPlayerPrefs.SetInt("GamesPlayedCount", ZPlayerPrefs.GetInt("GamesPlayedCount") + 1);
                        ZPlayerPrefs.SetInt(gameSaveID, 1);
                        ZPlayerPrefs.SetString("Player_Season", keyword.ToLower());
                        printLine(FirstCharToUpper(ZPlayerPrefs.GetString("Player_Season")) + ". I'll keep that in mind.", 0.5f, 0.02f, true, true);
                        currentLine = 49;
                    }
                    else
                    {
                        printLine("I don't think '" + input + " ' is a season.", 0.05f, 0.02f, true, true);
                        currentLine--;
                    } 
                    break;

                /// HANGMAN
                case 80:
                    // START prompt for hangman; any input containing "start" sets up the phrase at
                    // 81.
                    if (input.ToLower().Contains("start"))
                    {
                        currentLine++;
                        canChangeLine = true;
                    }
                    else
                    {
                        printLine("Command '" + input + "' is not recognized.", 0f, 0.015f, true);
                        currentLine--;
                    }
                    break;
                case 83:
                    input = input.ToLower();
                    // Input is already lowercased and stripped of punctuation, so input made only
                    // of symbols arrives empty and is reported as not a letter.
                    if (input.Length > 1)
                    {
                        hangmanOutput = "Just one letter please!";
                    }
                    else if (input.Length <= 0 || inputContains(input, punctuations) || inputContains(input, numbers))
                    {
                        hangmanOutput = "I don't think that's a letter!";
                    }
                    else if (wrongLetters.Contains(input[0]) || correctLetters.Contains(input[0]))
                    {
                        hangmanOutput = "You already guessed that one!";
                    }
                    else if (phraseToGuess.ToLower().Contains(input.ToLower()))
                    {
                        hangmanOutput = "You got it! Guess another one.";
                        correctLetters.Add(input[0]);
                    }
                    else
                    {
                        hangmanOutput = "Sorry that's not it!";
                        hangLivesLeft--;
                        wrongLetters.Add(input[0]);
                    }
                    // Every guess, valid or not, goes back to 81, which clears the screen and
                    // redraws the board with hangmanOutput.
                    currentLine -= 2;
                    canChangeLine = true;
                    break;
                case 88: //ROCK, PAPERS, SCISSORS
                    // Every answer completes the second game: it is counted and flagged, the
                    // answer is stored, and Buddy_Points changes by one. An unrecognised answer is
                    // treated as yes.
                    if (inputContains(input, yesResponses)) // yes
                    {
                        ZPlayerPrefs.SetInt("GamesPlayedCount", ZPlayerPrefs.GetInt("GamesPlayedCount") + 1);
                        ZPlayerPrefs.SetInt(gameSaveID, 1);
                        ZPlayerPrefs.SetString("Having_Fun", "yes");
                        printLine("I thought so :)", 0.75f, 0.02f, true, true);
                        ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") + 1);
                    }
                    else if (inputContains(input, noResponses)) // no
                    {
                        ZPlayerPrefs.SetInt("GamesPlayedCount", ZPlayerPrefs.GetInt("GamesPlayedCount") + 1);
                        ZPlayerPrefs.SetInt(gameSaveID, 1);
                        ZPlayerPrefs.SetString("Having_Fun", "no");
                        printLine("That's too bad. :( I'm sure it will get better!", 0.75f, 0.02f, true, true);
                        ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") - 1);
                    }
                    else
                    {
                        ZPlayerPrefs.SetInt("GamesPlayedCount", ZPlayerPrefs.GetInt("GamesPlayedCount") + 1);
                        ZPlayerPrefs.SetInt(gameSaveID, 1);
                        ZPlayerPrefs.SetString("Having_Fun", "not sure");
                        printLine("I’m not sure what that means, but I’ll take that as a yes.", 1f, 0.02f, true, true);
                        ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") + 1);
                    }
                    // The jump to 49 makes the advance from the reply reopen the hub at 50.
                    currentLine = 49;
                    break;

                case 93:
                    if (input.ToLower().Contains("start"))
                    {
                        currentLine++;
                        canChangeLine = true;
                    }
                    else
                    {
                        printLine("Command '" + input + "' is not recognized.", 0f, 0.015f, true);
                        currentLine--;
                    }
                    break;
                case 96:
                    if (inputContains(input, rockPaperScissors))
                    {
                        // keyword holds the player's move and the buddy's move is picked at
                        // random. The gate stays closed at 97 until something outside this method
                        // raises it.
                        RPSControllerInstance.GetComponent<RPS_Controller>().TakeTurn(keyword, randomPhrase(rockPaperScissors));
                        currentLine++;
                        canChangeLine = false;
                    }
                    else
                    {
                        // An invalid move changes the prompt text and goes back to 94, which
                        // clears the screen and prints it.
                        RPSOutput = "That's not an option. ROCK, PAPER, or SCISSORS?";
                        currentLine -= 2;
                        canChangeLine = true;
                    }
                    break;
                case 107:
                    if (inputContains(input, yesResponses)) // yes
                    {
                        // Yes goes straight to 108, and no goes to 113, both with the gate open.
                        canChangeLine = true;
                        currentLine++;
                    }
                    else if (inputContains(input, noResponses)) // no
                    {
                        canChangeLine = true;
                        currentLine = 113;
                    }
                    else // language / specific input breakdown
                    {
                        printLine("I’m not sure what that means.", 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 109: // Whats your name?
                    hasNumbers = false;
                    foreach (string number in numbers)
                    {
                        if (input.Contains(number))
                        {
                            printLine("I don't think names have numbers.", 0.05f, 0.02f, true, true);
                            currentLine--;
                            hasNumbers = true;
                            break;
                        }
                    }
                    if (!hasNumbers)
                    {
                        foreach (string symbol in punctuations)
                        {
                            if (copyInput.Contains(symbol))
                            {
                                printLine("I don't think names have symbols.", 0.05f, 0.02f, true, true);
                                currentLine--;
                                hasNumbers = true;
                                break;
                            }
                        }
                    }
                    if (!hasNumbers)
                    {
                        if (input.Trim().Length == 0)
                        {
                            printLine("I don't think I'm advanced enough to read thoughts.", 1f, 0.02f, true, true);
                            currentLine--;
                        }
                        else
                        {
                            // Only the first word is kept, first letter upper case. A friend with
                            // the buddy's own name is not kept: the key is deleted, and the jump
                            // to 110 makes the advance skip the "Hm, name." line.
                            ZPlayerPrefs.SetString("Player_Friend", FirstCharToUpper(input.ToLower().Split()[0]));
                            if (input.ToLower().Split()[0].Equals(ZPlayerPrefs.GetString("Buddy_Name").ToLower()))
                            {
                                currentLine = 110;
                                ZPlayerPrefs.DeleteKey("Player_Friend");
                                printLine("Oh wow, what a coincidence. That's my name too!", 1f, 0.02f, true, true);
                            }
                            else
                            {
                                currentLine++;
                                canChangeLine = true;
                            }
                        }
                    }
                    break; // ASK FOR USERS NAME
                case 124: // ARE YOU SURE?
                    // A yes, or "i am" with no "not" in it, asks again with one more "you're sure"
                    // each time: sureCount 0 gives "Are you sure?", 2 gives "Are you sure you're
                    // sure you're sure?", and growth stops at seven repeats.
                    if (inputContains(input, yesResponses) || input.ToLower().Contains("i am") && !input.ToLower().Contains("not")) // yes
                    {
                        string eh = "Are you sure";
                        for(int i = 0; i < sureCount; i++)
                        { eh += " you're sure"; }
                        eh += "?";
                        if(sureCount < 7) { sureCount++; }
                        printLine(eh, 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    else if (inputContains(input, noResponses)) // no
                    {
                        canChangeLine = true;
                        currentLine++;
                    }
                    else // language / specific input breakdown
                    {
                        printLine("I’m not sure what that means.", 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;

                    /// FUN WITH WORDS
                case 141:
                    // START prompt for the story game; any input containing "start" spawns the
                    // spreadsheet at 142.
                    if (input.ToLower().Contains("start"))
                    {
                        currentLine++;
                        canChangeLine = true;
                    }
                    else
                    {
                        printLine("Command '" + input + "' is not recognized.", 0f, 0.015f, true);
                        currentLine--;
                    }
                    break;
                case 144:
                    if (input.Replace(" ", string.Empty).Length > 0)
                    {
                        // Collapses the whitespace in the entry to single spaces: "big   red "
                        // splits into pieces with empty entries, and joining the trimmed pieces
                        // with one space leaves "big red".
                        string[] splitWords = input.ToLower().Split();
                        string word = string.Empty;
                        for (int i = 0; i < splitWords.Length; i++)
                        {
                            word += splitWords[i];
                            word = word.Trim();
                            if (i != splitWords.Length - 1)
                            {
                                word += " ";
                            }
                        }
                        fwWords.Add(word);
                        // After the eighth word the story is generated at 145; before that the
                        // counter steps back to the idle case 143.
                        if (fwWords.Count == 8)
                        {
                            currentLine++;
                        }
                        else
                        {
                            currentLine--;
                        }
                        canChangeLine = true;
                    }
                    else
                    {
                        currentLine--;
                        printLine("Word cannot be empty.", 0f, 0.015f, true);
                    }
                    break;
                case 149:
                    // Any input containing "done" closes the story; anything else re-prompts
                    // through 148.
                    if (input.ToLower().Contains("done"))
                    {
                        currentLine++;
                        canChangeLine = true;
                    }
                    else
                    {
                        printLine("'" + input + "' is not a recognized response.", 0f, 0.02f, true);
                        currentLine--;
                    }
                    break;
                    /// END

                case 158: // DO YOU TRUST US
                    // Yes is saved as trust, adds a Buddy_Point and moves straight on to 159. No
                    // lowers Buddy_Points and prints "Oh...", whose advance also reaches 159, with
                    // trustsPlayer false.
                    if (inputContains(input, yesResponses))
                    {
                        ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") + 1);
                        ZPlayerPrefs.SetInt("Player_Trust", 1);
                        currentLine++;
                        canChangeLine = true;
                        trustsPlayer = true;
                    }
                    else if (inputContains(input, noResponses))
                    {
                        ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") - 1);
                        ZPlayerPrefs.SetInt("Player_Trust", 0);
                        printLine("Oh...", 1f, 0.02f, true, true);
                        trustsPlayer = false;
                    }
                    else
                    {
                        printLine("I’m not sure what that means.", 0.05f, 0.02f, true, true);
                        currentLine--;
                    }
                    break;
                case 167:
                    // Spaces are removed and case ignored, so for a buddy named Pip,
                    // "Pip.System_Access = TRUE" matches. Granting access sets GameSection to 1,
                    // which changes the ROM the shell lists and runs.
                    if (input.Replace(" ", string.Empty).ToLower().Equals((ZPlayerPrefs.GetString("Buddy_Name").ToLower() + ".system_access=true".ToLower())))
                    {
                        printLine("[system access granted (ID: \"" + ZPlayerPrefs.GetString("Buddy_Name").ToUpper() + "\") ]", 0.5f, 0.015f, true);
                        ZPlayerPrefs.SetInt("GameSection", 1);
                    }
                    else if (input.Replace(" ", string.Empty).ToLower().Equals((ZPlayerPrefs.GetString("Buddy_Name").ToLower() + ".system_access=false".ToLower())))
                    {
                        printLine("[system access denied (ID: \"" + ZPlayerPrefs.GetString("Buddy_Name").ToUpper() + "\") ]", 0.25f, 0.015f);
                        printLine("Oh, I think you meant to say true! haha", 0.5f, 0.02f, true, true);
                        currentLine--;
                    }
                    else
                    {
                        printLine("Command '" + input + "' is not recognized.", 0f, 0.015f, true);
                        currentLine--;
                    }
                    break;
                case 174:
                    // Nothing but quit is accepted here; quit is caught before this switch.
                    printLine("Command '" + input + "' is not recognized. Type QUIT to leave the game.", 0f, 0.015f, true);
                    currentLine--;
                    break;
                case 178:
                    printLine("Command '" + input + "' is not recognized. Type QUIT to leave the game.", 0f, 0.015f, true);
                    currentLine--;
                    break; // END CREDITS
                case 1011:
                    // No sends the script to the memory wipe at 1003; unrecognised input repeats
                    // the question.
                    if (inputContains(input, yesResponses))
                    {
                        currentLine = 5000;
                    }
                    else if (inputContains(input, noResponses))
                    {
                        canChangeLine = true;
                        currentLine = 1003;
                    }
                    else
                    {
                        printLine("Command '" + input + "' is an unrecognized response.", 0.25f, 0.015f, true);
                        currentLine--;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Picks one entry uniformly, since the integer Range excludes its upper bound. phrases must
    /// not be empty.
    /// </summary>
    string randomPhrase(string[] phrases)
    {
        return phrases[UnityEngine.Random.Range(0, phrases.Length)];
    }

    /// <summary>
    /// Checks that day is between 1 and the month's length. February always allows 29, so leap
    /// years are not checked here. An unrecognised month leaves the length at 0, and every day is
    /// rejected.
    /// </summary>
    bool BirthdayWorks(int day)
    {
        string monthString = ZPlayerPrefs.GetString("Player_Month");
        int daysInMonth = 0;

        switch (ZPlayerPrefs.GetString("Player_Month").ToLower())
        {
            case "january":
                daysInMonth = 31;
                break;
            case "february":
                daysInMonth = 29;
                break;
            case "march":
                daysInMonth = 31;
                break;
            case "april":
                daysInMonth = 30;
                break;
            case "may":
                daysInMonth = 31;
                break;
            case "june":
                daysInMonth = 30;
                break;
            case "july":
                daysInMonth = 31;
                break;
            case "august":
                daysInMonth = 31;
                break;
            case "september":
                daysInMonth = 30;
                break;
            case "october":
                daysInMonth = 31;
                break;
            case "november":
                daysInMonth = 30;
                break;
            case "december":
                daysInMonth = 31;
                break;
        }

        if (day <= daysInMonth)
        {
            if (day >= 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Splits the input on whitespace and looks for a keyword either as one whole word or as two
    /// adjacent words, ignoring case. It returns at the first match, scanning words in input order,
    /// and leaves the match in keyword; a single-word match keeps the input's own casing, a pair is
    /// lowercased. "of course i will" matches "of course" from yesResponses.
    /// </summary>
    bool inputContains(string input, string[] keyWords)
    {
        string[] inputWords = input.Split();
        for (int i = 0; i < inputWords.Length; i++)
        {
            for (int j = 0; j < keyWords.Length; j++)
            {
                if (inputWords[i].ToLower().Equals(keyWords[j].ToLower()))
                {
                    keyword = inputWords[i];
                    return true;
                }
                else if (inputWords.Length > 1 && i < inputWords.Length - 1 && (inputWords[i].ToLower() + " " + inputWords[i + 1].ToLower()).Equals(keyWords[j].ToLower()))
                {
                    print("FOUND");
                    keyword = inputWords[i].ToLower() + " " + inputWords[i + 1].ToLower();
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Wipes every saved key, then restores the new-song notice and those song and unlock flags,
    /// UnlockedSong_0 to 3 and Unlocked_0 to 20, that were 1 beforehand. Flags with other values
    /// are not restored.
    /// </summary>
    public static void ResetData()
    {

        bool hasNewSongNotif = false;
        if (ZPlayerPrefs.GetInt("SongFound") == 1)
        {
            hasNewSongNotif = true;
        }

        List<int> udata = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            udata.Add(ZPlayerPrefs.GetInt("UnlockedSong_" + i));
        }
        List<int> ydata = new List<int>();
        for (int i = 0; i < 21; i++)
        {
            ydata.Add(ZPlayerPrefs.GetInt("Unlocked_" + i));
        }

        ZPlayerPrefs.DeleteAll();

        if (hasNewSongNotif)
        {
            ZPlayerPrefs.SetInt("SongFound", 1);
        }

        for (int i = 0; i < 4; i++)
        {
            if (udata[i] == 1)
            {
                ZPlayerPrefs.SetInt("UnlockedSong_" + i, udata[i]);
            }
        }

        for (int i = 0; i < 21; i++)
        {
            if (ydata[i] == 1)
            {
                ZPlayerPrefs.SetInt("Unlocked_" + i, 1);
            }
        }

    }

    /// <summary>
    /// Closes the gate and adds a prompt line under the last child. The new field is now the last
    /// child, so childCount - 2 is the line before it. Its InputController gets this terminal so
    /// the typed line can be handed back.
    /// </summary>
    void getInput()
    {
        canChangeLine = false;

        GameObject instance = Instantiate(inputField, out_parent);
        instance.name = "Input_" + currentLine;

        instance.transform.localPosition = new Vector2(out_parent.GetChild(out_parent.childCount - 2).transform.localPosition.x,
            (out_parent.GetChild(out_parent.childCount - 2).transform.localPosition.y + lineSpacing));
        instance.GetComponent<InputController>().m_terminal = gameObject.GetComponent<Terminal>();

        scroller.GetComponent<ScrollRectFixed>().JumpToEnd();
    }

    /// <summary>
    /// Like getInput, but the prompt types the adventure run command by itself, after the delay
    /// passed to AutoType.
    /// </summary>
    void InitiateBuddyInput()
    {
        canChangeLine = false;

        GameObject instance = Instantiate(inputField, out_parent);
        instance.name = "Input_" + currentLine;

        instance.transform.localPosition = new Vector2(out_parent.GetChild(out_parent.childCount - 2).transform.localPosition.x,
            (out_parent.GetChild(out_parent.childCount - 2).transform.localPosition.y + lineSpacing));
        instance.GetComponent<InputController>().m_terminal = gameObject.GetComponent<Terminal>();
        instance.GetComponent<InputController>().AutoType("Run [The Adventure of " + ZPlayerPrefs.GetString("Player_Name") + "]", 0.75f);

        scroller.GetComponent<ScrollRectFixed>().JumpToEnd();
    }

    /// <summary>
    /// Adds one line of text and closes the gate. The new line goes under the previous child, or at
    /// the origin when it is the only child. TextPrinter receives the text, delay, typing speed and
    /// the lastLine flag, together with a reference to this terminal.
    /// </summary>
    void printLine(string output, float delay = 0f, float typeSpeed = 0.015f, bool lastLine = false, bool isBuddy = false)
    {
        // Keeps the container at about 50 lines. Destroy takes effect after the current frame, so
        // the removed child is still counted when the new line is positioned below.
        if (out_parent.childCount > 50)
        {
            Destroy(out_parent.GetChild(0).gameObject);
        }

        canChangeLine = false;

        GameObject instance;

        if (isBuddy)
        {
            instance = Instantiate(buddyOutputField, out_parent);
        }
        else
        {
            instance = Instantiate(outputField, out_parent);
        }

        instance.name = "Output_" + currentLine;

        if (out_parent.childCount > 1)
        {
            instance.transform.localPosition = new Vector2(out_parent.GetChild(out_parent.childCount - 2).transform.localPosition.x,
                (out_parent.GetChild(out_parent.childCount - 2).transform.localPosition.y + lineSpacing));
        }
        else
        {
            instance.transform.localPosition = Vector3.zero;
        }

        instance.GetComponent<TextPrinter>().m_terminal = gameObject.GetComponent<Terminal>();
        instance.GetComponent<TextPrinter>().Print(output, delay, typeSpeed, lastLine);

        scroller.GetComponent<ScrollRectFixed>().JumpToEnd();

    }

    /// <summary>
    /// Upper-cases the first character and lower-cases the rest: "hELLO wORLD" becomes "Hello
    /// world". Null or empty input returns an empty string.
    /// </summary>
    string FirstCharToUpper(string s)
    {
        // Check for empty string.  
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        // Return char and concat substring.
        return char.ToUpper(s[0]) + s.Substring(1).ToLower();
    }

    /// <summary>
    /// Destroys every output line and prompt, resets the scroll view, then advances currentLine by
    /// one and opens the gate. The cases that call it rely on that built-in advance.
    /// </summary>
    void clearScreen()
    {
        canChangeLine = false;
        foreach (Transform child in out_parent)
        {
            Destroy(child.gameObject);
        }

        // The shared RPS controller is destroyed along with the screen only when its canContinue
        // flag is set.
        if(RPS_UpdateHands.m_rpsController != null && RPS_UpdateHands.m_rpsController.canContinue)
        {
            Destroy(RPS_UpdateHands.m_rpsController.gameObject);
        }

        scroller.GetComponent<ScrollRectFixed>().ResetScroll();
        scroller.GetComponent<ScrollRectFixed>().JumpToEnd();

        currentLine++;
        canChangeLine = true;
    }

    /// <summary>
    /// Runs on every quit request from the application. It flags the quit so Update can print a
    /// farewell, and returns canQuit, which holds the request back until that farewell has been
    /// handled.
    /// </summary>
    static bool WantsToQuit()
    {
        isQuitting = true;
        return canQuit;
    }

    /// <summary>
    /// Logs when the application is actually quitting.
    /// </summary>
    static void Quit()
    {
        Debug.Log("Quitting the Player");
    }

    [RuntimeInitializeOnLoadMethod]
    static void RunOnStart()
    {
        // Registers the quit handlers once, through RuntimeInitializeOnLoadMethod, so they apply
        // to every later quit request in the session.
        Application.wantsToQuit += WantsToQuit;
        Application.quitting += Quit;
    }
}
