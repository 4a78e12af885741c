/*
 * Each frame, sets this object's sprite to match the player's facing, taken from
 * Player2_5D.player.currentDir, and Start raises a static flag that other code can read to tell
 * the patch is worn. LateUpdate picks the front, back or side sprite.
 */
using UnityEngine;

public class EyepatchController : MonoBehaviour
{
    [SerializeField]
    private Sprite sidePatch;
    [SerializeField]
    private Sprite frontPatch;
    [SerializeField]
    private Sprite backPatch;

    public static bool EQUIPPED = false;

    void Start()
    {
        EQUIPPED = true;
    }
    void LateUpdate()
    {
        //Adjust the patch display
        switch(Player2_5D.player.currentDir)
        {
            case Player2_5D.direction.DOWN:
                GetComponent<SpriteRenderer>().flipX = false;
                GetComponent<SpriteRenderer>().sprite = frontPatch;
                break;
            case Player2_5D.direction.UP:
                GetComponent<SpriteRenderer>().flipX = false;
                GetComponent<SpriteRenderer>().sprite = backPatch;
                break;
            case Player2_5D.direction.RIGHT:
                GetComponent<SpriteRenderer>().flipX = false;
                GetComponent<SpriteRenderer>().sprite = sidePatch;
                break;
            // Left reuses the side sprite mirrored with flipX, so only one side image is needed;
            // the other cases reset flipX.
            case Player2_5D.direction.LEFT:
                GetComponent<SpriteRenderer>().flipX = true;
                GetComponent<SpriteRenderer>().sprite = sidePatch;
                break;
            default:
                
                break;
        }
    }
}
