/*
 * Turns the object toward the main camera every frame: when includeX is false it turns only about
 * the vertical axis, aiming at the camera's position at its own height; when includeX is true it
 * turns fully. lockX then forces an X rotation of 90, and with lockZ as well the rotation becomes
 * X 0 and Z 90, keeping only the yaw from LookAt.
 */
using UnityEngine;

public class LookAtCam3D : MonoBehaviour
{
    [SerializeField]
    private bool includeX;
    [SerializeField]
    private bool lockX;
    [SerializeField]
    private bool lockZ;

    // Update is called once per frame
    void Update()
    {
        if (!includeX)
        {
            transform.LookAt(new Vector3(Camera.main.transform.position.x, transform.position.y, Camera.main.transform.position.z));
        }
        else
        {
            transform.LookAt(new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z));
        }

        if(lockX)
        {
            transform.localEulerAngles = new Vector3(90f, transform.localEulerAngles.y, transform.localEulerAngles.z);
        }

        if(lockX && lockZ)
        {
            transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 90f);
        }
    }
}
