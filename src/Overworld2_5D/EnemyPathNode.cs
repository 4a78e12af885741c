/*
 * Marks a path point and stores the direction that goes with it.
 */
using UnityEngine;

public class EnemyPathNode : MonoBehaviour {
    public enum Direction
    {
        FORWARD,
        BACK,
        LEFT,
        RIGHT
    }

    public Direction newDir;
}
