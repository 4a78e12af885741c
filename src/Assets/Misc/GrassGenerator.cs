/*
 * Scatters grass and tree sprites at random points inside a rectangle in the editor, driven by
 * three inspector toggles that Update runs once and then resets. Children 0 and 1 of this object
 * mark the rectangle's corners, and child 2 holds the spawned foliage. Generate clears the old
 * foliage, spawns new pieces and hides any piece too close to another. Clean then deletes the
 * hidden pieces and restyles what remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class GrassGenerator : MonoBehaviour
{
    //GENERATION
    [SerializeField]
    private bool generate, clear, clean;
    private Transform TopLeft, BottomRight, FoliageParent;
    [SerializeField]
    private int foliageAmount;


    [SerializeField]
    private GameObject grassPrefab;
    [SerializeField]
    private Sprite[] grassSprites;

    [SerializeField]
    private GameObject treePrefab;
    [SerializeField]
    private Sprite[] treeSprites;

    [SerializeField]
    private int treeSpawnPercent;

    Vector3 tlPos, brPos;

    void Start() {
        FoliageParent = transform.GetChild(2);
    }

    void Update()
    {
        if(generate) {
            Generate();
            generate = false;
        }

        if(clear) {
            Clear();
            clear = false;
        }

        if(clean) {
            Clean();
            clean = false;
        }
    }

    void Clean() {
        // The children are copied to a list first because destroying them while iterating the
        // Transform directly would change the sequence being walked.
        foreach(Transform trans in ((IEnumerable)FoliageParent).Cast<Transform>().ToList()) {
            if(!trans.gameObject.activeSelf) {
                DestroyImmediate(trans.gameObject);
            }
        }

        foreach (Transform trans in FoliageParent) {
            trans.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.85f);
            trans.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
            trans.GetComponent<SpriteRenderer>().sortingOrder = -500;
        }
    }

    void Clear() {
        List<Transform> trans = ((IEnumerable)FoliageParent.transform).Cast<Transform>().ToList();
        foreach (Transform transObj in trans) {
            DestroyImmediate(transObj.gameObject);
        }
    }

    void Generate() {
        print("GENERATE");
        TopLeft = transform.GetChild(0);
        BottomRight = transform.GetChild(1);
        FoliageParent = transform.GetChild(2);
        Clear();
        for (int i = 0; i < foliageAmount; i++) {
            float xValue = Random.Range(TopLeft.transform.position.x, BottomRight.transform.position.x);
            float yValue = Random.Range(TopLeft.transform.position.y, BottomRight.transform.position.y);

            Vector3 spawnPos = new Vector3(xValue, yValue, 1f);
            // Integer Random.Range excludes its upper bound, so a tree is chosen with chance 1 in
            // (treeSpawnPercent - 1); for example, 10 gives 1 in 9, and 2 makes every spawn a
            // tree.
            if(Random.Range(1, treeSpawnPercent) != 1) {
                GameObject grass = Instantiate(grassPrefab, spawnPos, Quaternion.identity, FoliageParent);
                grass.GetComponent<SpriteRenderer>().sprite = grassSprites[Random.Range(0, grassSprites.Length)];
                grass.GetComponent<SpriteRenderer>().sortingOrder = -5;
            }
            else {
                GameObject tree = Instantiate(treePrefab, spawnPos, Quaternion.identity, FoliageParent);
                tree.GetComponent<SpriteRenderer>().sprite = treeSprites[Random.Range(0, treeSprites.Length)];
            }
        }


        foreach (Transform transA in FoliageParent) {
            foreach (Transform transB in FoliageParent) {
                // Deactivated children stay in both loops, so when B later becomes transA it hides
                // A as well; both members of a close pair end up hidden and are removed by Clean.
                if (!transB.Equals(transA) && Vector2.Distance(transA.position, transB.position) < 0.15f && gameObject.activeInHierarchy) {
                    transB.gameObject.SetActive(false);
                }
            }
        }

        Clean();
    }
}
