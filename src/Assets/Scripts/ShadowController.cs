/*
 * Each frame, this turns the shadow away from the player on the horizontal plane and narrows its x
 * scale between 1 and 0.3 according to its yaw. It also sets child 0's sprite alpha to the
 * darkness overlay's alpha, capped at 0.75, and can copy the parent's sprite.
 */
using UnityEngine;

public class ShadowController : MonoBehaviour {
    [SerializeField]
    bool useParentSprite;
	void Update () {
        // Using the shadow's own y for the player flattens the direction, so LookAt only changes
        // the yaw.
        Vector3 dir = (transform.position - new Vector3(Player2_5D.player.transform.position.x, transform.position.y, Player2_5D.player.transform.position.z)).normalized;

        transform.LookAt(transform.position + -dir * 10);
        float xScale = transform.localScale.x;
        // A yaw of 0° or 180° gives a scale of 1, and 90° or 270° gives 0.3. For example, 45°
        // gives Lerp(1, 0.3, 0.5) = 0.65. Exact multiples of 90 match no branch and keep the
        // current x scale.
        if (transform.localEulerAngles.y > 0 && transform.localEulerAngles.y < 90)
        {
            xScale = Mathf.Lerp(1, 0.3f, (transform.localEulerAngles.y) / 90.0f);
        }
        else if (transform.localEulerAngles.y > 90 && transform.localEulerAngles.y < 180)
        {
            xScale = Mathf.Lerp(1, 0.3f, (transform.localEulerAngles.y - 180) / -90.0f);
        }
        else if (transform.localEulerAngles.y > 180 && transform.localEulerAngles.y < 270)
        {
            xScale = Mathf.Lerp(0.3f, 1, (transform.localEulerAngles.y - 270) / -90.0f);
        }
        else if (transform.localEulerAngles.y > 270 && transform.localEulerAngles.y < 360)
        {
            xScale = Mathf.Lerp(1, 0.3f, (transform.localEulerAngles.y - 360) / -90.0f);
        }
        print(transform.localEulerAngles.y);
        transform.localScale = new Vector3(xScale, transform.localScale.y, transform.localScale.z);
        float alph = Mathf.Clamp(DarknessController.darknessController.GetComponent<SpriteRenderer>().color.a, 0, 0.75f);
        Color newColor = transform.GetChild(0).GetComponent<SpriteRenderer>().color;
        newColor.a = alph;
        if (useParentSprite)
        {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = transform.parent.GetComponent<SpriteRenderer>().sprite;
        }
        transform.GetChild(0).GetComponent<SpriteRenderer>().color = newColor;
    }
}
