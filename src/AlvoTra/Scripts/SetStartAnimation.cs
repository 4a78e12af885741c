/*
 * Starts an Animator state by setting a trigger, or a bool when isBool is on, both on Awake and on
 * every later enable.
 */
using UnityEngine;

public class SetStartAnimation : MonoBehaviour {
    [SerializeField] private bool isBool;
    [SerializeField] private string startAnimationTrigger;

    // Use this for initialization
    void Awake () {
        if (!isBool)
        {
            GetComponent<Animator>().SetTrigger(startAnimationTrigger);
        } else
        {
            GetComponent<Animator>().SetBool(startAnimationTrigger, true);
        }
	}

    /// <summary>
    /// On first activation both Awake and this method run, but setting the same trigger twice
    /// before it is consumed acts like setting it once.
    /// </summary>
    void OnEnable()
    {
        if (!isBool)
        {
            GetComponent<Animator>().SetTrigger(startAnimationTrigger);
        }
        else
        {
            GetComponent<Animator>().SetBool(startAnimationTrigger, true);
        }
    }
}
