using UnityEngine;

/// <summary>
/// Script that toggles the lantern
/// </summary>
public class Event_LanternSwitch : NPC_Event
{
    #region VARIABLES
    [SerializeField] private GameObject lanternLight;
    [SerializeField] private GameObject lanternDarkness;

    // Text for turning the lantern on or off
    [SerializeField] private string turnOnMessage;
    [SerializeField] private string turnOffMessage;
    private bool isOn; // Whether the lantern is on or off
    private bool isSettingDialouge; // If the script is resetting the dialouge
    #endregion

    void Start()
    {
        // This overrides any inspector value: the light is always the first child of the player's
        // first child.
        lanternLight = Player2D.player.gameObject.transform.GetChild(0).GetChild(0).gameObject;
    }

    /// <summary>
    /// If clicked, toggle the light on or off
    /// </summary>
    public override void DoEvent()
    {
        // For the first time in which we are resetting the dialouge
        if (!isSettingDialouge)
        {
            // Depending on whether the light is on, change the void when the player interacts
            if (lanternLight.gameObject.activeInHierarchy)
                GetComponent<Player2DInventoryItem>().ReplaceDialouge(Player2DInventoryItem.Type.Use_Self, 1, turnOffMessage);
            else
                GetComponent<Player2DInventoryItem>().ReplaceDialouge(Player2DInventoryItem.Type.Use_Self, 1, turnOnMessage);

            // The next call flips the light instead, so calls alternate between message and
            // switch. A lit lantern gets turnOffMessage.
            isSettingDialouge = true;
        }

        // For the second time in which we are turning the light on or off
        else
        {
            // This reads the light's actual active state, not isOn, so changes made elsewhere are
            // followed.
            if (lanternLight.gameObject.activeInHierarchy)
                TurnOff();
            else
                TurnOn();

            isSettingDialouge = false;
        }
        EndEvent();
	}

    /// <summary>
    /// Turn the light on
    /// </summary>
	private void TurnOn()
    {
        lanternLight.SetActive(true);
        isOn = true;
    }

    /// <summary>
    /// Turn the light off
    /// </summary>
    private void TurnOff()
    {
        lanternLight.SetActive(false);
        isOn = false;
    }
}
