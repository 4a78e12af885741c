/*
 * Runs the Weird Flex enemy move, in which an arm is popped off toward the current friendly target
 * and the move then ends. StartEnd decides how the move ends. Usually it fires the end animation
 * trigger at once. When the arm allows it and a 25 roll passes, it first applies Insecure and sets
 * the shared narrator flag. Update then holds the end trigger until
 * EncounterController.narratorReading clears.
 */
using UnityEngine;

public class Move_Blugster_WeirdFlex : EnemyEncounterMove {
    [SerializeField] private GameObject arm;
    private bool performed;

    private bool endingMove = false; 

    [Header("Weird Flex Sounds")]
    [SerializeField] private AudioClip flexSound;
    [SerializeField] private AudioClip deflateSound;
    [SerializeField] private AudioClip popOffSound;

    private void PopArm() {
        PlaySound(popOffSound);
        Focus(currentFriendlyTarget);
        // The arm is placed 0.8 local units along x and handed this move and the target. StartEnd
        // later reads the arm's canApplyInsecure.
        arm.gameObject.SetActive(true);
        arm.transform.localPosition = new Vector3(0.8f, 0, 0);
        arm.GetComponent<BlugsterArm>().Setup(this, currentFriendlyTarget);
    }

    private void PlayFlexSound() {
        PlaySound(flexSound);
    }
    private void PlayDeflateSound() {
        PlaySound(deflateSound);
    }

    private void Update() {
        // endingMove is set only by the Insecure branch of StartEnd. Clearing it before firing the
        // trigger makes the end animation start once, on the first frame the narrator is done.
        if (endingMove && !EncounterController.narratorReading) {
            endingMove = false;
            GetComponent<Animator>().SetTrigger("move_weird flex_end"); 
        }
        UpdateMove();
    }

    protected override Vector3 GetCustomPosition() {
        // Stands one unit left, in x, of the slot under the encounter's third child that matches
        // the target's partyMemberOrder. It keeps its own height and takes the target's z.
        return new Vector3(EncounterController.currentEncounter.transform.GetChild(2).GetChild(currentFriendlyTarget.partyMemberOrder).position.x - 1, transform.position.y, currentFriendlyTarget.transform.position.z);
    }

    public void StartEnd() {
        if (arm.GetComponent<BlugsterArm>().canApplyInsecure) {
            if (RollChance(25)) {
                currentFriendlyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Insecure, 0, false);
                currentFriendlyTarget.GetComponent<ModifierController>().NarratorRead();
                // Raising the shared flag makes Update wait to end the move until the narrator
                // read has finished.
                EncounterController.narratorReading = true;
                endingMove = true;
                return; 
            }
        }
        GetComponent<Animator>().SetTrigger("move_weird flex_end");
    }

    private void EndWeirdFlex() {
        EndMove(); 
    }
}
