/*
 * Nothing happens until Setup runs, because Update waits while src is null. After that, the box
 * hands its launch to the move and its hit to PerformDamage, then destroys itself on contact.
 */
using UnityEngine;

// One box of Lloyd's poetry slam: shows its verse, waits for Lloyd's key, then flies at the target and hits it.
public class PoetrySlamBox : MonoBehaviour
{
    [SerializeField] private string[] verses;
    [SerializeField] private float launchSpeed = 7.5f;

    private Move_Lloyd_PoetrySlam src;
    private EnemyEncounterActor target;
    private bool launched;

    public void Setup(Move_Lloyd_PoetrySlam src, EnemyEncounterActor target, int verseIndex)
    {
        this.src = src;
        this.target = target;
        // Null verses or an index past the array leave the text as it was.
        if (verses != null && verseIndex < verses.Length)
        {
            GetComponentInChildren<TextMesh>().text = verses[verseIndex];
        }
    }

    void Update()
    {
        if (src == null)
        {
            return;
        }

        if (!launched)
        {
            if (Input.GetKeyDown(src.GetCharacterKey()))
            {
                launched = true;
                src.Launch();
            }
            return;
        }

        Vector3 hitPoint = target.CenterPosition();
        // The target's centre is read every frame, so the box follows a moving target; at the
        // default 7.5 units per second it covers 3 units in 0.4 s.
        transform.position = Vector3.MoveTowards(transform.position, hitPoint, Time.deltaTime * launchSpeed);
        if (Vector3.Distance(transform.position, hitPoint) <= 0.1f)
        {
            src.PerformDamage(false, target);
            Destroy(gameObject);
        }
    }
}
