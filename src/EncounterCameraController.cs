/*
 * Positions and animates the encounter camera. On enable it switches to an orthographic view,
 * parents itself under the current encounter and resets both black bars. Each unpaused frame it
 * eases the tilt toward 30 degrees, moves by one of three modes (pan up, return home, approach a
 * target position), slides the black bars back to their resting heights, and applies shake if it
 * is active. TargetActor and GoHome flip the movement flags that Update reads, and the two
 * Initiate methods set the shake state that Shake uses.
 */
using UnityEngine;

/*
 * Handles moving in camera views during encounter
 */

public class EncounterCameraController:MonoBehaviour
{
    [SerializeField] Transform blackBars;
    Vector3 startPos;
    Vector3 targetPos;
    float panSpeed = 2;
    bool movingHome;
    bool movingToActor;
    public bool panningUp;
    public bool allowShake = true;
    FriendlyEncounterMove targetActor;
    bool timedShake = false;

    /// <summary>
    /// Requires EncounterController.currentEncounter to be set before enabling. Bars and camera are
    /// snapped to their rest values, so Update's bar easing starts with nothing to do.
    /// </summary>
    private void OnEnable()
    {
        GetComponent<ObjectShaker>().StopShake();
        startPos = new Vector3(0, 6.75f, -9.78f);
        transform.parent = EncounterController.currentEncounter.transform;
        movingHome = true;
        blackBars.GetChild(1).GetChild(0).GetComponent<Renderer>().sortingLayerName = "Overlay";
        blackBars.GetChild(1).GetChild(0).GetComponent<Renderer>().sortingOrder = 101;
        GetComponent<Camera>().orthographic = true;
        GetComponent<Camera>().orthographicSize = 4;
        blackBars.GetChild(1).transform.localPosition = new Vector3(0, 4, -0.5f);
        blackBars.GetChild(0).transform.localPosition = new Vector3(0, -4.5f, -0.5f);
        transform.localPosition = startPos;
    }

    void Update()
    {
        if(EncounterController.EncounterPaused)
        {
            return;
        }

        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(30, 0, 0), Time.deltaTime * panSpeed);
        // The modes are exclusive and checked in order, so panningUp overrides both others.
        // Because movingHome wins over movingToActor, TargetActor must clear movingHome for
        // GoToActor to run.
        if(panningUp)
        {
            PanUp();
        }
        else if(movingHome)
        {
            GoHome();
        }
        else if(movingToActor)
        {
            GoToActor();
        }

        // Bar 0 rests at y -4.5 and rises 2 units per second when below it. Bar 1 rests at 4 and
        // falls when above it. For example, bar 0 placed at -5.5 reaches rest after 0.5 seconds
        // and is then snapped exactly there.
        if(blackBars.GetChild(0).transform.localPosition.y < -4.5f)
        {
            blackBars.GetChild(0).transform.localPosition += new Vector3(0, Time.deltaTime * 2, 0);
        }
        else
        {
            blackBars.GetChild(0).transform.localPosition = new Vector3(0, -4.5f, -0.5f);
        }

        if (blackBars.GetChild(1).transform.localPosition.y > 4)
        {
            blackBars.GetChild(1).transform.localPosition -= new Vector3(0, Time.deltaTime * 2, 0);
        }
        else
        {
            blackBars.GetChild(1).transform.localPosition = new Vector3(0, 4, -0.5f);
        }

        if (isShaking)
        {
            Shake();
        }
    }

    void PanUp()
    {
        // Only y changes, to 7.5. The camera closes the gap at twice the home speed.
        targetPos = new Vector3(transform.localPosition.x, 7.5f, transform.localPosition.z);
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, Time.deltaTime * panSpeed * 2);
    }

    public void ShowEscapeReminder()
    {
        blackBars.GetChild(0).GetChild(0).gameObject.SetActive(true);
    }

    public void HideEscapeReminder()
    {
        blackBars.GetChild(0).GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps the position to an x of 0, 1.25 or -1.25 and keeps the current y and z. A non-Center
    /// move at an enemy in enemyTeamFront lowers the target y by 1 for Front_Front and raises it by
    /// 1 for Front_Back.
    /// </summary>
    public void TargetActor(FriendlyEncounterMove.MOVE_POSITION pos, EnemyEncounterActor targetEnemyActor = null)
    {
        movingHome = false;
        float xPos = 0;
        switch (pos)
        {
            case FriendlyEncounterMove.MOVE_POSITION.Center:
                xPos = 0;
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Enemy:
                xPos = 1.25f;
                break;
            case FriendlyEncounterMove.MOVE_POSITION.Friendly:
                xPos = -1.25f;
                break;
        }

        targetPos = new Vector3(xPos, transform.localPosition.y, transform.localPosition.z);
        if (targetEnemyActor != null && pos != FriendlyEncounterMove.MOVE_POSITION.Center)
        {
            if (EncounterController.currentEncounter.enemyTeamFront.Contains(targetEnemyActor))
            {
                if (targetEnemyActor.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Front)
                {
                    targetPos.y -= 1;
                }
                else if(targetEnemyActor.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Back)
                {
                    targetPos.y += 1;
                }
            }
        }

        movingToActor = true;
    }

    void GoToActor()
    {
        movingHome = false;
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, Time.deltaTime * panSpeed * 2);
    }
    
    const float FREQUENCY = 0.035f;
    bool isShaking;
    float shakeIntensity;
    float shakeTime;
    float shakeUpdateTimer;
    Vector3 shakeOrigin;

    /// <summary>
    /// Does nothing while allowShake is false. The origin is the world position at the moment of
    /// the call.
    /// </summary>
    public void InitiateShake(float intensity)
    {
        if (allowShake)
        {
            shakeIntensity = intensity;
            isShaking = true;
            shakeOrigin = transform.position;
            shakeUpdateTimer = FREQUENCY;
            timedShake = false;
        }
    }

    public void InitiateTimedShake(float intensity, float shakeTime)
    {
        // Sets allowShake back to true, so this also works after an earlier shake has ended and
        // disabled it.
        allowShake = true;
        shakeIntensity = intensity;
        isShaking = true;
        this.shakeTime = shakeTime;
        timedShake = true;

        shakeOrigin = transform.position;
        shakeUpdateTimer = FREQUENCY;
    }

    void Shake()
    {
        // Both ways a shake ends clear allowShake. Later InitiateShake calls then do nothing until
        // allowShake is true again.
        if (shakeIntensity <= 0)
        {
            allowShake = false;
            isShaking = false;
            return;
        }

        shakeUpdateTimer -= Time.deltaTime;
        // Every FREQUENCY seconds, x and y jump to a random offset within ±intensity of
        // shakeOrigin. An untimed shake loses 1.75 times that frame's deltaTime at each jump,
        // until it drops to zero and the check above stops it.
        if (shakeUpdateTimer <= 0)
        {
            if (!timedShake)
                shakeIntensity -= Time.deltaTime * 1.75f;
            transform.position = new Vector3(shakeOrigin.x + Random.Range(-shakeIntensity, shakeIntensity), shakeOrigin.y + Random.Range(-shakeIntensity, shakeIntensity), transform.position.z);
            shakeUpdateTimer = 0.035f;
        }

        // A timed shake keeps its intensity constant, stops after shakeTime seconds and returns
        // the camera to shakeOrigin.
        if(timedShake)
        {
            shakeTime -= Time.deltaTime;
            if(shakeTime <= 0)
            {
                allowShake = false;
                isShaking = false;
                transform.position = shakeOrigin;
            }
        }
    }

    /// <summary>
    /// Update also calls this every frame while movingHome is set, so one call starts a return that
    /// keeps going on its own.
    /// </summary>
    public void GoHome()
    {
        movingToActor = false;
        movingHome = true;
        transform.localPosition = Vector3.Lerp(transform.localPosition, startPos, Time.deltaTime * panSpeed);
    }
}
