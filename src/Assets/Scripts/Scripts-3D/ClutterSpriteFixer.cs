/*
 * Edit-mode tool: ticking update swaps the sprite on each direct child's SpriteRenderer for the
 * entry in newSprites with the same name, ignoring case. The first matching entry wins, and
 * children without a match keep their sprite.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClutterSpriteFixer : MonoBehaviour
{
    [SerializeField] private Sprite[] newSprites;
    [SerializeField] private bool update;

    private void Update()
    {
        if (update)
        {
            // The flag is cleared before the work, so one tick in the Inspector gives one pass.
            update = false;

            foreach(Transform child in transform)
            {
                if(child.GetComponent<SpriteRenderer>() != null)
                {
                    foreach(Sprite spr in newSprites)
                    {
                        if(spr.name.ToLower() == child.GetComponent<SpriteRenderer>().sprite.name.ToLower())
                        {
                            child.GetComponent<SpriteRenderer>().sprite = spr;
                            break;
                        }
                    }   
                }
            }
        }
    }
}
