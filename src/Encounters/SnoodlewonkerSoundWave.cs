/*
 * Moves a sound wave across the friendly side and lets it hit each friendly actor at most once.
 * Start copies the current friendly team into a target list. Each frame the wave slides toward a
 * point 10 units left of the first friendly actor, and it destroys itself once its local x reaches
 * -15.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnoodlewonkerSoundWave : MonoBehaviour {
    [SerializeField] private float moveSpeed;
    private List<FriendlyEncounterActor> possibleTargets;
    private Move_Snoodlewonker_Roar initiator;
    [SerializeField] private AudioClip impactSound;

	// Use this for initialization
	void Start () {
        possibleTargets = new List<FriendlyEncounterActor>();
        foreach(FriendlyEncounterActor actor in EncounterController.currentEncounter.friendlyTeam){
            possibleTargets.Add(actor);
        }
	}
	
	// Update is called once per frame
	void Update () {
        transform.position = Vector3.MoveTowards(transform.position, EncounterController.currentEncounter.friendlyTeam[0].transform.position + Vector3.left * 10.0f, Time.deltaTime * moveSpeed);

        if(transform.localPosition.x <= -15.0f){
            Destroy(gameObject);
        }
	}

    public void Setup(Move_Snoodlewonker_Roar src){
        initiator = src;
    }

    void OnCollisionEnter(Collision other){
        // Setup must have supplied the initiator before any hit. A hit removes the actor from the
        // list, so later contacts with that actor are ignored, and the damage does not end the
        // move.
        if(other.gameObject.GetComponent<FriendlyEncounterActor>() != null && possibleTargets.Contains(other.gameObject.GetComponent<FriendlyEncounterActor>())){
            initiator.PlaySound(impactSound);
            possibleTargets.Remove(other.gameObject.GetComponent<FriendlyEncounterActor>());
            initiator.PerformDamage(false, other.gameObject.GetComponent<FriendlyEncounterActor>());
        }
    }
}
