/*
 * Waypoint marker; its direction sets the walk animation toward it.
 */
using UnityEngine;

public class RudyPathNode : MonoBehaviour
{
    public enum Direction
    {
        DOWN,
        UP,
        LEFT,
        RIGHT 
    }

    public Direction currentDirection;
}
