/*
 * Sends damage for any friendly actor it touches, and the request to end the attack, to the
 * Move_Snoodlewonker_TongueAttack two levels up the hierarchy.
 */
using UnityEngine;

public class SnoodlewonkerTongue : MonoBehaviour {
    [SerializeField] private AudioClip impactSound;

    void OnCollisionEnter(Collision other){
        if(other.gameObject.GetComponent<FriendlyEncounterActor>() != null){
            transform.parent.parent.GetComponent<Move_Snoodlewonker_TongueAttack>().PerformDamage(false, other.gameObject.GetComponent<FriendlyEncounterActor>());
        }
    }

    public void End(){
        transform.parent.parent.GetComponent<Move_Snoodlewonker_TongueAttack>().EndTongueAttack();
    }
}
