/*
 * Each frame, sets the character overlay to white at the darkness sprite's alpha, so both fade
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanternControllerV2 : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer characterOverlay;

    void Update()
    {
        Color c = new Color(1, 1, 1, DarknessController.darknessController.GetComponent<SpriteRenderer>().color.a);
        characterOverlay.color = c;
    }
}
