/*
 * While the player is in the trigger, this sets their local y by linear interpolation along z, or
 * along x when useXAxis is set, between the end and start values. On exit it snaps y to the height
 * of the nearer end. With useStepsAsReferences, the z range is read from the first and last child
 * at Start.
 */
using UnityEngine;

public class StairsController : MonoBehaviour {
    [SerializeField]
    float startZ, endZ, startY, endY, startX, endX;
    [SerializeField]
    bool useXAxis, useStepsAsReferences;
    private void Start()
    {
        if (useStepsAsReferences)
        {
            startZ = transform.GetChild(0).transform.position.z - 0.2f;
            endZ = transform.GetChild(transform.childCount - 1).transform.position.z;
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            if (!useXAxis)
            {
                // a is 1 at startZ and 0 at endZ. For example, with start 0, end 4 and player z 1,
                // a = 0.75 and y = Lerp(endY, startY, 0.75). Mathf.Lerp clamps a, so beyond either
                // end y stays at that end's value.
                float a = (Player2_5D.player.transform.localPosition.z - endZ) / (startZ - endZ);
                float y = Mathf.Lerp(endY, startY, a);
                Player2_5D.player.transform.localPosition = new Vector3(Player2_5D.player.transform.localPosition.x, y, Player2_5D.player.transform.localPosition.z);
            }
            else
            {
                float a = (Player2_5D.player.transform.localPosition.x - endX) / (startX - endX);
                float y = Mathf.Lerp(endY, startY, a);
                Player2_5D.player.transform.localPosition = new Vector3(Player2_5D.player.transform.localPosition.x, y, Player2_5D.player.transform.localPosition.z);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            float a = useXAxis
                ? (Player2_5D.player.transform.localPosition.x - endX) / (startX - endX)
                : (Player2_5D.player.transform.localPosition.z - endZ) / (startZ - endZ);
            float y = a < 0.5f ? endY : startY;
            Player2_5D.player.transform.localPosition = new Vector3(Player2_5D.player.transform.localPosition.x, y, Player2_5D.player.transform.localPosition.z);
        }
    }
}
