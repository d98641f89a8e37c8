using System;
using System.Linq;
using Assets.Code.Models;
using Assets.Code.Screens.PlayScreen;
using Code.Blocks;
using Code.Blocks.ConsumableItems;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Program;
using Object = UnityEngine.Object;
using Tool = Code.Blocks.MiningTools.MiningTool;

namespace Game.Tests {
  public class BlockTests {
    static BlockType type(string name) => BlockPart.types[name];
    static Point2D p(int x, int y) => new Point2D(x, y);
    /// <summary>
    /// An empty cell reads as ".", a filled one as its type's name, for example "bedrock" for a "#"
    /// cell.
    /// </summary>
    static string at(BlockGridManager g, int x, int y) => g.getBlock(p(x, y)).fold(".", b => b.blockType.name);
    /// <summary>
    /// Counts how often a name was reported through BlockPart.Said, the component that the prepared
    /// types and events report into.
    /// </summary>
    static int heard(string name) => BlockPart.Said.heard.Count(h => h == name);
    static int count<A>() where A : Object => Object.FindObjectsOfType<A>().Length;
    /// <summary>
    /// Reads the row at height y from column 0 to width - 1, one symbol per cell. Rows in start are
    /// listed top first, so with {"w.", "..", "##"} row 2 is "w." and row 0 is "##".
    /// </summary>
    static string row(BlockGridManager g, int y, int width) =>
      string.Concat(Enumerable.Range(0, width).Select(x => g.getBlock(p(x, y)).fold('.', b => BlockPart.symbols[b.blockType])));

    // The block world with rows (top first), after prepare, started from the play session.
    static BlockGridManager start(string[] rows, Action<GameObject> prepare = null) {
      // Owned mining tools are kept in PlayerPrefs (the mining test checks the "Mining item list"
      // key). Wiping them here stops a tool bought in one test from changing mining times in
      // another.
      PlayerPrefs.DeleteAll();
      build();
      var ui = PlayPart.playUI();
      BlockPart.inventory(ui.gameObject);
      var level = BlockPart.level(PlayPart.car(), ui, rows);
      prepare?.Invoke(level);
      var hills = MenuPart.main.worlds[0];
      // The built level replaces the first world's entry at BlockPart.levelIndex and is started
      // through the menu screens. The grid that is returned is the one the play screen made, not
      // one built by hand.
      hills.data.levels[BlockPart.levelIndex] = level;
      MenuPart.main.screens.startLevel(hills, new LevelId(BlockPart.levelIndex));
      return PlayScreen.instance.get.blockGrid.get;
    }

    static Block given(BlockGridManager g, string name, int x, int y, uint amount = 1) {
      // place spends inventory blocks, so the amount is added first; the assert makes a refused
      // placement fail the test here rather than later.
      g.inventory.addBlocks(type(name), amount);
      Assert.True(g.place(p(x, y), type(name)));
      return g.getBlock(p(x, y)).get;
    }

    [Fact]
    public void blocksRegisterSnapAndLeaveTheGridAndTheHelperFindsTakenSlotsAndDrawsTheGrid() {
      var g = start(new[] { "w.", "..", "##" }, level => {
        // Only the stone that snaps to (1, 1) has a free cell above it. The stone at (0, 1) sits
        // under the wood at (0, 2), so after one step the event is heard once, and not before the
        // first step.
        type("stone").baseBlock.set("noBlockOnTopEvt", new[] { FoundationPart.add<BlockPart.Said>(type("stone").baseBlock.gameObject, "top-free") });
        BlockPart.place(level, type("stone"), 0, 1);
        BlockPart.place(level, type("stone"), 0, 0).transform.position = new Vector3(1.3f, 0.8f, 0);
        // Cell (0, 0) already holds bedrock from the rows, so this wood is rejected with a log
        // message and the bedrock stays.
        BlockPart.place(level, type("wood"), 0, 0).name = "stray";
        FoundationPart.add<BlockGridHelper>(level, "helper").set("blockWidth", 1f).set("blockHeight", 1f).set("columnCount", 5).set("rowCount", 2);
      });
      var snapped = g.getBlock(p(1, 1)).get;
      Assert.Equal(new Vector3(1, 1, 0), snapped.transform.position);
      Assert.Equal(2, snapped.spriteRenderers[0].sortingOrder);
      Assert.Equal("bedrock", at(g, 0, 0));
      Assert.Contains(Debug.logs, l => l.Contains("already in grid cell (0, 0)"));
      Assert.Equal(0, heard("top-free"));
      Host.step();
      Assert.Equal(1, heard("top-free"));
      snapped.gameObject.SetActive(false);
      Assert.False(g.isPositionTaken(p(1, 1)));
      snapped.gameObject.SetActive(true);
      Assert.Same(snapped, g.getBlock(p(1, 1)).get);
      var helper = obj("helper").GetComponent<BlockGridHelper>();
      helper.validateGrid();
      Assert.Contains(Debug.logs, l => l.Contains("A block is already slotted in [slot:(0, 0)"));
      Gizmos.lines.Clear();
      helper.OnDrawGizmos();
      // A 5 by 2 grid of unit cells is drawn with 6 vertical and 3 horizontal lines, 9 in all. The
      // first line is the leftmost vertical one, spanning both rows.
      Assert.Equal(9, Gizmos.lines.Count);
      Assert.Equal((new Vector3(-2.5f, -1.5f, 0), new Vector3(-2.5f, 0.5f, 0)), Gizmos.lines[0]);
    }

    [Fact]
    public void placingFiresPlacedEventsAndItsEffectPulsesTheSprites() {
      var g = start(new[] { "..", "##" });
      var placed = given(g, "stone", 0, 1);
      Assert.Equal(1, heard("stone-placed"));
      // The effect's scale reaches the block's sprites one step later. At 0.02 s a frame, 30 more
      // steps (0.6 s) are enough for the effect to be gone.
      placed.GetComponentInChildren<BlockEffect>().transform.localScale = new Vector3(2, 2, 2);
      Host.step();
      Assert.Equal(new Vector3(2, 2, 2), placed.spritesParent.localScale);
      Host.step(30);
      Assert.Equal(0, count<BlockEffect>());
    }

    [Fact]
    public void neighboursInteractByTheirSideAndTypeOnceAFrame() {
      var g = start(new[] { "...", "o..", "###" });
      Host.step();
      // Water beside the stone and sand above it don't wet it; only water in the cell above does.
      // Re-placing the water in the same frame adds no second event, and after one step it does.
      given(g, "water", 1, 1);
      Assert.Equal(0, heard("stone-wet"));
      given(g, "sand", 0, 2);
      Assert.Equal(0, heard("stone-wet"));
      g.removeBlock(p(0, 2));
      given(g, "water", 0, 2);
      Assert.Equal(1, heard("stone-wet"));
      g.removeBlock(p(0, 2));
      given(g, "water", 0, 2);
      Assert.Equal(1, heard("stone-wet"));
      Host.step();
      g.removeBlock(p(0, 2));
      given(g, "water", 0, 2);
      Assert.Equal(2, heard("stone-wet"));
    }

    [Fact]
    public void moveOrSwapSwapsOnATakenCellAndMovesOnAFreeOneAnimatingTheSprites() {
      var g = start(new[] { "ow.", "###" });
      Host.step();
      var stone = g.getBlock(p(0, 1)).get;
      var wood = g.getBlock(p(1, 1)).get;
      // A swap moves both blocks in the grid at once while their sprites stay where they were. The
      // sprites then slide across in 0.2 s, which is 10 steps. Only a move to a free cell sets
      // movedThisFrame.
      stone.moveOrSwap(p(1, 1), g, 0.2f);
      Assert.Same(stone, g.getBlock(p(1, 1)).get);
      Assert.Same(wood, g.getBlock(p(0, 1)).get);
      Assert.Equal(0, stone.spritesParent.position.x);
      Assert.Equal(1, wood.spritesParent.position.x);
      Assert.False(stone.movedThisFrame);
      Host.step(10);
      Assert.Equal(1, stone.spritesParent.position.x, 3);
      Assert.Equal(0, wood.spritesParent.position.x, 3);
      stone.moveOrSwap(p(2, 1), g, 0.2f);
      Assert.True(stone.movedThisFrame);
      // The stone moves on from (1, 1) to the free cell (2, 1), so row 1 reads "w.o".
      Assert.Equal("w.o", row(g, 1, 3));
    }

    [Fact]
    public void liquidAndSandMoveOnTheirOwnTickIntervals() {
      var g = start(new[] { "~:", "..", "##" });
      // After 4 steps both blocks are still up top. By step 6 the liquid has dropped a row and the
      // sand has not. By step 11 the sand has dropped as well.
      Host.step(4);
      Assert.Equal("~:", row(g, 2, 2));
      Host.step(2);
      Assert.Equal("~.", row(g, 1, 2));
      Assert.Equal(".:", row(g, 2, 2));
      Host.step(5);
      Assert.Equal("~:", row(g, 1, 2));
      // the random order of the blocks advances the caller's generator
      var rng = new Rng(new Rng.Seed(7));
      // Rng is a value compared by value, so it is passed by ref and its advance shows as
      // inequality with a fresh generator made from the same seed.
      g.data.rngBlocks(ref rng);
      Assert.NotEqual(new Rng(new Rng.Seed(7)), rng);
    }

    [Fact]
    public void sandSinksThroughLiquidBySwapping() {
      var g = start(new[] { "#:#", "#~#", "#~#", "###" });
      // The sand starts on top of two liquid cells and within 25 steps reaches the bottom row (row
      // 1) by swapping, leaving both liquids above it.
      Host.step(25);
      Assert.Equal("#:#", row(g, 1, 3));
      Assert.Equal("#~#", row(g, 2, 3));
      Assert.Equal("#~#", row(g, 3, 3));
    }

    [Fact]
    public void liquidUnderLiquidFlowsToOneSideUntilBlockedThere() {
      var g = start(new[] { "#.~..#", "#.~..#", "######" });
      var bottom = (LiquidBlock) g.getBlock(p(2, 1)).get;
      Host.step(6);
      Assert.NotEqual(LiquidBlock.Pressure.None, bottom.pressure);
      Host.step(30);
      Assert.Equal(LiquidBlock.Pressure.None, bottom.pressure);
      // The upper liquid flows to one side until a wall stops it: left to column 1, next to the
      // wall at column 0, or right to column 4, next to the wall at column 5. Either result passes
      // because the side depends on the random block order.
      Assert.Contains(row(g, 1, 6), new[] { "#~~..#", "#.~.~#" });
      Assert.Equal("#....#", row(g, 2, 6));
    }

    [Fact]
    public void aStreamSpawnsEverySpawnTimeIntoItsFreeCellAndABlackHoleSwallows() {
      var g = start(new[] { "...", "...", "###" }, level => {
        BlockPart.stream(level, type("sand"), 0.5f, 1, 2);
        FoundationPart.add<BlackHole>(level, "hole").transform.position = new Vector3(2, 1, 0);
        BlockPart.place(level, type("water"), 2, 2);
      });
      // The stream spawns every 0.5 s. At 0.02 s a frame, 24 steps (0.48 s) show no sand and 26
      // show one in the stream's cell (1, 2).
      Host.step(24);
      Assert.Equal(0, count<SandBlock>());
      Host.step(2);
      Assert.Equal(".:.", row(g, 2, 3));
      Host.step(50);
      // The first sand has fallen to (1, 1) and a second one fills (1, 2). With its cell taken,
      // the stream adds no third, so the count stays 2. The water placed at (2, 2) falls onto the
      // black hole at (2, 1) and is swallowed.
      Assert.Equal(".:.", row(g, 1, 3));
      Assert.Equal(".:.", row(g, 2, 3));
      Host.step(25);
      Assert.Equal(2, count<SandBlock>());
      Assert.Equal(0, count<LiquidBlock>());
    }

    [Fact]
    public void theSpongeRemovesTheLiquidWithinItsRadius() {
      var g = start(new[] { "~....~", "######" });
      given(g, "sponge", 2, 1);
      Assert.Equal(1, heard("sponge-sucks"));
      Host.step();
      // The sponge at column 2 removes the liquid two cells away at column 0 but not the one three
      // cells away at column 5.
      Assert.Equal("..P..~", row(g, 1, 6));
      Assert.Equal(1, count<LiquidBlock>());
    }

    [Fact]
    public void theAnnihilatorDestroysDestroyableBlocksAndGoesAtAnUndestroyableOne() {
      var g = start(new[] { "..ow#", "#####" });
      given(g, "annihilator", 1, 1);
      // The annihilator starts at (1, 1). It destroys the stone and then the wood (the wood also
      // reports being mined), and it is gone at the bedrock in column 4, which remains.
      Host.step(60);
      Assert.Equal(2, heard("annihilated"));
      Assert.Equal(1, heard("wood-mined"));
      Assert.Equal(1, heard("annihilator-gone"));
      Assert.Equal("....#", row(g, 1, 5));
      Assert.Equal(0, count<BlockAnihilator>());
    }

    [Fact]
    public void theLiquidExplosionFillsOnlyTheFreeCellsWithinItsRadiusForTheSession() {
      var g = start(new[] { "#..", "#.#", "###" });
      given(g, "explosion", 1, 1);
      Assert.Equal(1, heard("splash"));
      // Of the cells around (1, 1), only the free ones (1, 2) and (2, 2) fill with liquid. The
      // bedrock at (0, 2) and (2, 1) is left alone.
      Assert.Equal("#~~", row(g, 2, 3));
      Assert.Equal(2, count<LiquidBlock>());
      // Going back ends the play session, and one step later the explosion's liquid is gone.
      MenuPart.main.screens.sc.goBack();
      Host.step();
      Assert.Equal(0, count<LiquidBlock>());
    }

    [Fact]
    public void lightsFallOffWithTheCarsDistanceAndAddSourcesAndTheGlobalLight() {
      start(new[] { "......o", ".......", ".......", ".......", "......." }, level => BlockPart.lights(level));
      Host.step();
      var stone = Object.FindObjectsOfType<BlockLightReceiver>().Single().GetComponent<Block>().spriteRenderers[0];
      // The stone at (6, 4) shows 0.7 from the car's distance and the global light alone. A
      // negative source one cell above takes it to 0.5. A positive source two cells above brings
      // it back to 0.7. Once the negative source is destroyed, the stone reaches 1.
      Assert.Equal(0.7f, stone.color.r, 3);
      BlockLightSource source(float distance, bool negative, int y) =>
        Object.Instantiate(Host.prefab("light").AddComponent<BlockLightSource>().set("_lightDistance", distance).set("negativeLight", negative),
          new Vector3(6, y, 0), Quaternion.identity);
      var shadow = source(2, true, 5);
      Host.step();
      Assert.Equal(0.5f, stone.color.r, 3);
      source(4, false, 6);
      Host.step();
      Assert.Equal(0.7f, stone.color.r, 3);
      Object.Destroy(shadow.gameObject);
      Host.step(2);
      Assert.Equal(1f, stone.color.r, 3);
    }

    [Fact]
    public void theGlobalLightTweenerTweensTheManagersGlobalLight() {
      start(new[] { "." }, level => BlockPart.lights(level));
      obj("dusk").GetComponent<FunTweenManager>().manager.play();
      // Halfway through at 25 steps (0.5 s) the manager's global light is about -0.15. After 55
      // steps it has settled at -0.5.
      Host.step(25);
      Assert.Equal(-0.15f, obj("lights").GetComponent<BlockLightManager>().globalLightValue, 2);
      Host.step(30);
      Assert.Equal(-0.5f, obj("lights").GetComponent<BlockLightManager>().globalLightValue, 3);
    }

    [Fact]
    public void theInventoryHasASlotPerTypeSelectsAndConsumes() {
      var g = start(new[] { "." });
      var inventory = g.inventory;
      string slots() => string.Join(" ", PlayScreen.instance.get.playUI.GetComponentsInChildren<BlockInventorySlot>().Select(s => $"{s.type.get.name}={s.GetComponentInChildren<Text>().text}"));
      inventory.addBlocks(type("stone"), 2);
      inventory.addBlocks(type("wood"), 1);
      inventory.addBlocks(type("stone"), 1);
      // Amounts for the same type add into one slot: 2 + 1 stone shows as "stone=3".
      Assert.Equal("stone=3 wood=1", slots());
      Assert.Equal("wood", inventory.currentlySelectedBlockType.value.get.name);
      Host.click(obj("inventory-prev"));
      Assert.Equal("stone", inventory.currentlySelectedBlockType.value.get.name);
      Host.down(obj("inventory-swipe"));
      Host.up(obj("swipe-left"));
      Assert.Equal("wood", inventory.currentlySelectedBlockType.value.get.name);
      inventory.consumeBlocks(type("stone"), 2);
      Assert.True(inventory.hasAmountOfBlocks(type("stone"), 1));
      Assert.False(inventory.hasAmountOfBlocks(type("stone"), 2));
      inventory.consumeBlocks(type("stone"), 1);
      Host.step();
      Assert.Equal("wood=1", slots());
      // When the last stone is consumed its slot goes away after a step. From then on even an
      // amount of 0 of stone is reported as not held.
      Assert.False(inventory.hasAmountOfBlocks(type("stone"), 0));
    }

    [Fact]
    public void touchesMineWhileHeldAndPlaceAfterAnInventoryTouchThroughThePlaySession() {
      start(new[] { "w..", "###" });
      var g = PlayScreen.instance.get.blockGrid.get;
      MiningTools.addItem(Tool.Axe);
      BlockPart.touch(0, 1);
      // Holding for 10 steps and then releasing leaves the wood in place even after 30 more steps.
      // A later touch held for 22 steps mines it.
      Host.step(10);
      BlockPart.release();
      Host.step(30);
      Assert.Equal("wood", at(g, 0, 1));
      BlockPart.touch(0, 1);
      Host.step(22);
      Assert.Equal(".", at(g, 0, 1));
      Assert.Equal(1, heard("wood-mined"));
      BlockPart.release();
      BlockPart.touch(2, 1);
      // A touch on an empty cell places nothing until an inventory slot has been touched. After
      // that, the mined wood is placed and leaves the inventory empty.
      Assert.Equal(".", at(g, 2, 1));
      Host.click(obj("inventory-main"));
      BlockPart.touch(2, 1);
      Assert.Equal("wood", at(g, 2, 1));
      Assert.False(g.inventory.hasAmountOfBlocks(type("wood"), 1));
    }

    [Fact]
    public void miningTakesTheBestOwnedToolsTimeAndNeverTakesUndestroyableBlocks() {
      var g = start(new[] { "ww|", "###" }, _ => type("laser").set("_mineable", new BlockType.UnityOptionMineable()
        .set(F.some(BlockPart.mineable(0.1f, type("laser"), 20, (Tool.Pickaxe, MiningTools.MiningTime.Short))))));
      g.mine(p(0, 1));
      // With no tool owned, 100 steps don't mine the wood. With the pickaxe, it is still there
      // after 69 steps and gone after 71. Once the axe is owned too, the next wood goes within 21
      // steps, so the best owned tool sets the time.
      Host.step(100);
      Assert.Equal("wood", at(g, 0, 1));
      MiningTools.addItem(Tool.Pickaxe);
      Assert.True(PlayerPrefs.HasKey("Mining item list"));
      g.mine(p(0, 1));
      Host.step(69);
      Assert.Equal("wood", at(g, 0, 1));
      Host.step(2);
      Assert.Equal(".", at(g, 0, 1));
      MiningTools.addItem(Tool.Axe);
      g.mine(p(1, 1));
      Host.step(21);
      Assert.Equal(".", at(g, 1, 1));
      Assert.True(g.inventory.hasAmountOfBlocks(type("wood"), 2));
      g.mine(p(2, 1));
      Host.step(10);
      // The laser is made mineable with the pickaxe here, yet it is still in place after 10 steps.
      Assert.Equal("laser", at(g, 2, 1));
    }

    [Fact]
    public void aFullInventoryKeepsTheMinedBlockWithItsEventsAndAThrottledEffect() {
      var g = start(new[] { "::", "##" });
      MiningTools.addItem(Tool.Pickaxe);
      g.mine(p(0, 1));
      Host.step(6);
      g.mine(p(1, 1));
      Host.step(6);
      // The first sand fills the inventory, so the second stays in the grid. Both are still
      // reported as mined, and the second also reports that the inventory is full.
      Assert.Equal("sand", at(g, 1, 1));
      Assert.Equal(1, heard("sand-full"));
      Assert.Equal(2, heard("sand-mined"));
      g.mine(p(1, 1));
      Host.step(6);
      Assert.Equal(2, heard("sand-full"));
      Assert.Equal(1, Object.FindObjectsOfType<BlockEffect>().Count(e => e.name.StartsWith("full-pulse")));
      Host.step(20);
      g.mine(p(1, 1));
      Host.step(6);
      // Each mining attempt on a full inventory reports "sand-full" again, but only one full-pulse
      // effect is alive at a time.
      Assert.Equal(1, Object.FindObjectsOfType<BlockEffect>().Count(e => e.name.StartsWith("full-pulse")));
      Assert.True(g.inventory.hasAmountOfBlocks(type("sand"), 1));
    }

    [Fact]
    public void placingCostsTheTypesCostAndTakesOnlyFreeOrReplaceableCells() {
      var g = start(new[] { ",o.", "###" });
      type("wood").set("_costToPlace", 2u);
      g.inventory.addBlocks(type("wood"), 3);
      Assert.True(g.place(p(0, 1), type("wood")));
      Assert.Equal("wood", at(g, 0, 1));
      // Wood costs 2 here, so of the 3 given, placing on the "," cell spends 2. The 1 left is not
      // enough for a second wood.
      Assert.False(g.place(p(2, 1), type("wood")));
      g.inventory.addBlocks(type("sand"), 1);
      Assert.False(g.place(p(1, 1), type("sand")));
      Assert.Equal("stone", at(g, 1, 1));
      // Sand can't be placed on the stone cell, and a refused placement keeps the sand in the
      // inventory.
      Assert.True(g.inventory.hasAmountOfBlocks(type("sand"), 1));
    }

    [Fact]
    public void craftingTakesTheFirstMatchingRecipeInEitherOrderWithItsEffect() {
      var g = start(new[] { "o", "#" }, _ => {
        var table = PlayPart.binding.blockGridParameters.craftingTable;
        var sparks = (UnityOptionParticleSystem) new UnityOptionParticleSystem().set(F.some(Host.prefab("sparks").AddComponent<ParticleSystem>()));
        table.set("_crafting", new[] {
          new BlocksCraftingTable.CraftingType((BlockTypeCraftable) type("wood"), (BlockTypeCraftable) type("stone"), type("sand"), sparks),
          new BlocksCraftingTable.CraftingType((BlockTypeCraftable) type("stone"), (BlockTypeCraftable) type("wood"), type("torch"), sparks)
        });
      });
      given(g, "wood", 0, 1);
      // Wood placed on stone matches both recipes, one in each order. The first in the list wins,
      // giving sand instead of a torch, and its sparks effect is spawned once.
      Assert.Equal("sand", at(g, 0, 1));
      Assert.Equal(1, heard("sand-placed"));
      Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), s => s.name == "sparks(Clone)");
      Assert.False(g.inventory.hasAmountOfBlocks(type("wood"), 1));
    }
  }
}
