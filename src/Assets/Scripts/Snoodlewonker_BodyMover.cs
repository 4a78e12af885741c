using UnityEngine;

//------------------------------------------------------------
//	[Class]:   Snoodlewonker Body Mover
//	[Desc]:    Moves the snoodlewonkers body
//------------------------------------------------------------
public class Snoodlewonker_BodyMover : MonoBehaviour
{
    //[Desc]: The target X position the body is searching for
    private float targetX;
    //[Desc]: Current direction body is facing/going
    private int currentDir;
    //[Desc]: Body movement speed
    [SerializeField]
    private float moveSpeed = 0.25f;
    //[Desc]: Accounts for Time.deltaTime fluctuation
    private float offset = 0.075f;

    void Update()
    {
        // Moving in + direction on local axis
        if (this.currentDir == 0)
        {
            if (this.transform.localPosition.x < 4.8f + this.offset)
            {
                this.transform.localPosition += new Vector3(this.moveSpeed * Time.deltaTime, 0, 0);
            }
            else
            {
                this.currentDir = 1;
            }
        }
        // Moving in - direction on local axis
        else
        {
            if (this.transform.localPosition.x > -4.8f - this.offset)
            {
                this.transform.localPosition -= new Vector3(this.moveSpeed * Time.deltaTime, 0, 0);
            }
            else
            {
                this.currentDir = 0;
            }
        }
    }
}
