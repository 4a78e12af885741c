/*
 * Builds enemy paths in the editor. Ticking addNode in the inspector adds one child node named
 * "PathNode_" plus the current child count, for example PathNode_3 when three already exist. It
 * starts at the last node's position, or at the controller's own position when there are none, and
 * carries the chosen direction. The flag is cleared right away, so each tick adds exactly one
 * node.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EnemyPathController : MonoBehaviour {

    [SerializeField]
    EnemyPathNode.Direction newDir;

    [SerializeField]
    bool addNode;
    void Update () {
        if (addNode)
        {
            CreateNode();
            addNode = false;
        }
    }

    void CreateNode()
    {
        GameObject newPathNode = new GameObject("PathNode_" + transform.childCount);
        if (transform.childCount > 0)
        {
            newPathNode.transform.position = transform.GetChild(transform.childCount - 1).transform.position;
        }
        else
        {
            newPathNode.transform.position = transform.position;
        }
        newPathNode.transform.parent = transform;
        newPathNode.AddComponent<EnemyPathNode>();
        newPathNode.GetComponent<EnemyPathNode>().newDir = newDir;
    }
}
