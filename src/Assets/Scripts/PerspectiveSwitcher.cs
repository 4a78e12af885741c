/*
 * Builds an orthographic and a perspective projection from the inspector values and the screen
 * aspect, and starts the camera in perspective. Blends between the two are handed to
 * MatrixBlender, whose last argument acts as a blend rate.
 */
using UnityEngine;

[RequireComponent(typeof(MatrixBlender))]
public class PerspectiveSwitcher : MonoBehaviour {
    public float fov = 45f;
    public float near = .3f;
    public float far = 1000f;
    public float orthographicSize = 5;
    private Matrix4x4 ortho;
    private Matrix4x4 perspective;
    private float aspect;
    [SerializeField] float changeSpeed = .5f;
    MatrixBlender blender;
    bool orthoOn;

    // Use this for initialization
    void Start()
    {
        // Aspect is read only once, so both matrices keep the screen shape seen at startup. With
        // orthographicSize 5 on a 16:9 screen, the ortho view spans about ±8.89 horizontally.
        aspect = (float)Screen.width / (float)Screen.height;
        ortho = Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, near, far);
        perspective = Matrix4x4.Perspective(fov, aspect, near, far);
        GetComponent<Camera>().projectionMatrix = perspective;

        blender = (MatrixBlender)GetComponent(typeof(MatrixBlender));
    }

    public void MoveToOrtho(float orthoSize, float speed = 0)
    {
        ortho = Matrix4x4.Ortho(-orthoSize * aspect, orthoSize * aspect, -orthoSize, orthoSize, near, far);
        // A speed of 0 falls back to changeSpeed.
        if (speed == 0)
        {
            blender.BlendToMatrix(ortho, changeSpeed);
        }
        else
        {
            blender.BlendToMatrix(ortho, speed);
        }
    }

    public void SwapToOrthographic()
    {
        blender.BlendToMatrix(ortho, changeSpeed);
    }

    public void SwapToPerspective(bool immediate = false)
    {
        if (!immediate)
        {
            blender.BlendToMatrix(perspective, changeSpeed);
        }
        else
        {
            // A rate of 50 closes about 83% of the gap per frame at 60 fps.
            blender.BlendToMatrix(perspective, 50);
        }
    }
}
