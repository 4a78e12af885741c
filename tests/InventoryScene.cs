// The bag's part of the 2D scene (DialogueScene): items as their prefabs hold them, known to the bag's ItemDictionary, and its slots as shown.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static DialogueScene;

public static class InventoryScene
{
    // An item prefab with its lines, listed first in the bag's ItemDictionary as the scene lists it (Stock: in Load's save).
    public static Player2DInventoryItem Own(string name, ItemDictionary.item id, List<NPCMessage> examine = null, List<NPCMessage> noObject = null, bool stock = false)
    {
        Player2DInventoryItem item = Item(name, id).GetComponent<Player2DInventoryItem>();
        // The lists are replaced, not added to, so an item brings only the lines given here.
        item.examineDialouge = examine ?? new List<NPCMessage>();
        item.usableDialouges = new List<Usable>();
        item.usableDialougeNoObject = noObject ?? new List<NPCMessage>();
        (stock ? Stock : Menu.GetComponent<ItemDictionary>().allItems).Insert(0, new ItemIDObjectPair { item = id, id = name, itemObject = item.gameObject });
        return item;
    }

    // The bag as the scene lays it out: slots 0.41 apart.
    public static void Layout() { BootScene.Set(Menu, "yOffsetAmount", -0.41f); }

    public static Transform Slot(int i) { return Menu.transform.GetChild(0).GetChild(i); }

    public static string Shown(int i) { return Slot(i).GetComponentInChildren<TextMesh>().text; }

    /// <summary>
    /// The field is read by name. If it is renamed, GetField returns null and this throws.
    /// </summary>
    public static GameObject Arrow(string field) { return (GameObject)typeof(Player2DInventory).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Menu); }

    public static List<NPCMessage> Lines(params string[] texts) { return texts.Select(t => Line(t)).ToList(); }

    // Opens the bag, picks the slot's item and the option (0 Use, 1 Examine) and reads what the item says.
    public static List<string> Choose(int slot, int option)
    {
        Press(KeyCode.Tab);
        // Each S moves the mark down one place, first from slot 0, then from the first option.
        for (int i = 0; i < slot; i++) Press(KeyCode.S);
        Press(KeyCode.Space);
        for (int i = 0; i < option; i++) Press(KeyCode.S);
        Press(KeyCode.Space);
        // Line breaks become spaces, so wrapped lines compare as one string.
        return ReadAll(Menu.itemMessageBoxObject.GetComponent<MessageBox>()).Select(l => l.Replace("\n", " ")).ToList();
    }
}
