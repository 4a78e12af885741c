using UnityEngine;

public class CamOutZoom : MonoBehaviour
{
    [SerializeField] private float zoomSpeed;
    [SerializeField] private float maxZoom;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The size is checked before it grows, so one frame's step can take it past maxZoom.
        if (Input.GetKey(KeyCode.Z) && gameObject.GetComponent<Camera>().orthographicSize <= maxZoom)
        {
            gameObject.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
        }
    }
}
