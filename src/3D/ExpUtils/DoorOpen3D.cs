/*
 * Swings a door about its local Y axis in one of two ways. It opens automatically when the player
 * is within openDistance on the horizontal plane, or it moves on explicit ForceOpen and ForceClose
 * calls. Each opening or closing plays its sound once. Both modes share startTime as a 0 to 1
 * SmoothStep factor and startRot/targetRot as the end angles, and startTime advances at openSpeed
 * per second.
 */
using UnityEngine;

public class DoorOpen3D : MonoBehaviour
{
    [SerializeField]
    private float openDistance;
    [SerializeField]
    private float openSpeed;
    private bool opening;
    private float startTime, startRot = 90f;

    private float targetRot;

    private bool hasOpened;
    public bool forceOpening, forceClosing;

    [SerializeField]
    private AudioClip openSound, closeSound;
    [SerializeField]
    private bool playerCheck = true;

    // Start is called before the first frame update
    void Start()
    {
        startRot = transform.localEulerAngles.y;

        // The AudioSource is added if absent, so the volume setting and every PlayOneShot call
        // have a component to use.
        if (GetComponent<AudioSource>() == null)
            gameObject.AddComponent<AudioSource>();

        GetComponent<AudioSource>().volume = SoundVolumeManager.GeneralWorldVolume;
    }

    // Update is called once per frame
    void Update()
    {
        if(playerCheck)
        {
            Vector3 mePos = transform.position;
            mePos.y = 0;
            Vector3 playerPos = Player3D.player.transform.position;
            playerPos.y = 0;
            float dist = Vector3.Distance(mePos, playerPos);

            if (dist < openDistance)
            {
                Open();
            }
            else
            {
                Close();
            }
        }

        // Forced motion is applied after the proximity check, so its rotation wins in a frame
        // where both run. The collider is off while a forced swing is moving and back on once
        // startTime reaches 1.
        if(forceOpening || forceClosing)
        {
            transform.localEulerAngles = new Vector3(0, Mathf.SmoothStep(startRot, targetRot, startTime), 0);
            if (startTime < 1)
            {
                GetComponent<BoxCollider>().enabled = false;
                startTime += Time.deltaTime * openSpeed;
            }
            else
                GetComponent<BoxCollider>().enabled = true;
            
           
        }
    }

    public void ForceOpen()
    {
        GetComponent<AudioSource>().PlayOneShot(openSound);
        forceClosing = false;
        forceOpening = true;
        // Forced swings use fixed angles: opening goes from 90 to -10 degrees, and closing goes
        // from -10 back to 90.
        startRot = 90;
        targetRot = -10;
        startTime = 0;
    }

    public void ForceClose()
    {
        GetComponent<AudioSource>().PlayOneShot(closeSound);
        forceClosing = true;
        startRot = -10;
        forceOpening = false;
        targetRot = 90;
        startTime = 0;
    }

    private void Open()
    {
        hasOpened = true;
        // The start angle and target are captured once per opening. The target is 0 degrees when
        // the door is at greater X than the player, and 180 otherwise.
        if(!opening)
        {
            GetComponent<AudioSource>().PlayOneShot(openSound);
            startRot = transform.localEulerAngles.y;
            startTime = 0;
            if(transform.position.x > Player3D.player.transform.position.x)
                targetRot = 0;
            else
                targetRot = 180;
            opening = true;
        }

        // SmoothStep eases in and out, so the swing starts and ends slowly.
        transform.localEulerAngles = new Vector3(0, Mathf.SmoothStep(startRot, targetRot, startTime), 0);

        if (startTime < 1)
            startTime += Time.deltaTime * openSpeed;
    }

    private void Close()
    {
        // The close sound plays only on the frame that opening turns off, and the current angle
        // becomes the end the door swings back from.
        if(opening)
        {
            GetComponent<AudioSource>().PlayOneShot(closeSound);
            startRot = transform.localEulerAngles.y;
        }
        opening = false;
        targetRot = 90;
        // The arguments are swapped compared with Open. As startTime falls from 1 to 0, the angle
        // moves from startRot toward 90.
        transform.localEulerAngles = new Vector3(0, Mathf.SmoothStep(targetRot, startRot, startTime), 0);

        if (startTime > 0)
        {
            startTime -= Time.deltaTime * openSpeed;
        }
    }
}
