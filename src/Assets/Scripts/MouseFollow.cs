using UnityEngine;

public class MouseFollow : MonoBehaviour
{
    private Vector3 mousePosition;
    // Use this for initialization
    void Start()
    {
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        mousePosition = Input.mousePosition;
        mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        // Input.mousePosition has z 0, so the converted point lies on the camera. z is set to 5 to
        // keep the object at a fixed depth.
        mousePosition = new Vector3(mousePosition.x, mousePosition.y, 5);
        transform.position = mousePosition;
    }
}
