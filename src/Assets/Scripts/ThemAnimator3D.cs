/*
 * Makes its box collider a trigger whenever enabled and lets callers swap the mesh through
 * SetMesh. With useScanLines, AttemptShake spikes the target camera's scan-line jitter to 0.5, and
 * Update bleeds it off at 0.5 per second.
 */
using UnityEngine;
using Kino;

public class ThemAnimator3D : MonoBehaviour
{
    private Mesh currentMesh;

    [SerializeField] bool useScanLines;

    [SerializeField] Camera targetCam;

    void Start()
    {
        currentMesh = GetComponent<MeshFilter>().mesh;
    }

    private void OnEnable()
    {
        if (GetComponent<BoxCollider>() != null)
        {
            GetComponent<BoxCollider>().isTrigger = true;
        }
    }

    void AttemptShake()
    {
        if (useScanLines == true)
        {
            targetCam.GetComponent<AnalogGlitch>().scanLineJitter = 0.5f;
        }
    }

    void Update()
    {
        if (useScanLines == true)
        {
            if (targetCam.GetComponent<AnalogGlitch>().scanLineJitter > 0)
            {
                // From the 0.5 spike, the jitter takes about one second to fall back to zero.
                targetCam.GetComponent<AnalogGlitch>().scanLineJitter -= Time.deltaTime * 0.5f;
            }
        }
    }

    public void SetMesh(Mesh mesh)
    {
        // Skips the assignment when the given mesh is the one cached at Start.
        if (mesh != currentMesh)
        {
            GetComponent<MeshFilter>().mesh = mesh;
        }
    }

}
