/*
 * Reacts to this object's collisions by lighting up what it touches and switching that light off
 * when contact ends. Environment-tagged objects use child 1 as the revealed visual and an optional
 * child 2 as their EnvironmentDarkController, while Party Member objects use children 2 and 3 in
 * the same roles.
 */
using UnityEngine;

public class LanternMaskUpdater : MonoBehaviour
{
    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.tag == "Environment")
        {
            other.transform.GetChild(1).gameObject.SetActive(true);
            if(other.transform.childCount > 2)
            {
                other.transform.GetChild(2).gameObject.GetComponent<EnvironmentDarkController>().isLit = true;
                // maxDistance is the horizontal distance to the touched object, because the
                // lantern's x and z are paired with the other object's y. A lantern at (3, 1, 4)
                // and an object at (0, 0, 0) give the point (3, 0, 4) and a distance of 5.
                other.transform.GetChild(2).gameObject.GetComponent<EnvironmentDarkController>().maxDistance = Vector3.Distance(new Vector3(transform.position.x, other.transform.position.y, transform.position.z), other.transform.position);
            }
        } else if(other.gameObject.tag == "Party Member")
        {
            other.transform.GetChild(2).gameObject.SetActive(true);
            if (other.transform.childCount > 3)
            {
                other.transform.GetChild(3).gameObject.GetComponent<EnvironmentDarkController>().isLit = true;
                other.transform.GetChild(3).gameObject.GetComponent<EnvironmentDarkController>().maxDistance = Vector3.Distance(new Vector3(transform.position.x, other.transform.position.y, transform.position.z), other.transform.position);
            }
        }
    }

    private void OnCollisionExit(Collision other)
    {
        if (other.gameObject.tag == "Environment")
        {
            other.transform.GetChild(1).gameObject.SetActive(false);
            if (other.transform.childCount > 2)
            {
                // Only isLit is cleared here, so maxDistance keeps the value from the last
                // contact.
                other.transform.GetChild(2).gameObject.GetComponent<EnvironmentDarkController>().isLit = false;
            }
        }
        else if (other.gameObject.tag == "Party Member")
        {
            other.transform.GetChild(2).gameObject.SetActive(false);
            if (other.transform.childCount > 3)
            {
                other.transform.GetChild(3).gameObject.GetComponent<EnvironmentDarkController>().isLit = false;
            }
        }
    }

}
