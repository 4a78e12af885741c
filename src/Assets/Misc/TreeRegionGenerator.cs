/*
 * Fills a polygon outlined by editor-placed points with rows of tree sprites, driven by inspector
 * toggles that Update runs once and then resets. Child 0's children are the outline points, child
 * 1 receives one EdgeCollider2D object per side, and child 2 receives the trees. Generate rebuilds
 * the edges to get the bounding box, then walks a jittered grid over it. A tree is destroyed when
 * a rightward ray from it crosses the boundary zero or two times. The layer toggles shift every
 * tree's order by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


[ExecuteInEditMode]
public class TreeRegionGenerator : MonoBehaviour
{
    private bool generateEdges;
    [SerializeField]
    private bool generate, clear, clearEdges;
    [SerializeField]
    private bool increaseLayerOffset, decreaseLayerOffset;
    [SerializeField]
    private float xOffset, yOffset;
    [SerializeField]
    private GameObject treePrefab;
    [SerializeField]
    private Transform treeParent;
    [SerializeField]
    private Sprite[] treeSprites;
    private Vector2 topLeft;

    private Vector2 bottomRight;
    [SerializeField]
    private float amount, xRandMax, yRandMax;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame    
    void Update()
    {
        if(generateEdges) {
            GenerateEdges();
            generateEdges = false;
        }
        if(generate) {
            Generate();
            generate = false;
        }

        if(clear) {
            Clear();
            clear = false;
        }

        if(clearEdges) {
            ClearEdges();
            clearEdges = false;
        }

        if(decreaseLayerOffset) {
            DecreaseLayers();
            decreaseLayerOffset = false;
        }

        if(increaseLayerOffset) {
            IncreaseLayers();
            increaseLayerOffset = false;
        }
    }

    void DecreaseLayers() {
        foreach(Transform trans in treeParent) {
            SpriteRenderer rend = trans.GetComponent<SpriteRenderer>();
            rend.sortingOrder = rend.sortingOrder - 1;
        }
    }

    void IncreaseLayers() {
        foreach (Transform trans in treeParent) {
            SpriteRenderer rend = trans.GetComponent<SpriteRenderer>();
            rend.sortingOrder = rend.sortingOrder + 1;
        }
    }

    void GenerateEdges() {
        ClearEdges();
        Vector2[] edgePoints = new Vector2[transform.GetChild(0).childCount];
        // The bounds start from the first point, so at least one outline point is needed.
        float minX = transform.GetChild(0).GetChild(0).position.x, maxX = transform.GetChild(0).GetChild(0).position.x, minY = transform.GetChild(0).GetChild(0).position.y, maxY = transform.GetChild(0).GetChild(0).position.y;

        for (int i = 0; i < transform.GetChild(0).childCount; i++) {
            if(transform.GetChild(0).GetChild(i).position.x < minX) {
                minX = transform.GetChild(0).GetChild(i).position.x;
            }
            if(transform.GetChild(0).GetChild(i).position.x > maxX) {
                maxX = transform.GetChild(0).GetChild(i).position.x;
            }
            if(transform.GetChild(0).GetChild(i).position.y < minY) {
                minY = transform.GetChild(0).GetChild(i).position.y;
            }
            if (transform.GetChild(0).GetChild(i).position.y > maxY) {
                maxY = transform.GetChild(0).GetChild(i).position.y;
            }
            // Edges use local positions while the bounds use world positions. The edge objects sit
            // at local zero under child 1, so they match the points only when children 0 and 1
            // share a transform.
            edgePoints[i] = transform.GetChild(0).GetChild(i).localPosition;
        }

        topLeft = new Vector2(minX, maxY);
        bottomRight = new Vector2(maxX, minY);

        // Each point is joined to the next in child order: points A, B, C, D give A-B, B-C and
        // C-D, and the closing D-A side is added below.
        for(int i = 0; i < edgePoints.Length - 1; i++) {
            GameObject obj = new GameObject("Tree_Boundary");
            obj.transform.parent = transform.GetChild(1);
            obj.transform.localPosition = Vector3.zero;
            obj.AddComponent<EdgeCollider2D>();
            Vector2[] arrr = new Vector2[2];
            arrr[0] = edgePoints[i];
            arrr[1] = edgePoints[i + 1];
            obj.GetComponent<EdgeCollider2D>().points = arrr;
        }

        GameObject objj = new GameObject("Tree_Boundary");
        objj.transform.parent = transform.GetChild(1);
        objj.transform.localPosition = Vector3.zero;
        objj.AddComponent<EdgeCollider2D>();
        Vector2[] arr = new Vector2[2];
        arr[0] = edgePoints[0];
        arr[1] = edgePoints[edgePoints.Length - 1];
        objj.GetComponent<EdgeCollider2D>().points = arr;


    }

    void Generate() {
        GenerateEdges();
        Clear();
        int layerOffset = 0;

        // Rows go top to bottom in yOffset steps, so yOffset and xOffset must be positive for the
        // loops to end.
        for (float y = topLeft.y; y > bottomRight.y; y -= yOffset) {
            // Each row starts at a random shift of up to xRandMax from the left edge, and each
            // tree is lifted a random amount up to yRandMax.
            for(float x = topLeft.x + Random.Range(0f, xRandMax); x < bottomRight.x; x += xOffset) {
                GameObject tree = Instantiate(treePrefab, new Vector3(x, y + Random.Range(0f, yRandMax), 1), Quaternion.identity, transform.GetChild(2));
                tree.GetComponent<SpriteRenderer>().sortingOrder = layerOffset;
                // Integer Range(1, 10) gives 1 to 9, so about 2 trees in 9 use treeSprites[1]; the
                // array needs at least two entries.
                if(Random.Range(1, 10) <= 2) {
                    tree.GetComponent<SpriteRenderer>().sprite = treeSprites[1];
                }
                else {
                    tree.GetComponent<SpriteRenderer>().sprite = treeSprites[0];
                }
                RaycastHit2D[] hits = Physics2D.RaycastAll(tree.transform.position, Vector2.right);
                int edgeHits = 0;
                for (int i = 0; i < hits.Length; i++) {
                    if (hits[i].collider.name == "Tree_Boundary") {
                        edgeHits++;
                    }
                }
                // A point inside the outline usually crosses one side to its right. Zero crossings
                // means it lies outside, and two means it lies outside a concave notch, so those
                // trees are removed; other counts are kept.
                if (edgeHits == 0 || edgeHits == 2) {
                    DestroyImmediate(tree);
                }
            }
            // Lower rows get a higher sortingOrder, so they draw over the rows above them.
            layerOffset++;
        }
    }

    void ClearEdges() {
        List<Transform> trans = ((IEnumerable)transform.GetChild(1)).Cast<Transform>().ToList();
        foreach (Transform transObj in trans) {
            DestroyImmediate(transObj.gameObject);
        }
    }

    void Clear() {
        List<Transform> trans = ((IEnumerable)transform.GetChild(2)).Cast<Transform>().ToList();
        foreach (Transform transObj in trans) {
            DestroyImmediate(transObj.gameObject);
        }
    }
}
