/*
 * Places a random old-asset sprite near the player with a random rotation and moves it upward each
 * frame. Once it is 60 units above the player, Reset puts it 60 below at a new random offset, so a
 * steady stream keeps passing the player even as they move.
 */
using UnityEngine;

public class SpriteFaller : MonoBehaviour
{
    /// <summary>
    /// Static speed in units per second, shared by every instance.
    /// </summary>
    public static float fallSpeed = 75;
    [SerializeField] float distance = 75;
    // Start is called before the first frame update
    void Start()
    {
        Vector3 target;
        target = Vector3.zero;
        target.x = Random.Range(-1f, 1f);
        // At start each horizontal axis is offset by -1 to 1 times distance. With 75, that is up
        // to 75 units per axis, possibly right over the player. The height is within 40 of the
        // player.
        target.z = Random.Range(-1, 1f);
        transform.position = Player3D.player.transform.position + (target * distance);
        transform.position = new Vector3(transform.position.x, Random.Range(Player3D.player.transform.position.y - 40, Player3D.player.transform.position.y + 40), transform.position.z);

        GetComponent<SpriteRenderer>().sprite = OldAssetManager.manager.GetRandomSprite();

        transform.localEulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
    }

    // Update is called once per frame
    void Update()
    {
        // At 75 units per second the trip from 60 below to 60 above takes 1.6 s if the player
        // stays level.
        transform.Translate(Vector3.up * Time.deltaTime * fallSpeed, Space.World);

        if (transform.position.y >= Player3D.player.transform.position.y + 60)
        {
            Reset();
        }
    }

    void Reset()
    {
        Vector3 target;
        target = Vector3.zero;
        transform.localEulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        // Reset offsets each axis by 0.25 to 1 with a random sign, so with distance 75 a respawn
        // is at least 18.75 units off the player on both x and z.
        target.x = Random.Range(0.25f, 1f);
        if (Random.Range(0, 2) == 0)
        {
            target.x *= -1;
        }
        target.z = Random.Range(0.25f, 1);
        if (Random.Range(0, 2) == 0)
        {
            target.z *= -1;
        }
        transform.position = Player3D.player.transform.position + (target * distance);
        transform.position = new Vector3(transform.position.x, Player3D.player.transform.position.y - 60, transform.position.z);
    }
}
