/*
 * Fires the Animator's "wiggle" trigger at random intervals of 1.75 to 3.75 seconds, and rerolls
 * the interval after every wiggle, including external calls.
 */
using UnityEngine;

public class SnoodlewonkerTongueWiggler : MonoBehaviour {
    private float wiggleTimer;

    void Start(){
        wiggleTimer = Random.Range(1.75f, 3.75f);
    }

    void Update(){
        wiggleTimer -= Time.deltaTime;
        if(wiggleTimer <= 0.0f){
            Wiggle();
        }
    }

    public void Wiggle(){
        GetComponent<Animator>().SetTrigger("wiggle");
        wiggleTimer = Random.Range(1.75f, 3.75f);
    }
}
