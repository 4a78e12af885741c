/*
 * Replaces ScrollRect's dragging with a scroll range clamped to the terminal's output lines.
 * Update takes the minimum and maximum from the local y of the first and last children of
 * outputParent, and jumps to the end whenever the maximum changes. It then applies arrow-key
 * scrolling and the clamp in UpdateScrollLock. Mouse-wheel scrolling is left to ScrollRect, with
 * scrollSensitivity switched between 36 and 0.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectFixed : ScrollRect
{
    public float minimumYScroll;
    public float maximumYScroll;
    private float newMax;
    public Transform outputParent;
    /// <summary>
    /// These empty overrides make dragging do nothing.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        ;
    }
    public override void OnDrag(PointerEventData eventData)
    {
        ;
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        ;
    }
    // Update is called once per frame
    void Update()
    {
        //Lock the terminal to the start text
        if (Terminal.currentLine == 0)
        {
            maximumYScroll = 0;
        }

        //Find the minimum and maximum scroll range...terrible way
        //of doing it i'll admit, but it works, so don't question it
        if (outputParent != null)
        {
            if (outputParent.childCount>0)
            {
                minimumYScroll = outputParent.GetChild(0).localPosition.y;
            }
            if (outputParent.childCount>0)
            {
                // Example: a last child at y -900 gives a maximum of 180. Output above 720 leaves
                // the previous maximum in place.
                if (Mathf.Abs(outputParent.GetChild(outputParent.childCount - 1).localPosition.y) >= 720)
                {
                    maximumYScroll = Mathf.Abs(outputParent.GetChild(outputParent.childCount - 1).localPosition.y) - 720;
                    if (outputParent.childCount>=50)
                    {
                        minimumYScroll = Mathf.Abs(outputParent.GetChild(0).localPosition.y);
                    }
                }
            }
        }
        // newMax holds the last maximum seen, so the jump happens once per change.
        if(newMax!=maximumYScroll)
        {
            //Let the player know there's something new
            JumpToEnd();
            newMax = maximumYScroll;
        }
        UpdateScrollLock();
    }
    //Used by Terminal.cs
    public void ResetScroll()
    {
        maximumYScroll = 0;
    }
    //Lowers and Raises the speed depending on if we're at the top or bototm of the terminal
    private void UpdateScrollLock()
    {
        if(Input.GetAxis("Mouse ScrollWheel")>0)
        {
            scrollSensitivity = 36;
        }
        else if(Input.GetAxis("Mouse ScrollWheel") <0)
        {
            scrollSensitivity = 36;
        }
        // Each arrow press moves the content 36 units. Up lowers y and Down raises it.
        if(Input.GetKeyDown(KeyCode.UpArrow))
        {
            scrollSensitivity = 36;
            content.localPosition = new Vector2(content.localPosition.x, content.localPosition.y-scrollSensitivity);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            scrollSensitivity = 36;
            content.localPosition = new Vector2(content.localPosition.x, content.localPosition.y + scrollSensitivity);
        }
        if (content.localPosition.y < minimumYScroll)
        {
            // Zero sensitivity at either edge stops the wheel from pushing further. The next wheel
            // movement sets it back to 36 before this check runs.
            scrollSensitivity = 0;
            content.localPosition = new Vector2(content.localPosition.x, minimumYScroll);
        }
        else if (content.localPosition.y > maximumYScroll)
        {
            scrollSensitivity = 0;
            content.localPosition = new Vector2(content.localPosition.x, maximumYScroll);
        }
    }
    public void JumpToEnd()
    {
        if(RPS_UpdateHands.m_rpsController==null || RPS_UpdateHands.m_rpsController.gameObject==null)
        {
            if(Terminal.currentLine!=143&&Terminal.currentLine!=144)
            {
                UpdateScrollLock();
            }
        }
        if (Terminal.currentLine != 147 && Terminal.currentLine!=148 && Terminal.currentLine!=149)
        {
            content.localPosition = new Vector2(content.localPosition.x, maximumYScroll);
        }
    }
}
