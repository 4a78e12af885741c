/*
 * Ticking fix restacks the direct children in sibling order, setting local z to 0, zOffset,
 * 2·zOffset and so on while keeping x and y; zOffset 0.1 gives 0, 0.1, 0.2.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeRowFixer : MonoBehaviour
{

    [SerializeField] private float zOffset;
    [SerializeField] private bool fix;

    void Update()
    {
        if(fix)
        {
            fix = false;

            float z = 0;

            foreach (Transform tree in transform)
            {
                tree.transform.localPosition = new Vector3(tree.transform.localPosition.x, tree.transform.localPosition.y, z);

                z += zOffset;
            }
        }
    }
}
