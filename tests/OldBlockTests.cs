/*
 * Tests the older block system: blocks registering in the grid manager of a played session, grid
 * validation, the block inventory with its carousel, and block lights tinted by the car. Tests
 * start the "old-play" level with prefs cleared, run named commands through run and advance frames
 * with Host.step. Results are read from grid slots, Debug.logs and renderer colors.
 */
using System.Linq;
using Assets.Code.Blocks;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Program;

namespace Game.Tests {
  public class OldBlockTests {
    // Starts the game and the level of these blocks, without a frame.
    static void play() {
      PlayerPrefs.DeleteAll();
      build();
      run("old-play");
    }

    /// <summary>
    /// Looks a slot up in the current grid manager; get on the manager option assumes a session is
    /// running.
    /// </summary>
    static Option<Block> slot(int x, int y) => BlockGridManager.instance.get.getBlock(new Point2D(x, y));
    static Block block(string name) => obj(name).GetComponent<Block>();
    static bool logged(string part) => Debug.logs.Any(l => l.Contains(part));
    static float red(string name) => obj(name).GetComponent<SpriteRenderer>().color.r;
    static string count(int i) => OldBlocksPart.slots[i].GetComponentInChildren<Text>().text;

    [Fact]
    public void blocksRegisterTheFrameAfterEnableInTheSessionsGridAndLeaveItOrLogTheMissingManager() {
      play();
      // Right after the level starts, before a frame, the slot is still empty; the block registers
      // one step later.
      Assert.True(slot(1, 0).isNone);
      Host.step();
      Assert.Equal(new Vector3(1, 0, 0), obj("old-a").transform.position);
      Assert.Equal(block("old-a"), slot(1, 0).get);
      run("old-off old-a");
      Assert.True(slot(1, 0).isNone);
      run("back");
      // Going back clears the manager without logging that it is missing.
      Assert.True(BlockGridManager.instance.isNone);
      Assert.False(logged("Can't find"));
      run("old-play");
      Host.step();
      // Validation also leaves the manager empty, so the block enabled next has no grid to join.
      run("old-validate");
      run("old-off old-a");
      Debug.logs.Clear();
      run("old-on old-a");
      Assert.False(logged("Can't find instance of BlockGridManager"));
      Host.step();
      // The missing-manager message shows only after a step, because registration waits a frame
      // after enable.
      Assert.True(logged("Can't find instance of BlockGridManager"));
    }

    [Fact]
    public void gridHelperValidationReportsDoublyUsedSlots() {
      play();
      Host.step();
      run("old-validate");
      Assert.True(logged("A block is already slotted in [slot:(3, 1)"));
      Assert.True(BlockGridManager.instance.isNone);
    }

    [Fact]
    public void inventoryFillsDefaultSlotsFirstFocusesThemConsumesAllOrNothingAndSlotClicksMoveTheCarousel() {
      // Only a reset is needed here, as the inventory is built alone without a level.
      Host.reset();
      var inv = OldBlocksPart.newInventory();
      var carousel = obj("old-slots").GetComponent<BlockInventoryCarousel>();
      var dirt = OldBlocksPart.type("dirt");
      inv.addBlocks(dirt, 5);
      inv.addBlocks(OldBlocksPart.type("stone"), 3);
      Assert.Equal(2, OldBlocksPart.slots.Length);
      // The most recently added type becomes selected, and two types fill the two default slots.
      Assert.Equal("stone", inv.currentlySelectedBlockType.value.get.name);
      inv.addBlocks(OldBlocksPart.type("gold"), 4);
      Assert.Equal(new[] { "dirt", "stone", "gold" }, OldBlocksPart.slots.Select(s => s.type.get.name));
      // A third type adds a third slot, and the carousel pages to it.
      Assert.Equal(2, carousel.page.value);
      Host.click(OldBlocksPart.slots[0].GetComponentInChildren<UIClickForwarder>().gameObject);
      Assert.Equal(0, carousel.page.value);
      Assert.Equal(dirt, inv.currentlySelectedBlockType.value.get);
      // Asking for 7 of 5 fails and leaves the count at 5; 2 then 3 succeed, leaving none.
      Assert.False(inv.consumeBlocks(dirt, 7));
      Assert.Equal("5", count(0));
      Assert.True(inv.consumeBlocks(dirt, 2));
      Assert.Equal("3", count(0));
      Assert.True(inv.consumeBlocks(dirt, 3));
      Assert.False(inv.hasAmountOfBlocks(dirt, 1));
      // Consuming zero blocks returns false.
      Assert.False(inv.consumeBlocks(OldBlocksPart.type("stone"), 0));
    }

    [Fact]
    public void blockLightsAreTintedByTheCarsDistanceWithinTheRenderDistance() {
      play();
      Host.step(2);
      Assert.Equal(0.9, red("old-a"), 3);
      // A block within range starts at a red value of 0.9, while the far block stays at 1.
      Assert.Equal(1, red("old-far"), 3);
      run("old-move car 8 0");
      Host.step();
      Assert.Equal(0.3, red("old-a"), 3);
      run("old-move car 25 0");
      Host.step();
      // With the car at x 25, old-a keeps 0.3 and the far block drops to 0.5.
      Assert.Equal(0.3, red("old-a"), 3);
      Assert.Equal(0.5, red("old-far"), 3);
      // Played again, the lights follow the new car.
      run("back");
      run("old-play");
      Host.step(2);
      Assert.Equal(0.9, red("old-a"), 3);
    }

    [Fact]
    public void aTakenSlotKeepsItsBlockAndIsLogged() {
      play();
      Host.step();
      Assert.Equal(block("old-b"), slot(3, 1).get);
      // The second block for the taken slot (3, 1) stays at its own position, and the slot keeps
      // old-b.
      Assert.Equal(new Vector3(3.3f, 0.8f, 0), obj("old-c").transform.position);
      Assert.True(logged("grid slot:(3, 1) but the slot is already taken"));
    }

    [Fact]
    public void leavingFromAnotherBlocksSlotRemovesThatBlock() {
      play();
      Host.step();
      // Disabling old-c, which never got the slot, removes old-b from it, so old-b's own exit then
      // finds nothing.
      run("old-off old-c");
      Assert.True(slot(3, 1).isNone);
      Assert.True(logged("but found and removed a different block"));
      run("old-off old-b");
      Assert.True(logged("grid slot:(3, 1) but no such block can be found"));
    }
  }
}
