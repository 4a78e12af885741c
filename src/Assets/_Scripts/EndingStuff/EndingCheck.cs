/*
 * On enable, picks the ending scene from Buddy_Points: exactly 21 leads to the perfect ending, any
 * other non-negative value to the neutral ending, and a negative value to the bad ending.
 */
using UnityEngine;

public class EndingCheck : MonoBehaviour
{

    [SerializeField] Event_TransitionLevel levelTransition;

    const int MAX_POINTS = 21;

    const int BadEndingID = 9;
    const int NeutralEndingID = 10;
    const int PerfectEndingID = 11;

    void OnEnable() {
        int queriedPoints = ZPlayerPrefs.GetInt("Buddy_Points");

        // Values above 21 fall through to the neutral ending.
        if (queriedPoints == MAX_POINTS) {
            levelTransition.SetTargetScene(PerfectEndingID);
        }
        else if (queriedPoints >= 0) {
            levelTransition.SetTargetScene(NeutralEndingID);
        }
        else {
            levelTransition.SetTargetScene(BadEndingID);
        }
    }

}
