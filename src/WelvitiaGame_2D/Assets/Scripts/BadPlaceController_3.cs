/*
 * Drives the final scare sequence: a hand grows a chain of arm sprites, knocks at the start room,
 * then keeps reaching at the player from random sides while the camera glitches. Reach turns the
 * arm on, and Expand adds one piece per call to the shared static expandCount. Update takes over
 * once that count reaches 30 and the start room is active, waits through two knock timers, then
 * runs endless 60-piece reaches, with SetSpookGrabPosition choosing each new side. LateUpdate
 * cancels the glitch once the grab trigger NPC has started, and Start fills dialogue entry 18 with
 * an encoded text.
 */
using UnityEngine;

// Controls animations for the area Bad_Place_Part_3 (final truck area)
public class BadPlaceController_3 : NPC_Event
{
    public enum handDir {LEFT, RIGHT, UP, DOWN};

    [SerializeField]
    private GameObject armPiece;
    [SerializeField]
    private GameObject hand;
    [SerializeField]
    private GameObject armParent;
    [SerializeField]
    private Vector3 handOffset;
    [SerializeField]
    private Vector3 handVerticalOffset;
    [SerializeField]
    private GameObject colorWall;
    [SerializeField]
    private AudioClip spookyReachSound;
    /// <summary>
    /// Length of delay in between each arm piece creation
    /// </summary>
    private float expandTime = 0.25f;
    /// <summary>
    /// Length of delay in between each hand piece finding player
    /// </summary>
    private float flickerTime = 0.1f;

    Color backCol;

    /// <summary>
    /// Static, so it is shared by every instance; Reach sets it and nothing here clears it.
    /// </summary>
    static bool isReaching;

    /// <summary>
    /// Static count of arm pieces added by Expand; Start does not reset it, so it carries over
    /// between instances of this class.
    /// </summary>
    public static int expandCount = 0;

    /// <summary>
    /// Seconds until the first knock; Update counts it down only while waiting outside the start
    /// room, then sets it to 4.6 for the second wait.
    /// </summary>
    private float knockTimer = 4.0f;
    [SerializeField]
    private AudioClip grabClip;

    bool updated = false;

    [SerializeField]
    private GameObject cypherText;

    private bool isAwake;

    [SerializeField]
    private AudioClip footTap;

    [SerializeField]
    private GameObject startRoom;

    [SerializeField]
    private AudioClip knockSound;

    /// <summary>
    /// Interval between pieces in a start-room reach, also used to reset safeRoomReachTimer; it
    /// shrinks by 0.00025 after each 60-piece reach.
    /// </summary>
    private float safeRoomReachTime = 0.0175f;
    private float safeRoomReachTimer = 0.0175f;
    private bool canEnterStartRoom;
    private handDir safeRoomDir;
    private bool enteredStartRoom;
    private int safeRoomReachCount;

    private float shakeTimer = 0.02f;
    /// <summary>
    /// Base z angle for the hand's wobble, set by Expand to match the side the hand faces.
    /// </summary>
    private float handShakeZRot;
    /// <summary>
    /// Cleared if the grab trigger has already started when the hand first enters the start room,
    /// so that entry sets no jitter.
    /// </summary>
    private bool canShake = true;

    [SerializeField]
    private NPC grabTrigger;

    /// <summary>
    /// Sorting order for the tip on the next Expand; it starts at 50 and drops by one per call.
    /// </summary>
    private int curSortLayer = 50;

    private handDir prevDir;

    /// <summary>
    /// Only flags the wake-up and ends the event at once; Update then sets the Animator's Awake
    /// bool every frame.
    /// </summary>
    public override void DoEvent()
    {
        isAwake = true;

        EndEvent();
    }

    /// <summary>
    /// Places the uppercased stored player name into a fixed message and shifts each A–Z letter 12
    /// places forward with wraparound. Each character, shifted or not, is then written as its
    /// binary character code plus a space. For example A (65) becomes M (77), written 1001101, and
    /// O wraps past Z to A, written 1000001.
    /// </summary>
    private string GetCipher()
    {
        string name = ZPlayerPrefs.GetString("Player_Name").ToUpper();
        char[] message = ("ESTÁ " + name + " FELIZ? " + name + " DEVE ESTAR FELIZ NÉ " + name + " QUER FICAR " + name + " PRECISA FICAR. EU POSSO SOBREVIVER SEM " + name + "? EU NÃO POSSO EXISTIR SEM " + name + ". NÃO DEIXE A GENTE.").ToCharArray();
        string binaryMessage = string.Empty;

        for (int i = 0; i < message.Length; i++)
        {
            if(message[i] >= 'A' && message[i] <= 'Z')
            {
                int shifted = (int)message[i];
                // Shift character by 12
                for(int s = 0; s < 12; s++)
                {
                    shifted++;
                    if (shifted > 'Z')
                        shifted = 'A';
                }

                message[i] = (char)shifted;
            }
            // Base 2 output has no leading zeros, so codes vary in length; a space (32) is written
            // 100000.
            binaryMessage += System.Convert.ToString((int)message[i], 2) + " ";
        }

        return binaryMessage;
    }

    void Start()
    {
        updated = false;
        colorWall.GetComponent<SpriteRenderer>().color = ColorChanger.GetFavoriteColor();

        backCol = colorWall.GetComponent<SpriteRenderer>().color;

        // Needs the NPC's dialogue list to hold at least 19 entries; entry 18 ends up holding the
        // same encoded text three times over.
        GetComponent<NPC>().GetDialogue()[18].text = GetCipher();
        GetComponent<NPC>().GetDialogue()[18].text += GetCipher();
        GetComponent<NPC>().GetDialogue()[18].text += GetCipher();

        Player2DInventory.Inventory.locked = true;
        PauseController_2D.LockPause();
    }

    void Update()
    {
        // Stage one runs only after Reach and at least 30 Expand calls, while the start room is
        // active and the hand hasn't entered yet.
        if(isReaching && expandCount >= 30)
        {
            if (startRoom.activeInHierarchy)
            {
                if (!enteredStartRoom)
                {
                    // Two waits in a row, with the hand hidden during both. When the first 4 s run
                    // out a knock plays and the timer restarts at 4.6 s; when that runs out the
                    // hand enters the start room.
                    if (knockTimer <= 0)
                    {
                        if (!canEnterStartRoom)
                        {
                            this.GetComponent<AudioSource>().PlayOneShot(knockSound);
                            canEnterStartRoom = true;
                            knockTimer = 4.6f;
                        }
                        else
                        {
                            hand.GetComponent<SpriteRenderer>().enabled = true;

                            safeRoomReachCount = 0;
                            // Every start-room sequence begins by reaching up from a fixed spot;
                            // later sides come from SetSpookGrabPosition.
                            safeRoomDir = handDir.UP;

                            transform.GetChild(5).GetComponent<Animator>().SetTrigger("FastestTap");
                            hand.transform.localPosition = new Vector3(-4.831f, 5f, 0);

                            armParent.transform.GetChild(0).transform.localPosition = new Vector3(-4.53f, 4.384f, 0);

                            GetComponent<AudioSource>().PlayOneShot(footTap);

                            enteredStartRoom = true;
                            hand.GetComponent<AudioSource>().PlayOneShot(spookyReachSound);

                            if(!grabTrigger.GetComponent<NPC>().initiated && canShake)
                                Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0.22f;
                            else
                                canShake = false;
                        }
                    }
                    else
                    {
                        hand.GetComponent<SpriteRenderer>().enabled = false;
                        knockTimer -= Time.deltaTime;
                    }
                    
                }
            }
        }

        // Stage two repeats without end: one piece every safeRoomReachTimer seconds up to 60, then
        // a new side and a fresh count.
        if (enteredStartRoom)
        {
            if (safeRoomReachCount < 60)
            {
                safeRoomReachTimer -= Time.deltaTime;
                if (safeRoomReachTimer <= 0)
                {
                    hand.GetComponent<SpriteRenderer>().enabled = true;
                    Expand(safeRoomDir);
                    safeRoomReachCount++;

                    if (!grabTrigger.GetComponent<NPC>().initiated)
                        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter -= 0.01f;

                    safeRoomReachTimer = safeRoomReachTime;
                }
            }
            else
            {
                hand.GetComponent<SpriteRenderer>().enabled = false;
                safeRoomReachCount = 0;

                SetSpookGrabPosition();

                // Shortens the interval between pieces; from 0.0175 it takes about 70 reaches to
                // hit zero. Since at most one piece is added per frame, any interval shorter than
                // a frame already gives one piece per frame.
                if(safeRoomReachTime > 0)
                    safeRoomReachTime -= 0.00025f;
            }
        }

        if (isAwake)
        {
            GetComponent<Animator>().SetBool("Awake", true);
        }

        // Every 0.02 s the hand is turned to a random angle within 3.75 degrees either side of
        // handShakeZRot.
        if (hand.activeInHierarchy)
        {
            shakeTimer -= Time.deltaTime;
            if(shakeTimer <= 0)
            {
                shakeTimer = 0.02f;
                hand.transform.eulerAngles = new Vector3(0, 0, Random.Range(handShakeZRot - 3.75f, handShakeZRot + 3.75f));
            }
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update, so once the grab trigger has started this overrides any
    /// jitter set in the same frame.
    /// </summary>
    private void LateUpdate()
    {
        if (grabTrigger.GetComponent<NPC>().initiated)
        {
            Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;
        }
    }

    /// <summary>
    /// Child 0 of armParent is the moving tip. Its pose and sorting order are saved, then it is
    /// moved and turned for the new side, and the hand is placed on the tip's first child. A new
    /// piece is then spawned at the saved pose with the saved order. Instantiate with a parent adds
    /// the copy as the last child, so child 0 stays the tip. Example: the first call gives the tip
    /// order 50; the second leaves behind a piece with 50 and gives the tip 49.
    /// </summary>
    public void Expand(handDir direction = handDir.LEFT)
    {
        // Save position/rotation to old arm piece before changing direction
        Vector3 oldSavedPosition = armParent.transform.GetChild(0).transform.position;
        Vector3 oldSavedRotation = armParent.transform.GetChild(0).transform.eulerAngles;
        int oldSavedLayer = armParent.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder;

        armParent.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = curSortLayer;
        curSortLayer--;

        // Rotate next arm piece & hand and change its position relative to arm parent
        switch (direction)
        {
            case handDir.LEFT:
                hand.transform.eulerAngles = Vector3.zero;
                handShakeZRot = 0;
                hand.GetComponent<SpriteRenderer>().flipY = false;

                // Turning from up uses a corner shift of (-0.1, 0.2) instead of the straight
                // handOffset step.
                if (prevDir == handDir.UP)
                {
                    armParent.transform.GetChild(0).transform.localPosition += new Vector3(-0.1f, 0.2f, 0);
                    armParent.transform.GetChild(0).transform.localEulerAngles = Vector3.zero;
                }
                else if(prevDir == handDir.DOWN)
                {
                    armParent.transform.GetChild(0).transform.localPosition += new Vector3(-0.1f, -0.2f, 0);
                    armParent.transform.GetChild(0).transform.localEulerAngles = Vector3.zero;
                }
                else
                {
                    armParent.transform.GetChild(0).transform.localPosition += handOffset;
                    armParent.transform.GetChild(0).transform.localEulerAngles = Vector3.zero;
                }
                break;
            case handDir.RIGHT:
                // Rotated -180 and flipped on Y so the hand points right without appearing upside
                // down.
                handShakeZRot = -180;
                hand.transform.eulerAngles = new Vector3(0, 0, -180);
                hand.GetComponent<SpriteRenderer>().flipY = true;

                if (prevDir == handDir.UP)
                {
                    armParent.transform.GetChild(0).transform.localPosition += new Vector3(0.1f, 0.2f, 0);
                    armParent.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 180);
                }
                else
                {
                    armParent.transform.GetChild(0).transform.localPosition -= handOffset;
                    armParent.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 180);
                }
                break;
            case handDir.UP:
                handShakeZRot = -90;
                hand.transform.eulerAngles = new Vector3(0, 0, -90);
                hand.GetComponent<SpriteRenderer>().flipY = false;

                if (prevDir == handDir.LEFT)
                {
                    armParent.transform.GetChild(0).transform.localPosition += new Vector3(-0.2f, 0.1f, 0);
                    armParent.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, -90);
                }
                else if(prevDir == handDir.RIGHT)
                {
                    armParent.transform.GetChild(0).transform.localPosition += new Vector3(0.2f, 0.1f, 0);
                    armParent.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, -90);
                }
                else
                {
                    armParent.transform.GetChild(0).transform.localPosition += new Vector3(0, 0.3f, 0);
                    armParent.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, -90);
                }
                break;
            case handDir.DOWN:
                handShakeZRot = 90;
                hand.transform.eulerAngles = new Vector3(0, 0, 90);
                hand.GetComponent<SpriteRenderer>().flipY = false;

                if (prevDir == handDir.LEFT)
                {
                    armParent.transform.GetChild(0).transform.localPosition += new Vector3(-0.2f, -0.1f, 0);
                    armParent.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 90);
                }
                else
                {
                    armParent.transform.GetChild(0).transform.localPosition -= new Vector3(0, 0.3f, 0);
                    armParent.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 90);
                }
                break;
        }

        
        prevDir = direction;

        hand.transform.position = armParent.transform.GetChild(0).GetChild(0).transform.position;
        // Instantiate new arm piece and assign it position
        GameObject newArmPiece = Instantiate(armPiece, armParent.transform, false);
        newArmPiece.transform.position = oldSavedPosition;
        newArmPiece.transform.eulerAngles = oldSavedRotation;
        newArmPiece.transform.GetComponent<SpriteRenderer>().sortingOrder = oldSavedLayer;

        expandCount++;
    }

    /// <summary>
    /// Sets the shared flag that Update waits on, and turns on child 5 (whose Animator later gets
    /// FastestTap) and the arm parent.
    /// </summary>
    public void Reach()
    {
        isReaching = true;
        transform.GetChild(5).gameObject.SetActive(true);
        armParent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Random.Range(0, 3) returns 0, 1 or 2, so each of the three sides other than the current one
    /// is equally likely. The tip is then placed at a fixed coordinate lined up with the player: x
    /// 52 or 32 on the player's row for LEFT or RIGHT, y 58 or 68 on the player's column for UP or
    /// DOWN, always at z 5.
    /// </summary>
    private void SetSpookGrabPosition()
    {
        int choice = Random.Range(0, 3);

        if(safeRoomDir == handDir.UP)
        {
            if (choice == 0)
                safeRoomDir = handDir.DOWN;
            else if (choice == 1)
                safeRoomDir = handDir.RIGHT;
            else
                safeRoomDir = handDir.LEFT;
        }
        else if (safeRoomDir == handDir.DOWN)
        {
            if (choice == 0)
                safeRoomDir = handDir.UP;
            else if (choice == 1)
                safeRoomDir = handDir.RIGHT;
            else
                safeRoomDir = handDir.LEFT;
        }
        else if(safeRoomDir == handDir.RIGHT)
        {
            if (choice == 0)
                safeRoomDir = handDir.UP;
            else if (choice == 1)
                safeRoomDir = handDir.DOWN;
            else
                safeRoomDir = handDir.LEFT;
        }
        else if (safeRoomDir == handDir.LEFT)
        {
            if (choice == 0)
                safeRoomDir = handDir.UP;
            else if (choice == 1)
                safeRoomDir = handDir.RIGHT;
            else
                safeRoomDir = handDir.DOWN;
        }

        switch (safeRoomDir)
        {
            case handDir.LEFT:
                armParent.transform.GetChild(0).transform.position = new Vector3(52f, Player2D.player.transform.position.y, 5);
                break;
            case handDir.RIGHT:
                armParent.transform.GetChild(0).transform.position = new Vector3(32f, Player2D.player.transform.position.y, 5);
                break;
            case handDir.UP:
                armParent.transform.GetChild(0).transform.position = new Vector3(Player2D.player.transform.position.x, 58, 5);
                break;
            case handDir.DOWN:
                armParent.transform.GetChild(0).transform.position = new Vector3(Player2D.player.transform.position.x, 68, 5);
                break;
        }

        // This is set even after the grab trigger has started; LateUpdate zeroes it again in the
        // same frame.
        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0.3f;
        hand.GetComponent<AudioSource>().PlayOneShot(spookyReachSound);
    }
}
