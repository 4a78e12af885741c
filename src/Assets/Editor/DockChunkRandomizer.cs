/*
 * Ticking generate rebuilds this object's children as a chain of randomly picked, randomly flipped
 * dock sprites grown from child 0, then moves this object's pivot onto the middle piece. Child 0
 * is the template and must exist: it is never destroyed, and its rotation is copied to every
 * piece.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class DockChunkRandomizer : MonoBehaviour
{

    [SerializeField] private Sprite[] sprites;
    [SerializeField] private bool generate;
    [SerializeField] private int count;
    [SerializeField] private float offset;

    private void Update()
    {
        if (generate)
        {
            generate = false;

            while (transform.childCount > 1)
            {
                DestroyImmediate(transform.GetChild(1).gameObject);
            }

            for (int i = 0; i < count; i++)
            {
                // Each piece steps offset units along the last child's up vector, so with offset 2
                // and count 3 the pieces land 2, 4 and 6 units from child 0.
                Vector3 pos = transform.GetChild(transform.childCount - 1).transform.position + (transform.GetChild(transform.childCount - 1).transform.up * offset);

                GameObject cur = new GameObject();
                cur.AddComponent<SpriteRenderer>();
                cur.name = "DockPiece";
                cur.GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
                cur.AddComponent<EnvironmentSpriteGrabber>();
                cur.transform.eulerAngles = transform.GetChild(0).transform.eulerAngles;
                cur.transform.position = pos;
                cur.transform.parent = transform;

                if (Random.Range(0, 2) == 0) cur.GetComponent<SpriteRenderer>().flipX = true;

                cur.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
                cur.GetComponent<SpriteRenderer>().sortingOrder = 6;
            }

            List<Transform> transforms = new List<Transform>();
            
            // Detaching and reparenting both keep world positions, so the parent can move onto the
            // middle child (index 2 of 5) without shifting any piece.
            while (transform.childCount > 0)
            {
                transforms.Add(transform.GetChild(0));
                transform.GetChild(0).parent = null;
            }
            
            transform.position = transforms[transforms.Count / 2].position;
            
            foreach (Transform t in transforms)
            {
                t.SetParent(transform);
            }
        }
    }
}
