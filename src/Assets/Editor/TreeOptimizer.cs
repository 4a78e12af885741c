/*
 * Ticking optimize destroys child 0's first child when this object's name contains "Tree", then
 * removes this component in either case, so it acts once per object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeOptimizer : MonoBehaviour
{

    [SerializeField] private bool optimize;

    private void Update()
    {
        if (optimize)
        {
            optimize = false;

            Optimize();
        }
    }

    private void Optimize()
    {
        if (!transform.gameObject.name.Contains("Tree") || transform.GetChild(0).childCount == 0)
        {
            DestroyImmediate(this);
            return;
        }
         
        DestroyImmediate(transform.GetChild(0).GetChild(0).gameObject);

        DestroyImmediate(this);
    }
}
