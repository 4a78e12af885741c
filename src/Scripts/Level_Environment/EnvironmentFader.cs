using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives sprite alpha in four groups. Collision-collected sprites fade by camera distance,
/// player-trigger sprites by player distance, and fade-area sprites toward fadeAreaAlpha. Released
/// sprites fade back up to 1.
/// </summary>
public class EnvironmentFader : MonoBehaviour
{
    //Where environment objects that need to be faded out or in are stored

    private List<SpriteRenderer> environmentSprites;

    private List<SpriteRenderer> playerEnvironmentSprites;
    private List<SpriteRenderer> removeablePlayerEnvironmentSprites;

    //If player is entering or exiting through the front of environment
    [SerializeField]
    private bool frontExit = false;

    [Header("Player Fade Setup")]
    //Max and minimum distance from player for fading
    [SerializeField]
    private float maxPlayerDistance;
    [SerializeField]
    private float minPlayerDistance;

    [SerializeField]
    private float fadeSpeed;

    [SerializeField]
    private float defadeSpeed;

    private List<SpriteRenderer> fadeAreaSprites;
    private float fadeAreaAlpha;

    public static EnvironmentFader fader;

    [Header("Camera Fade Setup")]
    //Max and minimum camera distance from single item for fade
    [SerializeField]
    private float maxDistance = 5;
    [SerializeField]
    private float minDistance = 2.5f;

    void Start()
    {
        // The lists exist only after Start, so Add or Remove calls made before this component's
        // Start will fail.
        fader = this;
        //Create empty lists on start to avoid void references from previous scene
        environmentSprites = new List<SpriteRenderer>();

        playerEnvironmentSprites = new List<SpriteRenderer>();
        removeablePlayerEnvironmentSprites = new List<SpriteRenderer>();

        fadeAreaSprites = new List<SpriteRenderer>();
    }

    void LateUpdate()
    {
        //Same code as sprite fading, but uses camera instead of player

        //Main camera
        foreach (SpriteRenderer environmentSprite in environmentSprites)
        {
            //If item was deleted through some other means item will be removed from array
            if (environmentSprite == null)
            {
                removeablePlayerEnvironmentSprites.Add(environmentSprite);
                continue;
            }
            //Needs same checks and if/else statements for entering vs exiting scene to avoid forever fading of sprites
            if (frontExit)
            {
                float alpha = 0;
                

                // Only the z axis is compared.
                float xDisMain = Mathf.Abs(Camera.main.transform.position.z - environmentSprite.gameObject.transform.position.z);

                if (xDisMain > maxDistance)
                    alpha = 1;
                else if (xDisMain < minDistance)
                    alpha = 0;
                else
                    alpha = (xDisMain - minDistance) / (maxDistance - minDistance);

                UpdateColor(environmentSprite, alpha);
            }
            else
            {
                float alpha = 0;
                float xDisMain = Mathf.Abs(Camera.main.transform.position.z - environmentSprite.gameObject.transform.position.z);

                if (xDisMain > maxDistance)
                    alpha = 0;
                else if (xDisMain < minDistance)
                    alpha = 1;
                else
                    alpha = (xDisMain - maxDistance) / (minDistance - maxDistance);

                UpdateColor(environmentSprite, alpha);
            }
        }

        //Fade adjacent environment sprite alpha based on player's distance from it
        foreach (SpriteRenderer environmentSprite in playerEnvironmentSprites)
        {
            //If item was deleted through some other means item will be removed from array
            if (environmentSprite == null)
            {
                removeablePlayerEnvironmentSprites.Add(environmentSprite);
                continue;
            }
            float alpha = 0;

            float xDis = Mathf.Abs(Player2_5D.player.transform.position.z - environmentSprite.gameObject.transform.position.z);
            if (xDis > maxPlayerDistance)
                alpha = 1;
            else if (xDis < minPlayerDistance)
                alpha = 0;
            else
                alpha = (xDis - minPlayerDistance) / (maxPlayerDistance - minPlayerDistance);

            // Eases toward the target by a fadeSpeed × deltaTime fraction each frame instead of
            // jumping to it.
            UpdateColor(environmentSprite, Mathf.Lerp(environmentSprite.color.a, alpha, Time.deltaTime * fadeSpeed));
        }

        foreach (SpriteRenderer fadeSprite in fadeAreaSprites)
        {
            if (fadeSprite != null)
            {
                // All area sprites share one fadeAreaAlpha, which is set by the most recent
                // AddFadeArea.
                UpdateColor(fadeSprite, Mathf.Lerp(fadeSprite.color.a, fadeAreaAlpha, Time.deltaTime * fadeSpeed));
            }
        }

        //Go through renderers that are slated to be removed from spriteeffect as they are 1 alpha, 
        //but player has moved elsewhere in scene
        List<SpriteRenderer> removedSprites = new List<SpriteRenderer>();
        // Removals are collected first because changing a list inside its own foreach throws.
        foreach(SpriteRenderer defadeSpriteRenderer in removeablePlayerEnvironmentSprites)
        {
            if (defadeSpriteRenderer == null)
            {
                removedSprites.Add(defadeSpriteRenderer);
                continue;
            }
            float alpha = defadeSpriteRenderer.color.a;
            // Rises by defadeSpeed per second and is dropped from the list once it passes 1.
            alpha += defadeSpeed * Time.deltaTime;

            UpdateColor(defadeSpriteRenderer, alpha);

            if(alpha > 1)
            {
                removedSprites.Add(defadeSpriteRenderer);
            }
        }

        foreach (SpriteRenderer removeable in removedSprites)
        {
            removeablePlayerEnvironmentSprites.Remove(removeable);
        }
    }

    //Methods that set SpriteRenderers for fading
    public void AddPlayerFadeable(SpriteRenderer fadeable)
    {
        // Sprites in a fade area are controlled by the area, so player triggers ignore them.
        if (InFadeArea(fadeable))
        {
            return;
        }
        //If it doesn't exist add to spriteRenderer to be faded
        if (!playerEnvironmentSprites.Contains(fadeable))
        {
            playerEnvironmentSprites.Add(fadeable);
        }

        //If trigger is touched while sprite is slated to be removed
        if (removeablePlayerEnvironmentSprites.Contains(fadeable))
        {
            removeablePlayerEnvironmentSprites.Remove(fadeable);
        }
    }

    public void RemovePlayerFadeable(SpriteRenderer fadeable)
    {
        if (InFadeArea(fadeable))
        {
            return;
        }
        //If it exists remove from renderers to be faded
        if (playerEnvironmentSprites.Contains(fadeable))
        {
            playerEnvironmentSprites.Remove(fadeable);
        }

        if(!removeablePlayerEnvironmentSprites.Contains(fadeable))
        {
            removeablePlayerEnvironmentSprites.Add(fadeable);
        }
    }

    public void AddFadeArea(EnvironmentFadeArea fadeArea, float fadeAlpha = 0.25f)
    {
        fadeAreaAlpha = fadeAlpha;
        // Area sprites are taken out of camera fading so the two groups do not set conflicting
        // alpha.
        fadeAreaSprites.AddRange(fadeArea.GetAreaSprites());
        foreach (SpriteRenderer fadeableSprite in fadeArea.GetAreaSprites())
        {
            if (environmentSprites.Contains(fadeableSprite))
            {
                environmentSprites.Remove(fadeableSprite);
            }
        }
    }

    public void RemoveFadeArea(EnvironmentFadeArea fadeArea)
    {
        foreach (SpriteRenderer fadeableSprite in fadeArea.GetAreaSprites())
        {
            fadeAreaSprites.Remove(fadeableSprite);
            // Hands the sprites to the defade list so they return to full alpha.
            removeablePlayerEnvironmentSprites.Add(fadeableSprite);
        }
    }
    //Update interior of environmentsprite
    private void UpdateColor(SpriteRenderer sprite, float alpha)
    {
        Color changeColor = sprite.color;
        sprite.color = new Color(changeColor.r, changeColor.g, changeColor.b, alpha);
    }

    public bool InFadeArea(SpriteRenderer sprite)
    {
        if (fadeAreaSprites.Contains(sprite))
        {
            return true;
        }
        return false;
    }

    private void OnCollisionEnter(Collision other)
    {
        //If a piece of the environment has collided with, add it to the environmentsprites
        if (other.gameObject.tag == "Environment" && other.gameObject.GetComponent<SpriteRenderer>() != null
            && !fadeAreaSprites.Contains(other.gameObject.GetComponent<SpriteRenderer>())
            && !environmentSprites.Contains(other.gameObject.GetComponent<SpriteRenderer>())
            && !playerEnvironmentSprites.Contains(other.gameObject.GetComponent<SpriteRenderer>()))
        {
            environmentSprites.Add(other.gameObject.GetComponent<SpriteRenderer>());
        }
    }

    private void OnCollisionExit(Collision other)
    {
        //If its removed from the environment sprites, set its alpha back to 1
        if (other.gameObject.tag == "Environment" && other.gameObject.GetComponent<SpriteRenderer>() != null && environmentSprites.Contains(other.gameObject.GetComponent<SpriteRenderer>()))
        {
            Color addColor = other.gameObject.GetComponent<SpriteRenderer>().color;
            // Alpha is restored at once, not faded.
            other.gameObject.GetComponent<SpriteRenderer>().color = new Color(addColor.r, addColor.g, addColor.b, 1);
            environmentSprites.Remove(other.gameObject.GetComponent<SpriteRenderer>());
        }
    }
}
