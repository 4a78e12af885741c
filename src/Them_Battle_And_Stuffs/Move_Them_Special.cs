/*
 * Lets the enemy move system treat this slot as a form-dependent special attack. Each override
 * looks up the ThemBattleController on the same GameObject and forwards the call, with its
 * arguments and return value, to the specialAttack of the current form. The lookup happens on
 * every call, so if currentForm changes between calls, later calls reach the new form's attack.
 */
using UnityEngine;

public class Move_Them_Special : EnemyEncounterMove {

    public override void BeginMove()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.BeginMove();
    }

    public override void AttemptAttack()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.AttemptAttack();
    }

    public override void EndMove()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.EndMove();
    }

    public override void Fail()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.Fail();
    }

    /// <summary>
    /// Both arguments are passed on as received, so the forwarded call uses this override's
    /// defaults when the caller omits them.
    /// </summary>
    public override void PerformDamage(bool canEndMove = true, FriendlyEncounterActor targetActor = null)
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.PerformDamage(canEndMove, targetActor);
    }

    public override string GetMoveName()
    {
        return GetComponent<ThemBattleController>().currentForm.specialAttack.GetMoveName();
    }

    public override void PrepareMove()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.PrepareMove();
    }

    public override void RunToPerformPosition()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.RunToPerformPosition();
    }

    public override void RunToStartPosition()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.RunToStartPosition();
    }

    public override void SelectTarget()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.SelectTarget();
    }

    public override void SetNewTarget(FriendlyEncounterActor newTarget)
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.SetNewTarget(newTarget);
    }

    public override void UpdateMove()
    {
        // Only UpdateMove skips its work when currentForm is null. Every other method here needs a
        // form to be set.
        if(GetComponent<ThemBattleController>().currentForm != null){
            GetComponent<ThemBattleController>().currentForm.specialAttack.UpdateMove();
        }
    }

    public override void Succeed()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.Succeed();
    }

    public override void PerformPlayerEvent()
    {
        GetComponent<ThemBattleController>().currentForm.specialAttack.PerformPlayerEvent();
    }
}
