/*
 * Walks an enemy along the child nodes of pathController in a loop, turning its animator and
 * vision box to match each node's direction. On every enable it resets: the enemy is placed on the
 * first node, or back at the position it had on its first enable when there are no nodes, and it
 * heads for the second node. Update then moves it a step per frame and switches target on arrival.
 * SetDirection serves both the reset and the per-node turns, and the rounding helpers give the
 * arrival check and the stored target two-decimal positions.
 */
using UnityEngine;

// This script creates a back and forth pattern.

public class EnemyWander : MonoBehaviour
{
    [SerializeField] private Transform pathController;
    [SerializeField] private float walkSpeed;
    [SerializeField] private Transform visionBox;

    /// <summary>
    /// Public, so it can be set in the Inspector; with no path nodes it is the idle direction
    /// shown, otherwise it holds the direction last applied.
    /// </summary>
    public EnemyPathNode.Direction currentDir;
    /// <summary>
    /// Guards the one-time capture of startPos, so later enables return to the first-seen spot
    /// rather than to where the enemy was disabled.
    /// </summary>
    private bool setup = false;
    private int currentPathIndex = 0;
    private Vector3 targetPos;
    private Vector3 startPos;

    private void OnEnable()
    {
        if(setup == false)
        {
            startPos = transform.position;
            setup = true;
        }

        visionBox.gameObject.SetActive(true);
        visionBox.transform.GetChild(0).gameObject.SetActive(true);
        currentPathIndex = 0;
        transform.position = startPos;
        if(pathController.childCount > 0)
        {
            transform.position = pathController.GetChild(0).transform.position;
            // The first node's direction is applied with moving true, so the walk trigger and the
            // vision rotation are both set at once.
            SetDirection(pathController.GetChild(0).GetComponent<EnemyPathNode>().newDir, true);
            // Targets the second node, so a path with nodes is expected to hold at least two.
            targetPos = roundedVec(pathController.GetChild(1).transform.position);
        }
        else
        {
            // Without nodes the enemy stays put and only the idle trigger for currentDir is set;
            // the vision box keeps its rotation.
            SetDirection(currentDir, false);
        }

        if(GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().Stop();
        }
        Invoke("SetHit", 0.5f);
    }

    private void SetHit()
    {
        if(GetComponent<EnemyChaser>() != null)
            GetComponent<EnemyChaser>().SetHit();
    }

    private void Update()
    {
        if(pathController.childCount > 0)
        {
            FollowPath();
        }
    }

    private void FollowPath()
    {
        // MoveTowards does not overshoot, so the enemy ends exactly on targetPos, which is already
        // rounded.
        transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * walkSpeed);

        // Comparing positions rounded to two decimals lets the arrival test pass within about half
        // a hundredth of a unit.
        if (roundedVec(transform.position) == (roundedVec(targetPos)))
        {
            GetNextNode();
        }
    }

    private void GetNextNode()
    {
        // Applies the direction stored on the node at the current index, then advances with
        // wraparound. With three nodes, the first arrival at node 1 applies node 0 and retargets
        // node 1. The next frame applies node 1 and targets node 2, then node 2 is applied on
        // leaving for node 0, so each node's direction is used as the enemy leaves it.
        SetDirection(pathController.GetChild(currentPathIndex).GetComponent<EnemyPathNode>().newDir);
        currentPathIndex++;
        if (currentPathIndex >= pathController.childCount)
        {
            currentPathIndex = 0;
        }
        targetPos = roundedVec(pathController.GetChild(currentPathIndex).transform.position);
    }


    /// <summary>
    /// Trigger names are the object's lower-cased name plus a suffix, so an object named Guard
    /// fires guard_walkb. Moving picks a walk trigger and turns the vision box; otherwise an idle
    /// trigger is set with no turn. Only the walk triggers are cleared first.
    /// </summary>
    private void SetDirection(EnemyPathNode.Direction dir, bool moving = true)
    {
        // Reset all triggers
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkb");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkf");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkr");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkl");

        currentDir = dir;

        switch (dir)
        {
            case EnemyPathNode.Direction.BACK:
                if (!moving)
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idleb");
                else
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkb");
                    // Vision box yaw follows the facing: BACK 180, FORWARD 0, RIGHT 90, LEFT -90
                    // degrees.
                    visionBox.transform.localEulerAngles = new Vector3(0, 180, 0);
                }

                break;
            case EnemyPathNode.Direction.FORWARD:
                if (!moving)
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlef");
                else
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkf");
                    visionBox.transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                break;
            case EnemyPathNode.Direction.RIGHT:
                if (!moving)
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idler");
                else
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkr");
                    visionBox.transform.localEulerAngles = new Vector3(0, 90, 0);
                }

                break;
            case EnemyPathNode.Direction.LEFT:
                if (!moving)
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlel");
                else
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");
                    visionBox.transform.localEulerAngles = new Vector3(0, -90, 0);
                }
                break;
        }
    }

    private float rounded(float num)
    {
        // Rounds to two decimals: 1.236 becomes 123.6, rounds to 124, and returns 1.24.
        return Mathf.Round(num * 100)/100;
    }

    private Vector3 roundedVec(Vector3 vec)
    {
        return new Vector3(rounded(vec.x), rounded(vec.y), rounded(vec.z));
    }
}
