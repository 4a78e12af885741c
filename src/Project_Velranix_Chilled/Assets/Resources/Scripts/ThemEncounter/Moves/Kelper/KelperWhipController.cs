/*
 * Times and applies one whip strike for a move. SetupWhip aims and stretches the whip toward the
 * target and arms a quarter-second timer. Enabling the object applies the hit once. When the timer
 * runs out, the whip fires end_whip on its parent's animator, ends the source move and deactivates
 * itself.
 */
using UnityEngine;

public class KelperWhipController : MonoBehaviour
{
    [SerializeField]
    AudioClip whipSound;

    float whipTimer;
    EnemyEncounterMove source;
    FriendlyEncounterActor currentTarget;

    bool hit = false;

    public KelperWhipController() { }

    public void SetupWhip(EnemyEncounterMove src, FriendlyEncounterActor target)
    {
        whipTimer = 0.25f;
        hit = false;

        Vector3 targetPos = (target.transform.position + target.transform.up * target.centerHeight - transform.position).normalized;
        transform.up = targetPos;
        source = src;
        currentTarget = target;


        float sclVal = Vector3.Distance(transform.position, target.transform.position);
        // The length is the distance times 20; for example, a target 2 units away gives a y scale
        // of 40.
        transform.localScale = new Vector3(1,sclVal*20,1);
        Transform childSpr = transform.GetChild(0);
        // Unity keeps the world transform when a parent is changed. Detaching the child, setting
        // scale 1 and reattaching therefore leaves the child at its natural size instead of
        // stretched with the parent.
        childSpr.transform.parent = null;
        childSpr.transform.localScale = new Vector3(1, 1, 1);
        childSpr.transform.parent = transform;
        childSpr.transform.localPosition = new Vector3(0,0.05f, 0);
    }

    void Update()
    {
        whipTimer -= Time.deltaTime;
        if (whipTimer <= 0)
        {
            transform.parent.GetComponent<Animator>().SetTrigger("end_whip");
             source.EndMove();
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (hit)
            return;

        // A perfect block always prevents Awkward_Silence, whatever the roll.
        if (source.RollChance(25) && !currentTarget.perfectBlocking) { currentTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Awkward_Silence); }

        // Any block halves the remaining whip time, so a blocked whip ends and calls EndMove
        // sooner.
        if (currentTarget.normalBlocking || currentTarget.perfectBlocking) { whipTimer /= 2; }

        hit = true;
        source.PlaySound(whipSound);
        source.PerformDamage();
    }
}
