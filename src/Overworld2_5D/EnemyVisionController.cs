/*
 * Turns a wandering enemy into a chaser once it sees the player. Sits two levels below the enemy
 * and acts on the enemy's EnemyWander, Animator, SpriteRenderer and EnemyChaser components. When
 * the player enters the trigger, wandering stops, a notice icon appears and the idle animation for
 * the current facing plays. After 0.25 seconds of unpaused time, the enemy's sprite is hidden,
 * EnemyChaser is enabled, this object is switched off and the chaser sprite is shown.
 */
using UnityEngine;

public class EnemyVisionController : MonoBehaviour {
    [SerializeField]
    GameObject noticeIcon;
    bool noticed;

    [SerializeField]
    GameObject chaserSprite;

    float waitTimer = 0.25f;

    private void OnEnable()
    {
        // Resets here so the 0.25-second countdown starts over each time the vision object is
        // re-enabled.
        waitTimer = 0.25f;
        noticed = false;
    }

    void Update()
    {
        if (noticed && !PauseController_2D.paused)
        {
            // The countdown only runs while the game is not paused.
            waitTimer -= Time.deltaTime;
            if (waitTimer <= 0f)
            {
                transform.parent.parent.GetComponent<SpriteRenderer>().enabled = false;
                transform.parent.parent.GetComponent<EnemyChaser>().enabled = true;
                noticeIcon.SetActive(false);
                gameObject.SetActive(false);
                
                // Shows the chaser sprite with its rotation reset to zero.
                chaserSprite.transform.localEulerAngles = Vector3.zero;
                chaserSprite.gameObject.SetActive(true);
            }
        }
    }

    void Stop()
    {
        // Chooses the idle trigger named after the enemy, in lowercase, for the direction
        // EnemyWander last faced.
        switch (transform.parent.parent.GetComponent<EnemyWander>().currentDir)
        {
            case EnemyPathNode.Direction.BACK:
                transform.parent.parent.GetComponent<Animator>().SetTrigger(transform.parent.parent.name.ToLower() + "_idleb");
                break;
            case EnemyPathNode.Direction.FORWARD:
                transform.parent.parent.GetComponent<Animator>().SetTrigger(transform.parent.parent.name.ToLower() + "_idlef");
                break;
            case EnemyPathNode.Direction.RIGHT:
                transform.parent.parent.GetComponent<Animator>().SetTrigger(transform.parent.parent.name.ToLower() + "_idler");
                break;
            case EnemyPathNode.Direction.LEFT:
                transform.parent.parent.GetComponent<Animator>().SetTrigger(transform.parent.parent.name.ToLower() + "_idlel");
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            transform.parent.parent.GetComponent<EnemyWander>().enabled = false;
            noticed = true;
            noticeIcon.SetActive(true);
            Stop();
        }
    }
}
