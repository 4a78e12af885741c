using UnityEngine;

//------------------------------------------------------------
//	[Class]:   Snoodlewonker Eye Controller
//	[Desc]:    Used for various little things regarding the eye
//				The main piece of the class is the ability for
//				the eye to follow the player throughout the
//				entire cutscene
//------------------------------------------------------------
public class Snoodlewonker_EyeController : MonoBehaviour
{

	void Start ()
    {
		
	}

    /**************************************************************
	-- Function:	Update
	-- Params:		N/A
	-- Return:		N/A
	-- Description: Causes the eye to follow the player throughout
	--				all 3 phases of the scene via a simple vector math
	--				function that rotates the eye image
	**************************************************************/
    void Update()
    {
        // Flattens z to 0 so a depth difference can't tilt the direction.
        Vector3 from = new Vector3(Player2D.player.transform.position.x, Player2D.player.transform.position.y, 0) - new Vector3(transform.position.x, transform.position.y, 0);
        from.Normalize();

        // Atan2 measures from +x, so subtracting 90 turns the sprite's up axis toward the player.
        // A player straight to the right gives 0 - 90 = -90.
        float angle = Mathf.Atan2(from.y, from.x) * Mathf.Rad2Deg;
        this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle - 90);
        // Resets the child's world rotation so it doesn't spin with the eye.
        this.transform.GetChild(0).transform.eulerAngles = Vector3.zero;
    }
}
