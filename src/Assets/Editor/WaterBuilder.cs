/*
 * Lays out a water edge in the editor one piece at a time: the three build actions read this
 * object's last child and append a flat piece, an inside corner or an outside corner placed and
 * rotated relative to it. The case is chosen by whether the last child's name contains FLAT,
 * INSIDE or OUTSIDE and by its local yaw snapped to 0, 90, 180 or 270. Every offset is the yaw-0
 * offset rotated by that yaw, so changing one case means changing its three siblings to match. New
 * pieces are named so that later steps recognise them, and the chain needs a first child placed by
 * hand. Other actions delete the last piece and switch on fill sprites under outside corners.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterBuilder : MonoBehaviour
{

    /// <summary>
    /// These are inspector tick boxes; Update acts on each one once and clears it, so they behave
    /// as buttons.
    /// </summary>
    [SerializeField] private bool expand;
    [SerializeField] private bool turnLeft;
    [SerializeField] private bool turnRight;
    [SerializeField] private bool deleteLast;

    /// <summary>
    /// These are the prefabs spawned by Expand, TurnLeft and TurnRight respectively; outside
    /// corners need a first child with a SpriteRenderer for fill to work.
    /// </summary>
    [SerializeField] private GameObject flatWaterPrefab;
    [SerializeField] private GameObject insideCornerPrefab;
    [SerializeField] private GameObject outsideCornerPrefab;

    [SerializeField] private Sprite waterFill;
    [SerializeField] private bool fill;

    /// <summary>
    /// Distance between consecutive flat pieces along their heading; it is not serialized, so the
    /// inspector cannot change it.
    /// </summary>
    private float flatBuildOffset = 1.75f;

    /// <summary>
    /// Compares yaw with wrap-around: DeltaAngle gives the shortest signed difference, so a y of
    /// 359.5 matches 0, and a piece set to -90 (read back as 270) matches 270. A yaw more than 1
    /// degree from all four angles matches no branch, and the action then does nothing.
    /// </summary>
    private static bool IsYaw(Transform t, float angle)
    {
        return Mathf.Abs(Mathf.DeltaAngle(t.localEulerAngles.y, angle)) < 1f;
    }

    private void Update()
    {
        // Each flag clears itself and runs once; when several are ticked together they run in the
        // order fill, delete, expand, right, left, and each later one sees the last child left by
        // the earlier ones.
        if(fill)
        {
            fill = false;

            // turn on the fill images
            foreach (Transform t in transform)
            {
                // Only children named OUTSIDE are changed: the SpriteRenderer on their first child
                // gets the waterFill sprite and is switched on.
                if (t.gameObject.name.Contains("OUTSIDE"))
                {
                    t.GetChild(0).GetComponent<SpriteRenderer>().sprite = waterFill;
                    t.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }

        if(deleteLast)
        {
            // Removes the newest piece so that the next action builds from the one before it; this
            // needs at least one child.
            DestroyImmediate(transform.GetChild(transform.childCount - 1).gameObject);
            deleteLast = false;
        }

        if(expand)
        {
            expand = false;
            Expand();
        }

        if (turnRight)
        {
            turnRight = false;
            TurnRight();
        }

        if(turnLeft)
        {
            turnLeft = false;
            TurnLeft();
        }
    }

    /// <summary>
    /// Appends a flat piece after the last child. After a flat piece it copies that piece's
    /// rotation and scale and steps flatBuildOffset along its heading; after a corner it uses the
    /// corner's own offset and sets the rotation directly, keeping the prefab's scale.
    /// </summary>
    private void Expand()
    {
        // FLAT is tested first, so branch order only matters if a name holds more than one
        // keyword.
        Transform lastObj = transform.GetChild(transform.childCount - 1);

        if(lastObj.name.Contains("FLAT"))
        {
            // The heading of a flat piece is +x at yaw 0, -z at 90, +z at 270 and -x at 180; a
            // flat at local (3, 0, 0) with yaw 0 yields one at (4.75, 0, 0).
            if(IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(flatBuildOffset, 0, 0);
                newObj.transform.localEulerAngles = lastObj.localEulerAngles;
                newObj.transform.localScale = lastObj.localScale;
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition - new Vector3(0, 0, flatBuildOffset);
                newObj.transform.localEulerAngles = lastObj.localEulerAngles;
                newObj.transform.localScale = lastObj.localScale;
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                // At yaw 270 the step is along +z, so a flat at (0, 0, 2) yields one at (0, 0,
                // 3.75).
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0, 0, flatBuildOffset);
                newObj.transform.localEulerAngles = lastObj.localEulerAngles;
                newObj.transform.localScale = lastObj.localScale;
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition - new Vector3(flatBuildOffset, 0, 0);
                newObj.transform.localEulerAngles = lastObj.localEulerAngles;
                newObj.transform.localScale = lastObj.localScale;
                newObj.name = "FLAT WATER";
            }
        }
        else if(lastObj.name.Contains("INSIDE"))
        {
            // After an inside corner the new flat keeps the corner's yaw (written as -90 for 270)
            // and is placed 1.45 along it, so a corner at yaw 90 and local (0, 0, 5) yields a flat
            // at (0, 0, 3.55).
            if (IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(1.45f, 0, 0);
                // Corner cases set the full rotation with x at 90, so only the y value differs
                // between them.
                newObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0, 0, -1.45f);
                newObj.transform.localEulerAngles = new Vector3(90, 90, 0);
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0, 0, 1.45f);
                newObj.transform.localEulerAngles = new Vector3(90, -90, 0);
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-1.45f, 0, 0);
                newObj.transform.localEulerAngles = new Vector3(90, 180, 0);
                newObj.name = "FLAT WATER";
            }
        }
        else if(lastObj.name.Contains("OUTSIDE"))
        {
            // After an outside corner the new flat is turned 180 degrees from the corner, so
            // corner yaw 90 gives flat -90. The yaw-0 offset (-1.625, 0, 0.6) rotates with the
            // corner and becomes (0.6, 0, 1.625) at yaw 90.
            if (IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-1.625f, 0, 0.6f);
                newObj.transform.localEulerAngles = new Vector3(90, 180, 0);
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0.6f, 0, 1.625f);
                newObj.transform.localEulerAngles = new Vector3(90, -90, 0);
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-0.6f, 0, -1.625f);
                newObj.transform.localEulerAngles = new Vector3(90, 90, 0);
                newObj.name = "FLAT WATER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(flatWaterPrefab, transform);
                // A corner at yaw 180 gives a flat at yaw 0.
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(1.625f, 0, -0.6f);
                newObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                newObj.name = "FLAT WATER";
            }
        }
    }

    /// <summary>
    /// Appends an inside corner after the last child. From a flat piece or an inside corner, the
    /// new corner's yaw is the old yaw minus 90; from an outside corner it is the old yaw plus 90.
    /// Only the offsets differ between the three branches.
    /// </summary>
    private void TurnLeft()
    {
        Transform lastObj = transform.GetChild(transform.childCount - 1).transform;

        if (lastObj.name.Contains("FLAT"))
        {
            if (IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                // From a flat at yaw 0, the corner lands 2.175 ahead in x and 0.675 to the side in
                // z, with yaw 270. The 90, 270 and 180 cases use the same two numbers rotated, for
                // example (0.675, 0, -2.175) at yaw 90.
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(2.175f, 0, .675f);
                newObj.transform.localEulerAngles = new Vector3(90, 270, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0.675f, 0, -2.175f);
                newObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-0.675f, 0, 2.175f);
                newObj.transform.localEulerAngles = new Vector3(90, 180, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-2.175f, 0, -0.675f);
                newObj.transform.localEulerAngles = new Vector3(90, 90, 0);
                newObj.name = "INSIDE CORNER";
            }
        }
        else if (lastObj.name.Contains("INSIDE"))
        {
            if (IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                // From an inside corner the forward step is 1.875 instead of 2.175, while the side
                // offset stays 0.675.
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(1.875f, 0, .675f);
                newObj.transform.localEulerAngles = new Vector3(90, -90, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0.675f, 0, -1.875f);
                newObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-0.675f, 0, 1.875f);
                newObj.transform.localEulerAngles = new Vector3(90, 180, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-1.875f, 0, -0.675f);
                newObj.transform.localEulerAngles = new Vector3(90, 90, 0);
                newObj.name = "INSIDE CORNER";
            }
        }
        else if (lastObj.name.Contains("OUTSIDE"))
        {
            if (IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                // From an outside corner the yaw-0 offset is (-2.05, 0, -0.075) and the yaw turns
                // the other way: 0 to 90, 90 to 180, 270 to 0 and 180 to -90.
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-2.05f, 0, -0.075f);
                newObj.transform.localEulerAngles = new Vector3(90, 90, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-0.075f, 0, 2.05f);
                newObj.transform.localEulerAngles = new Vector3(90, 180, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0.075f, 0, -2.05f);
                newObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                newObj.name = "INSIDE CORNER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(insideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(2.05f, 0, .075f);
                newObj.transform.localEulerAngles = new Vector3(90, -90, 0);
                newObj.name = "INSIDE CORNER";
            }
        }
    }

    /// <summary>
    /// Appends an outside corner after the last child, using the same yaw rule as TurnLeft: minus
    /// 90 from a flat piece or inside corner, plus 90 from an outside corner. A piece whose name or
    /// yaw matches no branch gets nothing appended.
    /// </summary>
    private void TurnRight()
    {
        Transform lastObj = transform.GetChild(transform.childCount - 1).transform;

        if (lastObj.name.Contains("FLAT"))
        {
            if (IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                // From a flat at yaw 0 the corner is offset (2.425, 0, -0.25) with yaw -90, so a
                // flat at local (0, 0, 0) gives a corner at (2.425, 0, -0.25); at yaw 180 the same
                // offset becomes (-2.425, 0, 0.25).
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(2.425f, 0, -0.25f);
                newObj.transform.localEulerAngles = new Vector3(90, -90, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-0.25f, 0, -2.425f);
                newObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                // -180 is the same heading as 180, so IsYaw(lastObj, 180) matches this piece on
                // the next step.
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0.25f, 0, 2.425f);
                newObj.transform.localEulerAngles = new Vector3(90, -180, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-2.425f, 0, 0.25f);
                newObj.transform.localEulerAngles = new Vector3(90, 90, 0);
                newObj.name = "OUTSIDE CORNER";
            }
        }
        else if (lastObj.name.Contains("INSIDE"))
        {
            if (IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                // From an inside corner the forward step shortens to 2.125, while the side offset
                // stays 0.25.
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(2.125f, 0, -0.25f);
                newObj.transform.localEulerAngles = new Vector3(90, -90, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-0.25f, 0, -2.125f);
                newObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0.25f, 0, 2.125f);
                newObj.transform.localEulerAngles = new Vector3(90, 180, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-2.125f, 0, 0.25f);
                newObj.transform.localEulerAngles = new Vector3(90, 90, 0);
                newObj.name = "OUTSIDE CORNER";
            }
        }
        else if (lastObj.name.Contains("OUTSIDE"))
        {
            if (IsYaw(lastObj, 0))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                // From an outside corner the yaw-0 offset is (-2.3, 0, 0.85), rotated with the
                // corner's yaw like every other case, which gives (0.85, 0, 2.3) at yaw 90.
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-2.3f, 0, 0.85f);
                newObj.transform.localEulerAngles = new Vector3(90, 90, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 90))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(0.85f, 0, 2.3f);
                newObj.transform.localEulerAngles = new Vector3(90, 180, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 270))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(-0.85f, 0, -2.3f);
                newObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                newObj.name = "OUTSIDE CORNER";
            }
            else if (IsYaw(lastObj, 180))
            {
                // build new prefab and position
                GameObject newObj = Instantiate(outsideCornerPrefab, transform);
                newObj.transform.localPosition = lastObj.localPosition + new Vector3(2.3f, 0, -0.85f);
                newObj.transform.localEulerAngles = new Vector3(90, -90, 0);
                newObj.name = "OUTSIDE CORNER";
            }
        }
    }
}
