/*
 * Finds a route on a grid from the object's current position to a stored target and returns it as
 * a list of points. SetTarget stores the target, then GetTargetPath runs a uniform-cost search
 * over half-unit steps (RunDijkstra), which fills the shared came_from and cost_so_far maps.
 * reconstruct_path then walks came_from back from the target into currentPath. GetNeighbors
 * supplies the four adjacent points and marks each one blocked when short 2D raycasts toward it
 * hit a collider, unless ignoreCollision is set. A second search, RunAStarSearch, steps whole
 * units with a distance heuristic and no collision checks, and ends with the same path
 * reconstruction.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Priority_Queue;

public class AIPathController : MonoBehaviour
{
    /// <summary>
    /// Goal of the next search; it stays between calls, so GetTargetPath searches toward whatever
    /// SetTarget last stored, or the Inspector value if SetTarget was never called.
    /// </summary>
    [SerializeField]
    private Vector2 target;
    /// <summary>
    /// When true, GetNeighbors casts no rays and every neighbor counts as open.
    /// </summary>
    public bool ignoreCollision;

    //Path Finding
    Dictionary<Vector2, Vector2> came_from;
    /// <summary>
    /// Best known cost to each visited point; it is rebuilt at the start of each search and read
    /// with came_from by reconstruct_path.
    /// </summary>
    Dictionary<Vector2, int> cost_so_far;
    /// <summary>
    /// Target-to-start list written by reconstruct_path; GetTargetPath reverses it in place before
    /// returning it.
    /// </summary>
    List<Vector2> currentPath;

    /// <summary>
    /// Straight-line distance rounded to an int, e.g. from (0,0) to (3,4) gives 5.
    /// </summary>
    private int heuristic(Vector2 pos1, Vector2 pos2)
    {
        return Mathf.RoundToInt(Vector2.Distance(pos1, pos2));
    }

    /// <summary>
    /// Searches on whole-unit steps from the exact, unrounded position, so the target counts as
    /// reached only if it equals a visited point exactly.
    /// </summary>
    private void RunAStarSearch()
    {
        SimplePriorityQueue<Vector2, int> frontier = new SimplePriorityQueue<Vector2, int>();
        Vector2 position = new Vector2(transform.position.x, transform.position.y);
        Vector2 _target = new Vector2(target.x, target.y);
        came_from = new Dictionary<Vector2, Vector2>();
        cost_so_far = new Dictionary<Vector2, int>();

        frontier.Enqueue(position, 0);
        came_from.Add(position, position);
        cost_so_far.Add(position, 0);
        while (frontier.Count > 0)
        {
            Vector2 current = frontier.Dequeue();
            if (current == _target)
                break;
            
            // Four axis neighbors one unit away; no collision is checked here.
            Vector2[] neighbors = new Vector2[4];
            neighbors[0] = new Vector2(current.x + 1, current.y);
            neighbors[1] = new Vector2(current.x , current.y + 1);
            neighbors[2] = new Vector2(current.x - 1, current.y);
            neighbors[3] = new Vector2(current.x , current.y - 1);

            foreach (Vector2 n in neighbors)
            {
                // Each unit step adds Mathf.RoundToInt(1) = 1 to the cost.
                int new_cost = cost_so_far[current] + Mathf.RoundToInt(Vector2.Distance(current, n));
                if (!cost_so_far.ContainsKey(n) || new_cost < cost_so_far[n])
                {
                    cost_so_far.Add(n, new_cost);
                    // Adding the heuristic distance to the target makes points nearer the goal
                    // come out of the queue first.
                    int priority = new_cost + heuristic(_target, n);
                    frontier.Enqueue(n, priority);
                    came_from.Add(n, current);
                }
            }
        }
        reconstruct_path(position);
    }

    public void SetTarget(Vector2 t)
    {
        target = t;
    }

    /// <summary>
    /// Runs a fresh search on each call and returns the points in walking order, with the target
    /// last and the starting point left out; a target equal to the start, or one never added to
    /// came_from, gives an empty list.
    /// </summary>
    public List<Vector2> GetTargetPath()
    {
        RunDijkstra();
        // reconstruct_path collects points from the target back toward the start, so reversing
        // them gives walking order.
        currentPath.Reverse();
        return currentPath;
    }

    /// <summary>
    /// Uniform-cost search on a half-unit grid; the queue priority is the cost alone, with no
    /// heuristic.
    /// </summary>
    private void RunDijkstra()
    {
        SimplePriorityQueue<Vector2, int> frontier = new SimplePriorityQueue<Vector2, int>();
        // Start and target are rounded to whole numbers, so both lie on the half-unit grid reached
        // by 0.5 steps from the start; e.g. a dog at (3.4, -1.6) searches from (3, -2).
        Vector2 position = new Vector2(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
        Vector2 _target = new Vector2(Mathf.RoundToInt(target.x), Mathf.RoundToInt(target.y));
        came_from = new Dictionary<Vector2, Vector2>();
        cost_so_far = new Dictionary<Vector2, int>();

        frontier.Enqueue(position, 0);
        came_from.Add(position, position);
        cost_so_far.Add(position, 0);
        // The loop also stops once 200 or more points are waiting in the frontier, which bounds
        // the work per call; the target may then be missing from came_from.
        int sizeLimit = 200;
        while (frontier.Count > 0 && frontier.Count < sizeLimit)
        {
            Vector2 current = frontier.Dequeue();
            if (current == _target)
                break;

            Dictionary<Vector2, bool> neighbors= GetNeighbors(current);
            foreach (KeyValuePair<Vector2, bool> n in neighbors)
            {
                // A half-unit step costs Mathf.RoundToInt(0.5), which rounds to the even number 0,
                // so open steps add nothing to the cost.
                int new_cost = cost_so_far[current] + Mathf.RoundToInt(Vector2.Distance(current, n.Key));
                // A blocked neighbor gets a flat cost of 5000 in place of the running total, which
                // puts it behind open points in the queue but does not exclude it.
                if (n.Value)
                {
                    new_cost = 5000;
                }
                if (!cost_so_far.ContainsKey(n.Key) || new_cost < cost_so_far[n.Key])
                {
                    // Updating instead of adding lets a point that was already seen take a cheaper
                    // cost and parent without a duplicate-key error.
                    if (!cost_so_far.ContainsKey(n.Key))
                        cost_so_far.Add(n.Key, new_cost);
                    else
                        cost_so_far[n.Key] = new_cost;
                    int priority = new_cost;
                    frontier.Enqueue(n.Key, priority);
                    if (!came_from.ContainsKey(n.Key))
                        came_from.Add(n.Key, current);
                    else
                        came_from[n.Key] = current;
                }
            }
        }
        reconstruct_path(position);
    }

    private void reconstruct_path(Vector2 start)
    {
        // Follows came_from from the rounded target back toward start and stops when start is
        // reached or a point has no recorded parent; start itself is never added.
        Vector2 current = new Vector2(Mathf.RoundToInt(target.x), Mathf.RoundToInt(target.y));
        List<Vector2> path = new List<Vector2>();
        while (current != start && came_from.ContainsKey(current))
        {
            path.Add(current);
            current = came_from[current];
        }

        currentPath = path;
    }

    /// <summary>
    /// Returns the four points half a unit away (right, up, left, down), each mapped to true when a
    /// collider lies in that direction.
    /// </summary>
    private Dictionary<Vector2, bool> GetNeighbors(Vector2 current)
    {
        Dictionary<Vector2, bool> neigbors = new Dictionary<Vector2, bool>();
        float direction = 0.5f;
        Vector2 pos = new Vector2(current.x + direction, current.y);
        neigbors.Add(pos, false);
        if (!ignoreCollision)
        {
            // Casts two parallel rays of length 0.5, offset by -0.25 and 0 across the direction of
            // travel, because the loop stops before 0.25; one hit is enough to mark the neighbor.
            for (float i = -0.25f; i < 0.25f; i += 0.25f)
            {
                RaycastHit2D raycast = Physics2D.Raycast(new Vector2(current.x, current.y + i), Vector2.right, direction);
                if (raycast)
                {
                    neigbors[pos] = true;
                    break;
                }
            }
        }

        pos = new Vector2(current.x, current.y + direction);
        neigbors.Add(pos, false);
        if (!ignoreCollision)
        {
            for (float i = -0.25f; i < 0.25f; i += 0.25f)
            {
                RaycastHit2D raycast = Physics2D.Raycast(new Vector2(current.x + i, current.y), Vector2.up, direction);
                if (raycast)
                {
                    neigbors[pos] = true;
                    break;
                }
            }
        }

        pos = new Vector2(current.x - direction, current.y);
        neigbors.Add(pos, false);
        if (!ignoreCollision)
        {
            for (float i = -0.25f; i < 0.25f; i += 0.25f)
            {
                RaycastHit2D raycast = Physics2D.Raycast(new Vector2(current.x, current.y + i), Vector2.left, direction);
                if (raycast)
                {
                    neigbors[pos] = true;
                    break;
                }
            }
        }

        pos = new Vector2(current.x, current.y - direction);
        neigbors.Add(pos, false);
        if (!ignoreCollision)
        {
            for (float i = -0.25f; i < 0.25f; i += 0.25f)
            {
                RaycastHit2D raycast = Physics2D.Raycast(new Vector2(current.x + i, current.y), Vector2.down, direction);
                if (raycast)
                {
                    neigbors[pos] = true;
                    break;
                }
            }
        }
        return neigbors;
    }
}
