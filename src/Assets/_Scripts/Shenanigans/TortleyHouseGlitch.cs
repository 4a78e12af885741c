/*
 * Once the player comes within countdownDistance, enables the first child's glitch and starts
 * counting glitchTimer down. When the timer runs out or the player comes within removeDistance, it
 * saves TortleyHouseGlitch as 1 and deactivates itself.
 */
using UnityEngine;

public class TortleyHouseGlitch : MonoBehaviour {

    [SerializeField] float glitchTimer, countdownDistance;
    bool countingDown;
    [SerializeField] float removeDistance;
    
    void Update(){

        if (Vector3.Distance(Player2_5D.player.transform.position, transform.position) < countdownDistance){

            transform.GetChild(0).GetComponent<SplitGlitch>().enabled = true;

            // countingDown stays true once set, so the countdown continues even if the player
            // walks back out of range.
            countingDown = true;

        }

        if (countingDown){

            glitchTimer -= Time.deltaTime;

            if (glitchTimer <= 0 || Vector3.Distance(Player2_5D.player.transform.position, transform.position) < removeDistance){
                ZPlayerPrefs.SetInt("TortleyHouseGlitch", 1);

                gameObject.SetActive(false);
            }

        }

    }
}
