using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static DialogueScene;
using static InventoryScene;

public class InventoryTests
{
    [Fact]
    public void TabOpensTheBagWhereWAndSMoveTheMarkLongNamesPanAndSpaceOpensItsMenu()
    {
        Load(() =>
        {
            Layout();
            Menu.inventoryItems = Enumerable.Range(0, 13).Select(i => Own(i == 0 ? "Flask of Infinite Juice" : "Thing " + i, (ItemDictionary.item)i).gameObject).ToList();
        });
        Assert.Same(Menu, Player2DInventory.Inventory);
        Assert.False(Menu.gameObject.activeSelf);
        Game.Run(1f);

        Press(KeyCode.Tab);
        Assert.True(Menu.gameObject.activeSelf);
        Assert.True(Player2D.player.Frozen());
        Assert.Equal(">Flask of Inf", Shown(0));
        Assert.Equal(" Thing 1", Shown(1));
        Assert.True(Slot(10).gameObject.activeSelf);
        Assert.False(Slot(11).gameObject.activeSelf);
        Assert.True(Arrow("bottomArrow").activeSelf);
        Assert.False(Arrow("topArrow").activeSelf);
        Game.Run(0.3f);
        Assert.Equal(">lask of Infi", Shown(0));

        Press(KeyCode.S);
        Assert.Equal(" Flask of Inf", Shown(0));
        Assert.Equal(">Thing 1", Shown(1));
        Press(KeyCode.W);
        Press(KeyCode.W);
        Assert.Equal(">Thing 12", Shown(12));
        Assert.True(Slot(12).gameObject.activeSelf);
        Assert.False(Slot(0).gameObject.activeSelf);
        Assert.True(Arrow("topArrow").activeSelf);

        Press(KeyCode.Space);
        Transform subMenu = Menu.transform.GetChild(1);
        Assert.True(subMenu.gameObject.activeSelf);
        Assert.Equal(">Use", subMenu.GetChild(0).GetComponent<TextMesh>().text);
        Press(KeyCode.Tab);
        Assert.False(Menu.gameObject.activeSelf);
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }
}
