/*
 * Makes a dog trail the player along the x axis. After waitTime seconds, a coroutine sets
 * isFollowing and enables the NPC component. From then on, each frame the dog walks toward the
 * player if the player faces away from it and is more than xDistance ahead; otherwise it sits
 * facing the player's side. Before each trigger is set, the competing walk and sit triggers are
 * reset so that one left unconsumed cannot fire afterward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DogFollowTunnel : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private float waitTime;
    public bool isFollowing = false;
    [SerializeField]
    private float xDistance;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(WaitToFollow());
    }
    IEnumerator WaitToFollow()
    {
        yield return new WaitForSeconds(waitTime);
        isFollowing = true;
        GetComponent<NPC>().enabled = true;
    }
    // Update is called once per frame
    void Update()
    {
        if (isFollowing == true)
        {
            switch (Player2D.player.currentDir)
            {
                case Player2D.direction.RIGHT:
                    // The dog walks only when the player's facing and position agree; e.g. with
                    // xDistance 2, a dog at x 0 walks right once a right-facing player passes x 2,
                    // and the return skips the sit logic.
                    if (Player2D.player.transform.position.x > transform.position.x + xDistance)
                    {
                        transform.Translate(Vector2.right * Time.deltaTime * moveSpeed);
                        GetComponent<Animator>().ResetTrigger("Sit_Left");
                        GetComponent<Animator>().ResetTrigger("Sit_Right");
                        GetComponent<Animator>().ResetTrigger("Walk_Left");
                        GetComponent<Animator>().SetTrigger("Walk_Right");
                        return;
                    }
                    break;
                case Player2D.direction.LEFT:
                    if (Player2D.player.transform.position.x < transform.position.x - xDistance)
                    {
                        transform.Translate(Vector2.left * Time.deltaTime * moveSpeed);
                        GetComponent<Animator>().ResetTrigger("Sit_Left");
                        GetComponent<Animator>().ResetTrigger("Sit_Right");
                        GetComponent<Animator>().ResetTrigger("Walk_Right");
                        GetComponent<Animator>().SetTrigger("Walk_Left");
                        return;
                    }
                    break;
            }
            // Reached on any frame without a walk: the dog sits facing right when the player is
            // level with it or to its right, and facing left otherwise.
            if (Player2D.player.transform.position.x >= transform.position.x)
            {
                GetComponent<Animator>().ResetTrigger("Walk_Left");
                GetComponent<Animator>().ResetTrigger("Sit_Left");
                GetComponent<Animator>().ResetTrigger("Walk_Right");
                GetComponent<Animator>().SetTrigger("Sit_Right");
            }
            else
            {
                GetComponent<Animator>().ResetTrigger("Walk_Left");
                GetComponent<Animator>().ResetTrigger("Sit_Right");
                GetComponent<Animator>().ResetTrigger("Walk_Right");
                GetComponent<Animator>().SetTrigger("Sit_Left");
            }
        }
    }
}
