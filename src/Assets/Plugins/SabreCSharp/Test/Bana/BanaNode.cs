/*
 * Holds the walk direction the path controller uses while heading to this waypoint.
 */
using UnityEngine;

public class BanaNode : MonoBehaviour
{
    public enum Direction { RIGHT, LEFT, UP, DOWN};
    [SerializeField] private Direction newNodeDir;
    
    public Direction GetDirection()
    {
        return newNodeDir;
    }
}
