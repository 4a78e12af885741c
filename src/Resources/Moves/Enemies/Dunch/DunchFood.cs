/*
 * One sandwich piece thrown by Dunch Break. Toss stores the move and the sound and picks a random
 * party member. Update then flies the piece toward that member's center height while it spins. A
 * collision with its target counts a hit unless the target is perfect blocking. It then plays the
 * sound, deals damage through the move and deactivates the piece. Deactivating rather than
 * destroying lets BuildSandwhich reuse the piece.
 */
using UnityEngine;

public class DunchFood : MonoBehaviour {
    private FriendlyEncounterActor target;
    private Move_Dunch_DunchBreak initiator;
    private bool tossing;
    [SerializeField] private float tossSpeed;
    [SerializeField] private float rotSpeed;

    private AudioClip impactSnd;

    
    public void Toss(Move_Dunch_DunchBreak src, AudioClip impactSnd) {
        this.impactSnd = impactSnd;
        tossing = true;
        initiator = src;
        // The integer overload of Random.Range excludes its upper bound, so any party member can
        // be picked.
        target = EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];
    }

    private void Update() {
        if (tossing) {
            Vector3 targetPos = target.transform.position + (target.transform.up * target.centerHeight);
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * tossSpeed);
            transform.Rotate(Vector3.forward, Time.deltaTime * rotSpeed); 
        }
    }

    private void OnCollisionEnter(Collision other) {
        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null) {
            if (other.gameObject.GetComponent<FriendlyEncounterActor>() == target) {
                // Blocked hits still deal damage but do not count toward the move's buff roll.
                if (!target.perfectBlocking) {
                    initiator.IncreaseHitCount();
                }
                initiator.PlaySound(impactSnd);
                // Stopping the toss before deactivating keeps the piece from moving again when it
                // is reactivated.
                tossing = false;
                initiator.PerformDamage(false, target);
                gameObject.SetActive(false);
            }
        }
    }
}
