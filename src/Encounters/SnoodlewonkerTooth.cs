/*
 * Acts as a homing projectile. After Setup supplies its move and target, it flies each frame
 * toward the target's center height. When it touches that same target, it plays the impact sound,
 * deals damage without ending the move and destroys itself.
 */
using System;
using UnityEngine;

public class SnoodlewonkerTooth : MonoBehaviour{
    private Move_Snoodlewonker_ToothFire initiator;
    [SerializeField] private float fireSpeed;
    private FriendlyEncounterActor targetActor;
    [SerializeField] private AudioClip impactSound;

    public void Setup(Move_Snoodlewonker_ToothFire src, FriendlyEncounterActor target){
        initiator = src;
        targetActor = target;
    }

    void Update(){
        transform.position = Vector3.MoveTowards(transform.position, targetActor.transform.position + targetActor.transform.up * targetActor.centerHeight, Time.deltaTime * fireSpeed);
    }

    void OnCollisionEnter(Collision other){
        // Contact with any other friendly actor is ignored, so the tooth keeps flying toward its
        // own target.
        if(other.gameObject.GetComponent<FriendlyEncounterActor>() != null && other.gameObject.GetComponent<FriendlyEncounterActor>() == targetActor){
            initiator.PlaySound(impactSound);
            initiator.PerformDamage(false, targetActor);
            Destroy(gameObject);
        }
    }
}
