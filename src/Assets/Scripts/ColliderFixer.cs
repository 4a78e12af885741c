/*
 * Edit-mode tool: ticking update or addCollider in the Inspector runs a one-shot pass over every
 * active SpriteRenderer showing targetSprite. The pass copies srcCollider's center and size onto a
 * BoxCollider on each match, then clears the flag. FindObjectsOfType skips inactive objects.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
public class ColliderFixer : MonoBehaviour
{
    [SerializeField]
    BoxCollider srcCollider;

    [SerializeField]
    Sprite targetSprite;

    [SerializeField]
    bool  update;

    [SerializeField]
    bool addCollider;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (update)
        {
            UpdateAll();

            update = false;
        }

        if (addCollider)
        {
            AddCollider();

            addCollider = false;
        }
    }

    void AddCollider()
    {
        // Adds a new BoxCollider each time, so a renderer that already has one gains another.
        SpriteRenderer[] renderers = FindObjectsOfType<SpriteRenderer>();

        foreach (SpriteRenderer r in renderers) {
            if (r.sprite == targetSprite)
            {
                BoxCollider c = r.gameObject.AddComponent<BoxCollider>();

                c.center = srcCollider.center;
                c.size = srcCollider.size;
            }
        }
    }

    void UpdateAll()
    {
        SpriteRenderer[] renderers = FindObjectsOfType<SpriteRenderer>();

        foreach (SpriteRenderer r in renderers)
        {
            if (r.sprite == targetSprite)
            {
                // Reuses an existing BoxCollider and adds one only when none exists, so repeated
                // runs don't stack colliders.
                if (r.GetComponent<BoxCollider>() == null)
                {
                    r.gameObject.AddComponent<BoxCollider>();
                }

                BoxCollider c = r.GetComponent<BoxCollider>();
                c.center = srcCollider.center;
                c.size = srcCollider.size;
            }
        }

    }
}
