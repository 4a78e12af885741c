/*
 * When enabled, places itself 100 units ahead of the player at a fixed height, faces the player
 * and eases slideDistance toward them over about four seconds.
 */
using UnityEngine;

public class ThemSlideIn : MonoBehaviour
{
    [SerializeField] float slideDistance = 5;
    [SerializeField] float height;
    Vector3 startPos;
    Vector3 targetPos;

    float startTime;
    private void OnEnable()
    {
        transform.position = Player3D.player.transform.position + (Player3D.player.transform.forward * 100);
        transform.position = new Vector3(transform.position.x, height, transform.position.z);
        transform.forward = -Player3D.player.transform.forward;
        startPos = transform.position;
        startTime = 0;
        // Facing is reversed from the player's, so the target is slideDistance closer to the
        // player.
        targetPos = transform.position + (transform.forward * slideDistance);
    }

    void Update()
    {
        if (startTime <= 1f)
        {
            // startTime grows 0.25 per second and reaches 1 after four seconds. SmoothStep at 0.5
            // gives 0.5, so after two seconds it has moved 2.5 units with the default 5.
            transform.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1, startTime));
            startTime += Time.deltaTime * 0.25f;
        }
    }
}
