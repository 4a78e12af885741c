/*
 * Keeps this object minDistance above the player at z 5, snapping it back when it drifts, and may
 * then drop the dog 40 units below the player.
 */
using UnityEngine;

public class NightFollower : MonoBehaviour
{
    [SerializeField]
    private float minDistance = 5.15f;

    private void OnEnable() {
        if(Player2D.player != null) {
            transform.position = new Vector3(transform.position.x, Player2D.player.transform.position.y + minDistance, 5f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The check counts x distance too, but the snap only resets y, so a large x gap alone
        // makes it snap every frame.
        if(Vector2.Distance(Player2D.player.transform.position, transform.position) > minDistance) {
            transform.position = new Vector3(transform.position.x, Player2D.player.transform.position.y + minDistance, 5f);

            if(DogFollow.dog.transform.position.y > transform.position.y) {
                DogFollow.dog.transform.localPosition = new Vector3(Player2D.player.transform.position.x, Player2D.player.transform.position.y - 40f, DogFollow.dog.transform.position.z);
            }
        }
    }
}
