/*
 * Boots the game and checks the 2D player: it is active on the first frame, inactive after 0.6 s,
 * and has a locked inventory once input is awaited.
 */
using UnityEngine.StandIn;
using Xunit;

public class Boot2DPlayerTests
{
    [Fact]
    public void BootHidesThe2DPlayerAndLocksItsInventoryWithNoError()
    {
        Game.Boot();
        Host.Step(Game.Frame);
        Assert.True(Player2D.player.gameObject.activeSelf);
        Game.Run(0.6f);
        Assert.False(Player2D.player.gameObject.activeSelf);
        Game.WaitForInput();
        Assert.True(Player2DInventory.Inventory.locked);
        Assert.Empty(Host.Errors);
    }
}
