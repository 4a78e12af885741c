/*
 * Keeps a 2D camera on a followed object and sets a pixel-mosaic resolution. Each physics step,
 * while following is on, the camera moves to the target's x and y at a fixed z of -10. When
 * limitation is on, that position is clamped into the LowerLimit–UpperLimit box. Awake applies the
 * inspector resolution; OnEnable and Start then replace it with the saved setting unless dev mode
 * is on.
 */
using UnityEngine;

public class Camera2D : MonoBehaviour
{
    public bool activateFollow = true;
    [SerializeField]
    private PixelMosaic mosaic;
    [SerializeField]
    private GameObject target;
    [SerializeField]
    private bool IsMainCamera;
    [SerializeField]
    private Vector2 LowerLimit;
    [SerializeField]
    private Vector2 UpperLimit;
    public bool LimitationEnabled = true;
    public AudioClip puzzleComplete;
    private AudioSource audioSource;

    public bool playSFXOnMapSectionChange;

    private void Awake()
    {
        SetMosaicStrength(mosaic.targetResolution);
        audioSource = GetComponent<AudioSource>();
    }

    public void UpdateMosaicSetting()
    {
        if (PlayerPrefReset.DevMode)
        {
            SetMosaicStrength(mosaic.targetResolution);
            return;
        }
        // The stored index picks the resolution: 0 and unknown values give 320, 1 and 3 give 640,
        // 2 gives 800, and 4 gives 1280.
        int mosaicSetting = ZPlayerPrefs.GetInt(ConfirmationPanel.Mosaic, 320);
        switch (mosaicSetting)
        {
            case 0:
                SetMosaicStrength(320);
                break;
            case 1:
                SetMosaicStrength(640);
                break;
            case 2:
                SetMosaicStrength(800);
                break;
            case 3:
                SetMosaicStrength(640);
                break;
            case 4:
                SetMosaicStrength(1280);
                break;
            default:
                SetMosaicStrength(320);
                break;
        }
    }
    /// <summary>
    /// Stores the resolution on the mosaic component, then calls it to apply the value to its
    /// material.
    /// </summary>
    public void SetMosaicStrength(int i)
    {
        mosaic.targetResolution = i;
        mosaic.SetMaterialResolution();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Falls back to the object tagged Player when none was assigned in the inspector. With
        // neither, following only clamps the camera's own position.
        if (target == null)
        {
            if (GameObject.FindGameObjectWithTag("Player") != null)
                target = GameObject.FindGameObjectWithTag("Player");
            else
                target = null;
        }
        
        UpdateMosaicSetting();
    }
    
    /// <summary>
    /// Runs on the physics step, the same step in which the player moves.
    /// </summary>
    void FixedUpdate()
    {
            if(activateFollow)
            {
                if (target != null)
                {
                    if (!LimitationEnabled)
                        transform.position = new Vector3(target.transform.position.x, target.transform.position.y, -10);
                    else
                    {
                        // Example: with limits (0,0)–(10,5) and the target at (12,-3), the camera
                        // goes to (10,0,-10).
                        transform.position = new Vector3(Mathf.Clamp(target.transform.position.x, LowerLimit.x, UpperLimit.x), 
                            Mathf.Clamp(target.transform.position.y, LowerLimit.y, UpperLimit.y), -10);
                    }
                }
                else
                {
                    if (!LimitationEnabled)
                        transform.position = transform.position;
                    else
                        transform.position = new Vector3(Mathf.Clamp(transform.position.x, LowerLimit.x, UpperLimit.x),
                            Mathf.Clamp(transform.position.y, LowerLimit.y, UpperLimit.y), -10);
                }
            }
        
    }

    private void OnDisable()
    {
        audioSource.Stop();
    }

    private void OnEnable()
    {
        // The AudioSource plays on enable only when Puzzle8 reports solved; OnDisable stops it.
        if(Puzzle8.isSolved)
            audioSource.Play();

        UpdateMosaicSetting();
    }

    public void DisableFollow()
    {
        activateFollow = false;
    }

    public void EnableFollow()
    {
        activateFollow = true;
    }

    /// <summary>
    /// Moves the camera at once, keeping its z, and replaces the clamp box. While following is on,
    /// the next physics step moves the camera back toward the target inside the new box, so
    /// following must be off for the camera to stay at location.
    /// </summary>
    public void FocusCameraOnLocation(Vector2 location, float lowX, float highX, float lowY, float highY)
    {
        transform.position = new Vector3(location.x, location.y, gameObject.transform.position.z);
        LowerLimit.x = lowX;
        UpperLimit.x = highX;
        LowerLimit.y = lowY;
        UpperLimit.y = highY;
    }

    public void OverrideTarget(GameObject t)
    {
        target = t;
    }

}
