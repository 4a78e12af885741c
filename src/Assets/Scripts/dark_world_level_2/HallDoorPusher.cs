/*
 * Slides this door along its local z up to twice when the player comes within 7.5 units: first to
 * firstZ, then to secondZ. Each slide eases from the current position over about 1.33 seconds.
 */
using UnityEngine;

public class HallDoorPusher : MonoBehaviour
{
    [SerializeField] private float firstZ, secondZ;
    private bool pushing;
    private int pushCount;
    private float nextZ, t;
    private Vector3 startPos;
    // Start is called before the first frame update
    void Start()
    {
        nextZ = firstZ;
    }

    // Update is called once per frame
    void Update()
    {
        // A push starts only when no push is running and fewer than two have happened, so a player
        // who is still near when the first ends triggers the second at once.
        if (Vector3.Distance(Player3D.player.transform.position, transform.position) < 7.5f && !pushing && pushCount < 2)
        {
            startPos = transform.localPosition;
            t = 0;
            pushCount++;
            pushing = true;
        }

        if (pushing)
        {
            transform.localPosition = Vector3.Lerp(startPos, new Vector3(startPos.x, startPos.y, nextZ), Mathf.SmoothStep(0, 1, t));
            t += Time.deltaTime * 0.75f;
            if (t >= 1)
            {
                pushing = false;
                // After the first slide every later target is secondZ.
                nextZ = secondZ;
            }
        }
    }
}
