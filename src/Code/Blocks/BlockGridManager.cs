using System;
using System.Collections.Generic;
using System.Linq;
using com.tinylabproductions.TLPLib.Components.dispose;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using Assets.Code.Screens.PlayScreen;
using Assets.modules.code_events.Events;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Code.Blocks {
  /// <summary>
  /// The grid of one block-world play session: tracks the enabled blocks, streams and black holes,
  /// moves liquid and sand on their ticks, lets neighbours interact, and mines and places on the
  /// cells the player touches. Its ticks run on the host (the level) and end with it.
  /// </summary>
  public class BlockGridManager : IDisposable {
    public class BlockGridManagerArgs {
      public readonly float blockWidth, blockHeight, liquidMoveTickSeconds, sandMoveTickSeconds;
      public readonly ActiveInstanceTracker<Block> blockInstances;
      public readonly ActiveInstanceTracker<BlackHole> blackholeInstances;
      public readonly ActiveInstanceTracker<BlockStream> blockStreamInstances;

      public BlockGridManagerArgs(
        float blockWidth, float blockHeight, float liquidMoveTickSeconds, float sandMoveTickSeconds,
        CreatureSpawner[] creatureSpawners, ActiveInstanceTracker<Block> blockInstances,
        ActiveInstanceTracker<BlackHole> blackholeInstances, ActiveInstanceTracker<BlockStream> blockStreamInstances
      ) {
        this.blockWidth = blockWidth;
        this.blockHeight = blockHeight;
        this.liquidMoveTickSeconds = liquidMoveTickSeconds;
        this.sandMoveTickSeconds = sandMoveTickSeconds;
        this.blockInstances = blockInstances;
        this.blackholeInstances = blackholeInstances;
        this.blockStreamInstances = blockStreamInstances;
      }
    }

    static readonly Point2D up = new Point2D(0, 1), down = new Point2D(0, -1);
    static readonly (Point2D dir, Block.InteractionSide side, Block.InteractionSide opposite)[] sides = {
      (up, Block.InteractionSide.Top, Block.InteractionSide.Bottom),
      (new Point2D(1, 0), Block.InteractionSide.Right, Block.InteractionSide.Left),
      (down, Block.InteractionSide.Bottom, Block.InteractionSide.Top),
      (new Point2D(-1, 0), Block.InteractionSide.Left, Block.InteractionSide.Right)
    };

    public readonly BlockGridData data;
    public readonly BlockInventory.Init inventory;
    readonly BlocksCraftingTable craftingTable;
    readonly MonoBehaviour host;
    readonly DisposableTracker dt = new DisposableTracker();
    readonly List<Coroutine> coroutines = new List<Coroutine>();
    readonly Dictionary<BlockStream, Coroutine> streams = new Dictionary<BlockStream, Coroutine>();
    readonly HashSet<BlackHole> blackHoles = new HashSet<BlackHole>();
    // While a mining tutorial runs, it decides which blocks may be mined and which cells taken.
    readonly HashSet<BlockMiningTutorial> tutorials = new HashSet<BlockMiningTutorial>();
    // Fixed seed: the moving blocks must settle the same way on every device.
    Rng rng = new Rng(new Rng.Seed(0));
    Option<Block> mining = Option<Block>.None;
    float miningTime;
    bool placing;

    public static BlockGridManager create(
      BlockGridManagerParameters parameters, CreatureSpawner[] creatureSpawners, BlockInventory inventory, MonoBehaviour host
    ) => new BlockGridManager(parameters.args(creatureSpawners), parameters.craftingTable, new BlockInventory.Init(inventory), host);

    public BlockGridManager(
      BlockGridManagerArgs args, BlocksCraftingTable craftingTable, BlockInventory.Init inventory, MonoBehaviour host
    ) {
      data = new BlockGridData(new Vector2(args.blockWidth, args.blockHeight));
      this.craftingTable = craftingTable;
      this.inventory = inventory;
      this.host = host;
      // The grid ends with its host (the level) at the latest.
      host.gameObject.asDisposableTracker().track(this);
      dt.track(inventory);
      data.blockChanges.subscribe(dt, interactAround);
      inventory.inventoryTouch.subscribe(dt, _ => placing = true);
      args.blockInstances.track(dt, register, unregister);
      args.blackholeInstances.track(dt, h => blackHoles.Add(h), h => blackHoles.Remove(h));
      BlockMiningTutorial.instances.track(dt, t => tutorials.Add(t), t => tutorials.Remove(t));
      args.blockStreamInstances.track(dt, s => streams[s] = ASync.EveryXSeconds(s.spawnTime, host, () => {
        // A stream only spawns into its own free cell.
        if (!isPositionTaken(worldToGridPos(s.transform.position))) s.spawnBlock();
        return true;
      }), s => { if (streams.TryGetValue(s, out var c)) { c.stop(); streams.Remove(s); } });
      coroutines.Add(ASync.EveryXSeconds(args.liquidMoveTickSeconds, host, () => tick<LiquidBlock>(args.liquidMoveTickSeconds, moveLiquid)));
      coroutines.Add(ASync.EveryXSeconds(args.sandMoveTickSeconds, host, () => tick<SandBlock>(args.sandMoveTickSeconds, moveSand)));
      coroutines.Add(ASync.EveryFrame(host, () => { tickMining(); return true; }));
    }

    public Point2D worldToGridPos(Vector2 position) => data.worldToGridPos(position);
    public Vector2 gridToWorldPos(Point2D point) => data.gridToWorldPos(point);
    public bool isPositionTaken(Point2D point) => data.isPositionTaken(point);
    public bool isPositionTakenByLiquid(Point2D point) => getBlock(point).fold(false, b => b is LiquidBlock);
    public Option<Block> getBlock(Point2D point) => data.getBlock(point);
    public void removeBlock(Point2D point) => data.removeBlock(point);

    /// <summary>
    /// A free cell on top of a block, from distanceFromPlayer up to distanceToSpawn away from the
    /// car; none without a car or such a cell.
    /// </summary>
    public Option<Vector2> getMonsterSpawnPosition(float distanceFromPlayer, float distanceToSpawn) =>
      PlayScreen.carInstance.flatMap(car => data.rngBlocks(ref rng)
        .Select(kv => kv.Key + up)
        .Where(p => !isPositionTaken(p))
        .Select(gridToWorldPos)
        .Where(p => {
          var distance = Vector2.Distance(p, car.body.transform.position);
          return distance >= distanceFromPlayer && distance <= distanceToSpawn;
        })
        .headOption());

    /// <summary>
    /// A block moved onto a taken cell takes it: the annihilator steps onto the block it has just
    /// destroyed, which leaves the grid only when the destroy is done at the end of the frame.
    /// </summary>
    public void addBlockToGrid(Point2D point, Block block) {
      data.removeBlock(point);
      data.addBlockToGrid(point, block);
    }

    void register(Block block) {
      var pos = worldToGridPos(block.transform.position);
      if (data.addBlockToGrid(pos, block)) block.blockAddedToManager(this);
      else Log.d.error($"A block is already in grid cell {pos}", block);
    }

    void unregister(Block block) {
      var pos = worldToGridPos(block.transform.position);
      foreach (var b in getBlock(pos)) if (ReferenceEquals(b, block)) data.removeBlock(pos);
    }

    void interactAround(Point2D pos) {
      foreach (var block in getBlock(pos))
      foreach (var (dir, side, opposite) in sides)
      foreach (var neighbour in getBlock(pos + dir)) {
        block.interactWith(neighbour.blockType, side);
        neighbour.interactWith(block.blockType, opposite);
      }
    }

    bool tick<A>(float duration, Action<A, Point2D, float> move) where A : Block {
      foreach (var kv in data.rngBlocks(ref rng)) {
        if (!(kv.Value is A block) || !block || block.movedThisFrame) continue;
        var pos = worldToGridPos(block.transform.position);
        if (blackHoles.Any(h => worldToGridPos(h.transform.position) == pos)) {
          data.removeBlock(pos);
          Object.Destroy(block.gameObject);
        }
        else move(block, pos, duration);
      }
      return true;
    }

    // Sand falls into a free cell and sinks through liquid by swapping with it.
    void moveSand(SandBlock sand, Point2D pos, float duration) {
      if (!isPositionTaken(pos + down) || isPositionTakenByLiquid(pos + down)) sand.moveOrSwap(pos + down, this, duration);
    }

    /// <summary>
    /// Liquid falls; else liquid above pushes it to a random side, and it keeps flowing to that
    /// side until it is blocked there.
    /// </summary>
    void moveLiquid(LiquidBlock liquid, Point2D pos, float duration) {
      if (!isPositionTaken(pos + down)) { liquid.moveOrSwap(pos + down, this, duration); return; }
      if (liquid.pressure == LiquidBlock.Pressure.None && isPositionTakenByLiquid(pos + up))
        liquid.pressure = (rng.nextInt(ref rng) & 1) == 0 ? LiquidBlock.Pressure.ToLeft : LiquidBlock.Pressure.ToRight;
      if (liquid.pressure == LiquidBlock.Pressure.None) return;
      var side = pos + new Point2D(liquid.pressure == LiquidBlock.Pressure.ToLeft ? -1 : 1, 0);
      if (isPositionTaken(side)) liquid.pressure = LiquidBlock.Pressure.None;
      else liquid.moveOrSwap(side, this, duration);
    }

    /// <summary>
    /// The player touched a cell. After a touch of the inventory the selected block type is placed
    /// there if it can be; else the block in it is mined while the touch lasts.
    /// </summary>
    public void touch(Point2D cell) {
      var placeSelected = placing;
      placing = false;
      if (!placeSelected || !inventory.currentlySelectedBlockType.value.fold(false, type => place(cell, type))) mine(cell);
    }

    public void release() => mining = Option<Block>.None;

    /// <summary>
    /// Only a destroyable block with a mineable setting and an owned tool can be mined.
    /// </summary>
    public void mine(Point2D cell) {
      miningTime = 0;
      mining = getBlock(cell).filter(b => tutorials.All(t => t.tutorialBlocks.canMineBlock(b)) && b.blockType.destroyable && b.blockType.mineable.value.fold(false, m => m.bestToolForMining.isSome));
    }

    /// <summary>
    /// A block is mined after its hp times the best owned tool's multiplier in seconds.
    /// </summary>
    void tickMining() {
      foreach (var block in mining) {
        if (!block) { release(); return; }
        foreach (var m in block.blockType.mineable.value)
        foreach (var tool in m.bestToolForMining) {
          miningTime += Time.deltaTime;
          if (miningTime >= m.blockHp * tool.Value.toMultiplier()) mined(block, m);
        }
      }
    }

    /// <summary>
    /// The mined block goes into the inventory and leaves the grid; when its slot is already at
    /// maxSizeInInventory it stays, with the inventory-full events and effect.
    /// </summary>
    void mined(Block block, BlockType.Mineable m) {
      release();
      block.onBlockMinedEvent.invoke();
      foreach (var obtainable in m.obtainableBlock.value) {
        if (inventory.hasAmountOfBlocks(obtainable.blockType, m.maxSizeInInventory)) {
          block.onBlockMinedWhenInventoryFull.invoke();
          foreach (var effect in obtainable.inventoryIsFullEffect.value) block.tryToInvokeInventoryIsFullEffect(effect);
          return;
        }
        inventory.addBlocks(obtainable.blockType, m.singleMineValue);
        block.onBlockMinedWhenAddedToInventory.invoke();
      }
      unregister(block);
      Object.Destroy(block.gameObject);
    }

    /// <summary>
    /// Places type's base block on a free or replaceable cell for its cost. On a craftable block a
    /// craftable type makes the crafting table's first matching recipe instead, with its effect.
    /// </summary>
    public bool place(Point2D cell, BlockType type) {
      if (!inventory.hasAmountOfBlocks(type, type.costToPlace) || !tutorials.All(t => t.canPlaceBlock(cell, this))) return false;
      var craft = Option<BlocksCraftingTable.CraftingCombinationResult>.None;
      foreach (var existing in getBlock(cell)) {
        if (existing.blockType is BlockTypeCraftable a && type is BlockTypeCraftable b)
          craft = craftingTable.lookupFirstValidCraftingCombination(a, b);
        if (!existing.blockType.replaceable && craft.isNone) return false;
        data.removeBlock(cell);
        Object.Destroy(existing.gameObject);
      }
      inventory.consumeBlocks(type, type.costToPlace);
      var position = gridToWorldPos(cell);
      var placed = Object.Instantiate(craft.fold(type, c => c.resultingBlockType).baseBlock, position, Quaternion.identity, host.transform);
      foreach (var c in craft) c.spawnVfx(position);
      placed.invokeOnPlaced(this);
      foreach (var t in tutorials.ToArray()) foreach (var bp in t.blockPlacing.value) bp.invokeEventsOnBlock(cell, this);
      return true;
    }

    public void Dispose() {
      foreach (var c in coroutines.Concat(streams.Values)) c.stop();
      dt.Dispose();
      // Blocks the session made outside its level (the liquid explosion's water) end with it too.
      var inLevel = host.GetComponentsInChildren<Block>(true);
      foreach (var kv in data.rngBlocks(ref rng)) if (kv.Value && !inLevel.Contains(kv.Value)) Object.Destroy(kv.Value.gameObject);
    }
  }
}
