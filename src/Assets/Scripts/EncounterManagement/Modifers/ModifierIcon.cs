/*
 * Draws a modifier icon as a looping sprite animation on this object's SpriteRenderer, in the
 * Overlay sorting layer. ModifierController either calls DisplayIcon for one modifier, or calls
 * DisplayIcons every frame while Tab is held to cycle through its applied list. Update steps the
 * frames of whichever type is current, and HideIcon blanks the sprite and stops the animation.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ModifierIcon : MonoBehaviour
{
    private SpriteRenderer myRenderer;

    /// <summary>
    /// Position in the controller's appliedModifiers list while cycling.
    /// </summary>
    private int currentMod;

    [SerializeField]
    private ModifierController myController;

    private Modifier.MODIFIER mType;

    private bool showingIcon;
    private int curFrameIndex;
    private int frameCount;

    private float changeTimer = 3.25f;
    private float frameTime = 0.25f;

    // Start is called before the first frame update
    private void Start()
    {
        myRenderer = GetComponent<SpriteRenderer>();
        if (myController == null)
        {
            // Falls back to a ModifierController on the parent object when none is assigned in the
            // inspector.
            myController = transform.parent.GetComponent<ModifierController>();
        }

        GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
    }

    public void DisplayIcons()
    {
        // Meant to run every frame. Each call spends the frame's time from changeTimer and, after
        // 0.5 s, moves to the next applied modifier, wrapping to the first. For example, with
        // three modifiers it shows 0, 1, 2, 0 at half-second steps. An empty list shows nothing.
        if (myController.appliedModifiers.Count > 0)
        {
            if (!showingIcon)
            {
                curFrameIndex = 0;
                changeTimer = 0.5f;
                currentMod = 0;
            }

            // Resets the index when the list has shrunk since the last call.
            if (currentMod >= myController.appliedModifiers.Count)
            {
                currentMod = 0;
            }

            if (mType != myController.appliedModifiers[currentMod].modifier)
            {
                curFrameIndex = 0;
                DisplayIcon(myController.appliedModifiers[currentMod].modifier);
            }

            showingIcon = true;

            changeTimer -= Time.deltaTime;

            if (changeTimer <= 0)
            {
                currentMod++;
                if (currentMod >= myController.appliedModifiers.Count)
                {
                    currentMod = 0;
                }

                curFrameIndex = 0;
                changeTimer = 0.5f;
            }
        }
    }

    private void Update()
    {
        if (GetComponent<SpriteRenderer>() != null && showingIcon)
        {
            // Advances one frame every 0.25 s and wraps at frameCount; for example, 4 frames play
            // 1, 2, 3, 0.
            frameTime -= Time.deltaTime;

            if (frameTime <= 0)
            {
                frameTime = 0.25f;
                curFrameIndex++;

                if (curFrameIndex >= frameCount)
                {
                    curFrameIndex = 0;
                }

                GetComponent<SpriteRenderer>().sprite = ModifierList.GetSprite(mType, curFrameIndex);
            }
        }
    }

    public void DisplayIcon(Modifier.MODIFIER mod)
    {
        // Reloads only for a new type or after HideIcon cleared the sprite, so repeated calls for
        // the same modifier don't restart its animation.
        if (GetComponent<SpriteRenderer>().sprite == null || mType != mod)
        {
            mType = mod;
            frameCount = ModifierList.GetSpriteFrameCount(mod);
            frameTime = 0.25f;
            curFrameIndex = 0;
            GetComponent<SpriteRenderer>().sprite = ModifierList.GetSprite(mod);
        }

        showingIcon = true;
    }

    public void HideIcon()
    {
        showingIcon = false;

        curFrameIndex = 0;

        GetComponent<SpriteRenderer>().sprite = null;

        changeTimer = 0.5f;
    }
}
