/*
 * Shows a floating recipe name above its parent. It fades in, detaches, then rises and fades out
 * before destroying itself. fadeState selects the phase: each branch of Update moves on to the
 * next state when its threshold is reached.
 */
using UnityEngine;

public class RecipeText : MonoBehaviour
{
    private Vector3 startPos;
    private Vector3 startGrowth;
    private float curTime;

    /// <summary>
    /// Stores the targetScale for the text obj.
    /// </summary>
    [SerializeField]
    private float targetScale = 0.018f;

    /// <summary>
    /// Stores the targetLoc for the text obj.
    /// </summary>
    public float targetY = 2.25f;
    private float stayDelay = 1.0f;

    /// <summary>
    /// Controls the animation; 0 grows in, 1 fades in, 2 fades out.
    /// </summary>
    private int fadeState;

    /// <summary>
    /// Start places the text at targetY with full scale and zero alpha, and begins in state 1, the
    /// fade-in.
    /// </summary>
    private void Start()
    {
        transform.localPosition = new Vector3(0.0f, targetY, 0.0f);
        transform.localScale = new Vector3(targetScale, targetScale, targetScale);

        startPos = new Vector3(0.0f, targetY, 0.0f);
        startGrowth = transform.localScale;
        fadeState = 1;
        GetComponent<TextMesh>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }


    public void SetText(string text)
    {
        GetComponent<TextMesh>().text = text;
    }

    private void Update()
    {
        if (fadeState == 0)
        {
            if (curTime >= 1.0f)
            {
                fadeState += 1;
            }
            //Text Obj Move Logic
            transform.localPosition = Vector3.Lerp(startPos, new Vector3(0.0f, targetY, 0.2f), curTime);
            transform.localScale = Vector3.Lerp(startGrowth, new Vector3(targetScale, targetScale, targetScale), curTime);

            curTime += 0.075f * Time.deltaTime;
        }


        else if (fadeState == 1)
        {
            // The alpha rises 3.75 per second from 0, so the text is opaque after about 0.27
            // seconds.
            GetComponent<TextMesh>().color += new Color(0.0f, 0.0f, 0.0f, 3.75f * Time.deltaTime);
            if (GetComponent<TextMesh>().color.a >= 1.0f)
            {
                // Unparenting leaves the text at its current world position, so later movement of
                // the parent no longer carries it.
                transform.parent = null;
                fadeState += 1;
            }
        }

        else if (fadeState == 2)
        {
            // The alpha falls 0.75 per second, which takes about 1.33 seconds from 1 to 0. Over
            // that time the text rises about one unit along its up axis before it is destroyed.
            GetComponent<TextMesh>().color -= new Color(0.0f, 0.0f, 0.0f, 0.75f * Time.deltaTime);
            transform.position += transform.up * Time.deltaTime * 0.75f;
            if (GetComponent<TextMesh>().color.a <= 0.0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
