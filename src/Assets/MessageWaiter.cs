/*
 * Animates a waiting indicator of up to three dots on the attached TextMesh: every 0.25 seconds it
 * adds one dot, and on the tick after the third dot it clears the text. The result is a one-second
 * loop: "", ".", "..", "...", then "" again.
 */
using UnityEngine;

public class MessageWaiter : MonoBehaviour {

    private float totalWaitTime = 0.25f;
    private float currentWaitTime;
    private int currentIndex;

    TextMesh mTextMesh;

    // Use this for initialization
    void Start () {

        mTextMesh = GetComponent<TextMesh>();
        // The text is drawn on the Overlay sorting layer at order 1000, so it renders above
        // lower-ordered sprites on that layer.
        mTextMesh.text = string.Empty;
        mTextMesh.GetComponent<Renderer>().sortingLayerName = "Overlay";
        mTextMesh.GetComponent<Renderer>().sortingOrder = 1000;
        currentIndex = 0;
        // Because the timer starts at zero, the first dot appears on the very first Update.
        currentWaitTime = 0;
	}
	
	// Update is called once per frame
	void Update () {

        currentWaitTime -= Time.deltaTime;

        if (currentWaitTime <= 0.0f)
        {
            // Once three dots are showing, this tick clears the text instead of adding a fourth
            // dot.
            if (currentIndex >= 3)
            {
                currentIndex = 0;
                mTextMesh.text = string.Empty;
            }
            else
            {
                currentIndex += 1;
                mTextMesh.text = mTextMesh.text + ".";

            }
            ResetWaitTime();
        }
    }

    void ResetWaitTime()
    {
        currentWaitTime = totalWaitTime;
    }

    public void Reset()
    {
        currentWaitTime = 0;
        currentIndex = 0;
        // The null check covers calls made before Start has fetched the TextMesh.
        if (mTextMesh != null)
            mTextMesh.text = string.Empty;
    }
}
