/*
 * Interact plays the assigned NPC's dialogue if there is one, and otherwise clicks. A click shows
 * the pressed sprite for 0.25 s, ignores further clicks until then and calls the virtual
 * PerformPressEvent for subclasses. UpdateButton restores the idle sprite.
 */
using UnityEngine;

public class ButtonClicker : MonoBehaviour {
    [SerializeField]
    Sprite idleSprite, clickedSprite;
    [SerializeField]
    NPC npcToPerform;
    float pressTimer;
    float pressTime = 0.25f;
    bool clicked;
    private void Update()
    {
        UpdateButton();
    }
    /// <summary>
    /// This is protected so a subclass that replaces Update can still run the release timer.
    /// </summary>
    protected void UpdateButton()
    {
        if (clicked)
        {
            pressTimer -= Time.deltaTime;

            if (pressTimer <= 0)
            {
                clicked = false;
                GetComponent<SpriteRenderer>().sprite = idleSprite;
            }
        }
    }
    public void Interact()
    {
        if (npcToPerform != null)
        {
            npcToPerform.InitiateDialouge(false, true);
        }
        else
        {
            Click();
        }
    }
    public void Click()
    {
        if (clicked)
        {
            return;
        }
        pressTimer = pressTime;
        GetComponent<SpriteRenderer>().sprite = clickedSprite;
        clicked = true;
        PerformPressEvent();
    }
    protected virtual void PerformPressEvent()
    {

    }
}
