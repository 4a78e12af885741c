/*
 * Edit-mode helper: ticking update in the Inspector renames every GameObject matching the tag or
 * name filter to newName, then clears the flag so it runs once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Organizer : MonoBehaviour
{
    [SerializeField] private string tagCheck;
    [SerializeField] private string nameCheck;
    [SerializeField] private Transform newParent;
    [SerializeField] private bool update;
    [SerializeField] private string newName;

    private void Start()
    {

    }

    private void Update()
    {
        if (update)
        {
            Organize();
            update = false;
        }
    }

    private void Organize()
    {
        // FindObjectsOfType returns only active objects, so inactive ones are not renamed.
        object[] objs = FindObjectsOfType(typeof(GameObject));

        foreach (object o in objs)
        {
            GameObject go = (GameObject)o;

            // && binds tighter than ||, so this reads as tag matches or name contains; an empty
            // filter string turns its half off.
            if (tagCheck.Length > 0 && go.tag == tagCheck || nameCheck.Length > 0 && go.name.Contains(nameCheck))
            {
                go.name = newName;
            }
        }
    }
}
