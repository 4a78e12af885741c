/*
 * Runs one option of the item submenu, labelled Use, Examine or Cancel from its buttonAction, with
 * a ">" prefix while highlighted. The inventory is reached two parents up. Use and Examine close
 * the inventory without unfreezing the player, then run the matching action on the inventory's
 * currentItem. Cancel just returns to the item list.
 */
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;

public class Player2DSubInventorySlot : MonoBehaviour
{
    public enum action { use, examine, cancel };
    private string optionName;
    private bool isSelected;
    public action buttonAction;
    private TextMesh tm;

    void Awake()
    {
        Setup();
    }

    public void Setup()
    {
        switch (buttonAction)
        {
            case action.use:
                {
                    optionName = "Use";
                    break;
                }
            case action.examine:
                {
                    optionName = "Examine";
                    break;
                }
            case action.cancel:
                {
                    optionName = "Cancel";
                    break;
                }
        }

        // tm is fetched here, so Deselect only writes the label once Setup has run.
        tm = GetComponent<TextMesh>();
        tm.GetComponent<Renderer>().sortingOrder = 100;
        tm.text = optionName;
        Deselect();
    }

    public void PerformAction()
    {
        switch (buttonAction)
        {
            case action.use:
                {
                    Use();
                    break;
                }
            case action.examine:
                {
                    Examine();
                    break;
                }
            case action.cancel:
                {
                    Cancel();
                    break;
                }
        }
    }

    private void Use()
    {
        // Close runs first and keeps the player frozen. currentItem was captured by OpenSubMenu,
        // so the selection reset inside Close does not change which item is used.
        transform.parent.parent.GetComponent<Player2DInventory>().Close(false);
        transform.parent.parent.GetComponent<Player2DInventory>().currentItem.useItem();
    }

    private void Examine()
    {
        transform.parent.parent.GetComponent<Player2DInventory>().Close(false);
        transform.parent.parent.GetComponent<Player2DInventory>().currentItem.examineItem();
    }
    private void Cancel()
    {
        transform.parent.parent.GetComponent<Player2DInventory>().CloseSubMenu();
    }

    public void Select()
    {
        isSelected = true;
        tm.text = ">" + optionName;
    }

    public void Deselect()
    {
        isSelected = false;
        if (tm != null)
        {
            tm.text = " " + optionName;
        }
    }
}
