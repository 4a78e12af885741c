using System.Collections.Generic;
using UnityEngine;

public class CharacterGlitch3D : MonoBehaviour
{
    [SerializeField]
    private float waitTime, glitchTime;

    public float glitchTimerSpeed;

    /// <summary>
    /// breakTimer starts at 0.025, so the first timed break comes that long after glitching begins.
    /// </summary>
    private float waitTimer, glitchTimer, breakTimer = 0.025f;

    private bool glitching;
    public bool shatterMesh;

    [SerializeField]
    private bool forceEnableMesh = true;

    private Mesh curMesh;

    private List<Vector3> originalVertices;

    public float meshShatterPointOffset = 0.025f;

    // Start is called before the first frame update
    void Start()
    {
        // The wait is drawn here and again after every glitch, replacing any value set in the
        // Inspector.
        waitTime = Random.Range(100, 400);
        glitchTimer = glitchTime;
        waitTimer = waitTime;
        originalVertices = new List<Vector3>();
        // Reading MeshFilter.mesh gives this object its own mesh instance, so the vertex edits
        // below don't change the shared mesh asset.
        GetComponent<MeshFilter>().mesh.GetVertices(originalVertices);
        curMesh = GetComponent<MeshFilter>().mesh;
    }

    public void SetMeshSplitAmount(float splitAmount)
    {
        // This only starts the glitch phase. The mesh first breaks when breakTimer next expires,
        // and the phase ends after glitchTimer as usual.
        glitching = true;
        meshShatterPointOffset = splitAmount;
    }

    // Update is called once per frame
    void Update()
    {
        // Another script may assign a new mesh. The reference check catches that, and the
        // undistorted vertices are then re-cached from the new mesh before any break uses them.
        if(curMesh != GetComponent<MeshFilter>().mesh)
        {
            curMesh = GetComponent<MeshFilter>().mesh;
            GetComponent<MeshFilter>().mesh.GetVertices(originalVertices);
        }

        if(waitTimer > 0)
        {
            // The wait runs at glitchTimerSpeed times real time. For example, with speed 2 a wait
            // of 300 lasts 150 seconds.
            waitTimer -= (Time.deltaTime * glitchTimerSpeed);
            if(waitTimer <= 0)
            {
                BreakMesh();
                glitching = true;
            }
        }

        if(glitching)
        {
            // The glitch timers use plain deltaTime. A glitch therefore lasts glitchTime seconds,
            // with the mesh re-broken about 40 times per second but at most once per frame.
            breakTimer -= Time.deltaTime;
            if(breakTimer <= 0)
            {
                BreakMesh();
                breakTimer = 0.025f;
            }
            glitchTimer -= Time.deltaTime;
            if(glitchTimer <= 0)
            {
                FixMesh();
                glitchTimer = glitchTime;
                waitTime = Random.Range(100, 400);
                waitTimer = waitTime;
                glitching = false;
            }
        }
    }

    private void BreakMesh()
    {
        if (transform.parent.GetComponent<SpriteRenderer>() != null)
        {
            // The sprite's texture is copied onto this mesh's material so the mesh looks like the
            // sprite it temporarily replaces.
            GetComponent<Renderer>().material.mainTexture = transform.parent.GetComponent<SpriteRenderer>().sprite.texture;

            if(forceEnableMesh)
                transform.parent.GetComponent<SpriteRenderer>().enabled = false;
        }

        if (forceEnableMesh)
            GetComponent<MeshRenderer>().enabled = true;

        Mesh mymesh = GetComponent<MeshFilter>().mesh;

        List<Vector3> cloneVertexList = new List<Vector3>();

        // Each break starts from the cached originals, so offsets never build up across breaks.
        foreach (Vector3 v in originalVertices)
        {
            cloneVertexList.Add(v);
        }
        for (int i = 0; i < cloneVertexList.Count; i++)
        {
            // About one vertex in four is moved, since Range(0, 4) yields 0 to 3. Each axis grows
            // by a random fraction, up to meshShatterPointOffset, of its own coordinate. For
            // example, with 0.025 a vertex at x = 2 moves by up to 0.05, away from the local
            // origin.
            if (Random.Range(0, 4) == 0)
            {
                cloneVertexList[i] += new Vector3(cloneVertexList[i].x * Random.Range(0f, meshShatterPointOffset), cloneVertexList[i].y * Random.Range(0f, meshShatterPointOffset), cloneVertexList[i].z * Random.Range(0f, meshShatterPointOffset));
            }
        }
       
        mymesh.SetVertices(cloneVertexList);
        mymesh.RecalculateNormals();
    }

    private void FixMesh()
    {
        // The sprite is shown again only when the parent has one. Otherwise the mesh renderer
        // stays as BreakMesh left it.
        if(transform.parent.GetComponent<SpriteRenderer>() != null)
        {
            transform.parent.GetComponent<SpriteRenderer>().enabled = true;
            GetComponent<MeshRenderer>().enabled = false;
        }

        Mesh mymesh = GetComponent<MeshFilter>().mesh;

        mymesh.SetVertices(originalVertices);
        mymesh.RecalculateNormals();
    }
}
