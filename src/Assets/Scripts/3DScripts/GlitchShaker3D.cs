/*
 * Makes an object flicker between two nearly equal random rotations in short bursts, optionally
 * jittering its mesh vertices, then restores it and waits for the next burst. The wait countdown
 * is scaled by glitchTimerSpeed, so a speed of 0 freezes the object between bursts. Burst length
 * and flicker run on unscaled frame time.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlitchShaker3D : MonoBehaviour
{
    private Vector3 startAngle;
    [SerializeField]
    private float waitTime;
    [SerializeField]
    private float glitchTime;
    public float glitchTimerSpeed;

    private float waitTimer;
    private float glitchTimer;

    public bool glitching;
    private float snapTimer;
    private Vector3 rotA;
    private Vector3 rotB;
    private bool targetingA;

    public bool shatterMesh;
    [SerializeField]
    private bool glitchOnStart;
    private List<Vector3> originalVertices;
    public float meshShatterPointOffset = 0.025f;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces the serialized waitTime with an integer from 100 to 399.
        waitTime = Random.Range(100, 400);
        waitTimer = waitTime;
        startAngle = transform.localEulerAngles;
        glitchTimer = glitchTime;
        targetingA = true;
        originalVertices = new List<Vector3>();
        if (shatterMesh)
        {
            GetComponent<MeshFilter>().mesh.GetVertices(originalVertices);
        }
    }

    private void Update()
    {
        // Once the wait reaches zero this block is skipped until a burst ends and refills
        // waitTimer. glitchOnStart starts a burst on the first frame while waitTimer is still
        // positive.
        if (waitTimer > 0f)
        {
            waitTimer -= Time.deltaTime * glitchTimerSpeed;
            if (waitTimer <= 0 || glitchOnStart)
            {
                glitchOnStart = false;
                SetGlitchRotations();
                glitching = true;
            }
        }
        if(glitching)
        {
            if(targetingA)
            {
                transform.localEulerAngles = rotA;
            }
            else
            {
                transform.localEulerAngles = rotB;
            }
            snapTimer -= Time.deltaTime;
            if(snapTimer <= 0)
            {
                if(targetingA)
                {
                    targetingA = false;
                }
                else
                {
                    targetingA = true;
                }
                // Swaps between the two poses every 0.05 s; the first swap is immediate because
                // snapTimer starts at 0.
                snapTimer = 0.05f;
            }

            glitchTimer -= Time.deltaTime;
            if(glitchTimer <= 0)
            {
                FixMesh();
                glitchTimer = glitchTime;
                waitTime = Random.Range(100, 400);
                waitTimer = waitTime;
                transform.localEulerAngles = startAngle;
                glitching = false;
            }
        }
    }

    void SetGlitchRotations()
    {        
        // Picks a random base of 0 to 359 degrees per axis, then gives each pose its own offset of
        // -5 to 4 degrees, so the two poses differ by at most 9 degrees per axis.
        Vector3 start = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));

        rotA = start + new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));
        rotB = start + new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));
        // The timer for the current burst was reset from the earlier glitchTime, so this new
        // length takes effect from the next burst.
        glitchTime = Random.Range(0.1f, 0.75f);
        if(shatterMesh)
        {
            BreakMesh();
        }
    }

    void BreakMesh()
    {
        // Reading .mesh gives this object its own mesh instance, so other objects sharing the
        // asset are unaffected.
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        List<Vector3> newVertices = new List<Vector3>();
        foreach(Vector3 vert in originalVertices)
        {
            newVertices.Add(vert);
        }

        for (int i = 0; i < newVertices.Count; i++)
        {
            newVertices[i] += new Vector3(Random.Range(-meshShatterPointOffset, meshShatterPointOffset), Random.Range(-meshShatterPointOffset, meshShatterPointOffset), Random.Range(-meshShatterPointOffset, meshShatterPointOffset));
        }
        mesh.SetVertices(newVertices);
        mesh.RecalculateNormals();
    }

    void FixMesh()
    {
        if (shatterMesh)
        {
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            mesh.SetVertices(originalVertices);
            mesh.RecalculateNormals();
        }
    }
}
