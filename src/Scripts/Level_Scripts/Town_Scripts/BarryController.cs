/*
 * Lets Barry step aside once the saved DockPermission is 1: while canPass holds, the animator's
 * hiding flag is set whenever the player is within activateDistance, and the NPC component is
 * locked and disabled. The private methods below toggle the masks and move the sprites between the
 * Background and Default sorting layers.
 */
using UnityEngine;

public class BarryController : MonoBehaviour
{
    [SerializeField]
    private float activateDistance;
    public bool canPass = false;

    [SerializeField]
    private GameObject masks;

    #region Unity Methods

    void Start()
    {
        if (ZPlayerPrefs.GetInt("DockPermission") == 1)
        {
            canPass = true;
        }
    }

    private void Update()
    {
        //Don't do anything if initiated
        if (GetComponent<NPC>().initiated)
        {
            return;
        }

        // The player's own y replaces Barry's, so height is ignored and only the x-z distance
        // counts.
        if (canPass && Vector3.Distance(new Vector3(transform.position.x, Player2_5D.player.transform.position.y, transform.position.z), Player2_5D.player.transform.position) <= activateDistance)
        {
            GetComponent<Animator>().SetBool("hiding", true);
        }
        else
        {
            GetComponent<Animator>().SetBool("hiding", false);
        }

        // Reapplied every frame while canPass holds; the initiated check above skips this whole
        // step while that flag is set.
        if (canPass)
        {
            GetComponent<NPC>().locked = true;
            GetComponent<NPC>().enabled = false;
        }
    }

    #endregion

    #region Animator
    private void HideMasks()
    {
        masks.SetActive(false);
    }

    private void ShowMasks()
    {
        masks.SetActive(true);
    }

    private void SetBackground()
    {
        GetComponent<SpriteRenderer>().sortingOrder = -20;
        GetComponent<SpriteRenderer>().sortingLayerName = "Background";
        // Walks the direct children of the first child, each of which must have a SpriteRenderer;
        // only their layer changes, not their sorting order.
        foreach (Transform neckbeard in transform.GetChild(0))
        {
            neckbeard.GetComponent<SpriteRenderer>().sortingLayerName =  "Background";
        }
    }

    private void SetDefault()
    {
        GetComponent<SpriteRenderer>().sortingOrder = 0;
        GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        foreach (Transform neckbeard in transform.GetChild(0))
        {
            neckbeard.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        }
    }
    #endregion  
}
