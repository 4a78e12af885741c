/*
 * Keeps a skull wall's open or closed state. Start restores the state from the saved "usedEyes"
 * flag, then the "usedTeeth" flag, and falls back to closed, so eyes wins if both flags are set.
 * SetDoorState applies a state: closed enables the colliders and the closed sprite. Eyes or teeth
 * saves its own flag, sets the dialogue index on both skulls, disables the colliders and swaps the
 * sprite.
 */
using UnityEngine;

public class SkullWall_2D : MonoBehaviour {
    public enum state {
        closed, eyes, teeth
    }

    [SerializeField]
    BoxCollider2D closedWallCollider;

    /// <summary>
    /// A 3D alternative to closedWallCollider. Either collider field may be left empty, and
    /// SetDoorState then skips it.
    /// </summary>
    [SerializeField]
    BoxCollider closedWallCollider_V2;

    [SerializeField]
    Sprite usedEyesSprite;

    [SerializeField]
    Sprite usedTeethSprite;

    [SerializeField]
    Sprite closedSprite;

    [SerializeField]
    NPCDialougeCustomizer leftSkull;
    [SerializeField]
    NPCDialougeCustomizer rightSkull;

    // Start is called before the first frame update
    void Start() {
        if (ZPlayerPrefs.HasKey("usedEyes") && ZPlayerPrefs.GetInt("usedEyes") == 1) {
            SetDoorState(SkullWall_2D.state.eyes);
        }
        else if (ZPlayerPrefs.HasKey("usedTeeth") && ZPlayerPrefs.GetInt("usedTeeth") == 1) {
            SetDoorState(SkullWall_2D.state.teeth);
        }
        else {
            SetDoorState(SkullWall_2D.state.closed);
        }
    }

    /// <summary>
    /// Closed does not clear the saved flags, so the next Start still restores the opened state.
    /// </summary>
    public void SetDoorState(SkullWall_2D.state s) {
        switch (s) {
            case SkullWall_2D.state.closed:
                if (closedWallCollider != null) {
                    closedWallCollider.enabled = true;
                }
                if (closedWallCollider_V2 != null) {
                    closedWallCollider_V2.enabled = true;
                }
                GetComponent<SpriteRenderer>().sprite = closedSprite;
                break;
            case SkullWall_2D.state.eyes:
                // Saving the flag lets Start restore this state. Eyes sets the left skull to 1 and
                // the right to 2, and teeth reverses the pair.
                ZPlayerPrefs.SetInt("usedEyes", 1);
                leftSkull.UpdateCurrentDialouge(1);
                rightSkull.UpdateCurrentDialouge(2);
                if (closedWallCollider != null) {
                    closedWallCollider.enabled = false;
                }
                if (closedWallCollider_V2 != null) {
                    closedWallCollider_V2.enabled = false;
                }
                GetComponent<SpriteRenderer>().sprite = usedEyesSprite;
                break;
            case SkullWall_2D.state.teeth:
                ZPlayerPrefs.SetInt("usedTeeth", 1);
                leftSkull.UpdateCurrentDialouge(2);
                rightSkull.UpdateCurrentDialouge(1);
                if (closedWallCollider != null) {
                    closedWallCollider.enabled = false;
                }
                if (closedWallCollider_V2 != null) {
                    closedWallCollider_V2.enabled = false;
                }
                GetComponent<SpriteRenderer>().sprite = usedTeethSprite;
                break;
        }
    }
}
