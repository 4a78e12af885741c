/*
 * Fades screen darkness toward a target alpha each frame on two sprites: the one this sits on and
 * a player overlay. Other code sets the target through the static darknessController, either
 * fading with SetDarkness or jumping with SetInstantDarkness. A lantern child lowers the target
 * while it is active.
 */
using UnityEngine;

public class DarknessController : MonoBehaviour
{
    SpriteRenderer surroundingDarkness;
    [SerializeField] SpriteRenderer playerDarkness;
    [Range(0f, 1f)]
    [SerializeField] float targetDarkness;
    float currentAlpha;
    [SerializeField] Color currentColor;
    [SerializeField] float changeSpeed;
    [SerializeField] float darknessColor = 0.098f;

    public static bool IgnoreLanternCheck;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static DarknessController darknessController = null;

    float curTargetDarkness;
    void Awake()
    {
        surroundingDarkness = GetComponent<SpriteRenderer>();
        darknessController = this;

        currentAlpha = 0;
    }

    void Start()
    {
        if (Player2_5D.player != null)
        {
            // After 0.25 s, a target of 0.85 or more turns on the first child; IgnoreLanternCheck
            // skips one such check and then resets itself.
            Invoke("CheckToTurnOnLantern", 0.25f);
        }
        
    }

    public float GetDarkness()
    {
        return targetDarkness;
    }

    public void SetDarkness(float target)
    {
        targetDarkness = target;
    }

    public void SetInstantDarkness(float target)
    {
        targetDarkness = target;
        currentAlpha = target;
    }

    void CheckToTurnOnLantern()
    {
        if (IgnoreLanternCheck)
        {
            IgnoreLanternCheck = false;
            return;
        }

        if (targetDarkness >= 0.85f)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    void Update()
    {
        UpdateDarkness();
    }

    void UpdateDarkness()
    {
        if (targetDarkness > 1f)
        {
            curTargetDarkness = 1;
        }

        if (targetDarkness < 0)
        {
            targetDarkness = 0;
        }

        if (transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy)
        {
            // An active grandchild under the first child lightens the target by 0.1, floored at 0:
            // 0.9 becomes 0.8, and 0.05 becomes 0.
            curTargetDarkness = targetDarkness - 0.1f;
            if (curTargetDarkness < 0f)
            {
                curTargetDarkness = 0f;
            }
        }else
        {
            curTargetDarkness = targetDarkness;
        }

        // Lerping by deltaTime*changeSpeed closes a fraction of the remaining gap each frame, so
        // the fade slows as it nears the target.
        currentAlpha = Mathf.Lerp(currentAlpha, curTargetDarkness, Time.deltaTime * changeSpeed);
        surroundingDarkness.color = new Color(1, 1, 1, currentAlpha);
        playerDarkness.color = new Color(darknessColor, darknessColor, darknessColor, currentAlpha);
    }
}
