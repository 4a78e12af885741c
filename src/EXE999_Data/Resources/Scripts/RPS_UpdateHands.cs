/*
 * Draws the rock-paper-scissors hands into its first two child texts, player then buddy, from the
 * parent RPS_Controller's stored shapes, and triggers scoring on each reveal.
 */
using UnityEngine;
using UnityEngine.UI;

public class RPS_UpdateHands : MonoBehaviour
{
    public static RPS_Controller m_rpsController;

    private void Start()
    {
        m_rpsController = transform.parent.GetComponent<RPS_Controller>();
        ResetHands();
        // Moves the controller up to its grandparent; the reference is taken before the move.
        m_rpsController.transform.parent = m_rpsController.transform.parent.parent;
    }

    private void Update ()
    {
		
	}

    public void UpdateHands()
    {
        transform.GetChild(0).GetComponent<Text>().text = m_rpsController.playerShape;
        transform.GetChild(1).GetComponent<Text>().text = m_rpsController.buddyShape;
        m_rpsController.UpdateScores();
    }

    public void ResetHands()
    {
        transform.GetChild(0).GetComponent<Text>().text = m_rpsController.playerRock;
        transform.GetChild(1).GetComponent<Text>().text = m_rpsController.buddyRock;
    }
}
