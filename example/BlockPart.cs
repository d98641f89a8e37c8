// Block world 1: the hills world's 13th level is a block world (MinecraftLevel): a water basin, a sand stream into a
// shaft, sand over a water cup, stone, wood, grass, bedrock, a laser, item blocks to mine (sponge, liquid explosion,
// annihilator), lights and a recipe (stone + wood = torch). Touches reach the play session as mouse presses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Models;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Screens.PlayUI;
using Assets.modules.code_events.Events;
using Code.Blocks;
using Code.Blocks.ConsumableItems;
using Code.Blocks.tweens;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Components.Swiping;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tweeners;
using UnityEngine;
using UnityEngine.UI;
using static Example.FoundationPart;
using Mineable = Code.Blocks.BlockType.Mineable;
using Object = UnityEngine.Object;
using Tool = Code.Blocks.MiningTools.MiningTool;
using Time_ = Code.Blocks.MiningTools.MiningTime;

namespace Example {
  /// <summary>
  /// Builds the block world. kinds() makes the block types and prefabs, parameters() and
  /// inventory() prepare the play screen, and level()/demoLevel() lay the map out as a level
  /// prefab. levels() replaces world 0's level entry with it. build() registers the console
  /// commands and the show that prints the grid, inventory, lights and effects.
  /// </summary>
  public static class BlockPart {
    // A scene's event target: says its name when fired.
    public class Said : CodeEvent {
      /// <summary>
      /// Shared by every Said and by subclasses that call base.onEvent. It keeps the fired names in
      /// order and is cleared only by build().
      /// </summary>
      public static readonly List<string> heard = new List<string>();
      public override void onEvent() {
        // Component.name is the name of the GameObject, so this records the name given to
        // add<Said>(parent, name).
        heard.Add(name);
        Console.WriteLine($"  event: {name}");
      }
    }

    /// <summary>
    /// Zero-based index into world 0's levels, so entry 12 is the 13th level; both levels() and the
    /// "blocks" command use it.
    /// </summary>
    public const int levelIndex = 12;
    /// <summary>
    /// Keyed by kind name, filled by kind() and cleared by kinds(). parameters(), demoLevel() and
    /// Blocks2Part look up names here, so kinds() must run first or the lookups throw
    /// KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<string, BlockType> types = new Dictionary<string, BlockType>();
    /// <summary>
    /// Type to map character. level() scans it in reverse, placing every type whose symbol matches
    /// a cell's character, and show() uses it to draw the grid back.
    /// </summary>
    public static readonly Dictionary<BlockType, char> symbols = new Dictionary<BlockType, char>();
    public static BlockGridManagerParameters gridParameters;
    /// <summary>
    /// Six rows of 14 cells, top row first. '.' has no entry in symbols, so it leaves the cell
    /// empty. show() hard-codes the width 14 and uses map.Length for the height.
    /// </summary>
    static readonly string[] map = {
      "..~........ow|",
      "#.~.#....:....",
      "#.~.##.##.#.oo",
      "#.~.##.##~#PXA",
      "#o..##.##~#ow,",
      "##############"
    };

    /// <summary>
    /// Wraps one new Said component in an array, the form the block and level event fields take.
    /// </summary>
    public static CodeEvent[] said(GameObject parent, string name) => new CodeEvent[] { add<Said>(parent, name) };

    /// <summary>
    /// An option holding a BlockEffect with a 0.5 s duration on the prefab named name; kind(),
    /// mineable() and interactions() take their pulses from here.
    /// </summary>
    static UnityOptionBlockEffect effect(string name) => (UnityOptionBlockEffect) new UnityOptionBlockEffect()
      .set(F.some(Host.prefab(name).AddComponent<BlockEffect>().set("_duration", 0.5f)));

    /// <summary>
    /// Builds the mining data for a kind. Each (tool, time) pair is written into the durations by
    /// tool, so a repeated tool keeps its last time. Wood, for example, gets Axe → Short and
    /// Pickaxe → Long. Obtaining gives the block type obtained, with the "full-pulse" effect when
    /// the inventory is full.
    /// </summary>
    public static Mineable mineable(float hp, BlockType obtained, uint max, params (Tool, Time_)[] tools) {
      var durations = new BlockType.MiningDurations();
      foreach (var (tool, time) in tools) durations[tool] = time;
      var obtainable = new Mineable.ObtainableBlock().set("_blockType", obtained).set("_inventoryIsFullEffect", effect("full-pulse"));
      return new Mineable(hp, (Mineable.UnityOptionObtainableBlock) new Mineable.UnityOptionObtainableBlock().set(F.some(obtainable)), 1, max, durations);
    }

    // Block.Interaction (private to Block): evt fires when a block of with is on side.
    public static Array interactions(Block.InteractionSide side, BlockType with, CodeEvent[] evt) {
      // The nested type is looked up by name; if it can't be found, GetNestedType returns null and
      // Array.CreateInstance throws.
      var type = typeof(Block).GetNestedType("Interaction", BindingFlags.NonPublic);
      // A typed one-element array, so it can be assigned to the block's interactions field.
      var all = Array.CreateInstance(type, 1);
      // The true argument lets Activator use a non-public constructor. The entry gets the side,
      // the event, the single partner type and the "wet-pulse" effect.
      all.SetValue(Activator.CreateInstance(type, true).set("_interactionSide", side).set("_evt", evt)
        .set("types", new[] { with }).set("_effect", effect("wet-pulse")), 0);
      return all;
    }

    // A block kind: its type asset and base block prefab (sprites, events said by name), drawn as symbol.
    public static B kind<B, T>(string name, char symbol, Func<T, Mineable> mine = null) where B : Block where T : BlockType {
      // Each call creates a new type asset named after the kind.
      var type = ScriptableObject.CreateInstance<T>();
      type.name = name;
      var root = Host.prefab(name);
      var sprites = add<SpriteRenderer>(root, "sprites");
      // The block prefab says "{name}-placed", "{name}-mined" and "{name}-full" through Said
      // components, so those names land in Said.heard.
      var block = root.AddComponent<B>().set("_blockType", type).set("_spritesParent", sprites.transform)
        .set("_spriteRenderers", new[] { sprites }).set("onBlockPlacedEvt", said(root, $"{name}-placed"))
        .set("_onBlockMinedEvent", said(root, $"{name}-mined")).set("_onBlockMinedWhenInventoryFull", said(root, $"{name}-full"))
        .set("onPlacedEffect", effect("placed-pulse")).set("interactions", interactions(0, null, CodeEvent.empty));
      // The type points back to the block prefab as its base block. mine is given this same type,
      // so a mined block yields its own kind. With no mine function the type is marked not
      // mineable.
      type.set("_UIRepresentation", sprite(name)).set("_baseBlock", block)
        .set("_mineable", new BlockType.UnityOptionMineable().set(mine == null ? F.none<Mineable>() : F.some(mine(type))));
      // A repeated name overwrites the earlier types entry, but the older type keeps its place in
      // symbols.
      types[name] = type;
      symbols[type] = symbol;
      return block;
    }

    /// <summary>
    /// Only blocks given a receiver appear in show()'s light list; the receiver tints the block's
    /// own sprite renderers from a white base.
    /// </summary>
    static void lit(Block b) => b.gameObject.AddComponent<BlockLightReceiver>().set("sprites", b.spriteRenderers).set("baseColor", Color.white);

    public static void kinds() {
      // Clearing first means calling kinds() again leaves no types from an earlier run.
      types.Clear();
      symbols.Clear();
      kind<Block, BlockTypeUndestroyable>("bedrock", '#');
      kind<Block, BlockTypeLaser>("laser", '|');
      kind<Block, BlockTypeReplaceable>("grass", ',', t => mineable(0.2f, t, 20, (Tool.Shovel, Time_.Short)));
      // Water is created before stone because stone's interaction needs water's type.
      var water = kind<LiquidBlock, BlockTypeReplaceable>("water", '~');
      var stone = kind<Block, BlockTypeCraftable>("stone", 'o', t => mineable(0.5f, t, 20, (Tool.Pickaxe, Time_.Medium)));
      // Replaces the placeholder interaction: stone says "stone-wet" when a water block is on its
      // top side.
      stone.set("interactions", interactions(Block.InteractionSide.Top, water.blockType, said(stone.gameObject, "stone-wet")));
      var wood = kind<Block, BlockTypeCraftable>("wood", 'w', t => mineable(0.4f, t, 20, (Tool.Axe, Time_.Short), (Tool.Pickaxe, Time_.Long)));
      lit(stone);
      lit(wood);
      // The torch is the recipe's output and emits light over a distance of 3.
      kind<Block, BlockTypeCraftable>("torch", 'T', t => mineable(0.2f, t, 20, (Tool.Pickaxe, Time_.Short)))
        .gameObject.AddComponent<BlockLightSource>().set("_lightDistance", 3f);
      // Sand is the only kind given 1 instead of 20 for the last mining argument.
      kind<SandBlock, BlockTypeCraftable>("sand", ':', t => mineable(0.1f, t, 1, (Tool.Pickaxe, Time_.Short)));
      var sponge = kind<MinecraftSponge, BlockTypeCraftable>("sponge", 'P', t => mineable(0.1f, t, 20, (Tool.Pickaxe, Time_.Short)));
      // The sponge gets radius 2 and a suction duration between 0.2 and 0.4 s, and says
      // "sponge-sucks" on placing.
      sponge.set("radius", 2u).set("suctionDuration", new FRange(0.2f, 0.4f)).set("onPlace", said(sponge.gameObject, "sponge-sucks"));
      var explosion = kind<LiquidBlockExplode, BlockTypeCraftable>("explosion", 'X', t => mineable(0.1f, t, 20, (Tool.Pickaxe, Time_.Short)));
      // The explosion uses water as its liquid, with quantity 4 and radius 1, and says "splash"
      // when it starts.
      explosion.set("liquidBlock", water).set("quantity", 4).set("radius", 1u).set("onStart", said(explosion.gameObject, "splash"));
      var annihilator = kind<BlockAnihilator, BlockTypeCraftable>("annihilator", 'A', t => mineable(0.1f, t, 20, (Tool.Pickaxe, Time_.Short)));
      // The annihilator's block field is its own prefab. It takes 5 steps of 0.2 s in x direction
      // 1 after a 0.2 s delay, saying "annihilated" per destroyed target and "annihilator-gone" on
      // its own removal.
      annihilator.set("block", annihilator).set("stepCount", 5u).set("stepDuration", 0.2f).set("delayBeforeStart", 0.2f).set("stepDirectionX", 1)
        .set("onTargetBlockDestroy", said(annihilator.gameObject, "annihilated")).set("onSelfDestroy", said(annihilator.gameObject, "annihilator-gone"));
    }

    // The grid's parameters on the play screen: unit blocks, liquid every 0.1 s, sand every 0.2 s, the recipe stone + wood = torch.
    public static BlockGridManagerParameters parameters() {
      // Particles shown when the recipe crafts.
      var sparks = Host.prefab("craft-sparks").AddComponent<ParticleSystem>();
      // The casts hold because kinds() creates stone and wood as BlockTypeCraftable. The torch
      // type is the third argument.
      var recipe = new BlocksCraftingTable.CraftingType((BlockTypeCraftable) types["stone"], (BlockTypeCraftable) types["wood"], types["torch"],
        (UnityOptionParticleSystem) new UnityOptionParticleSystem().set(F.some(sparks)));
      var table = ScriptableObject.CreateInstance<BlocksCraftingTable>().set("_crafting", new[] { recipe });
      // 1×1 blocks match place(), which puts block (x, y) at world (x, y), and the grid helper's
      // 1×1 cells.
      return new BlockGridManagerParameters().set("_blockWidth", 1f).set("_blockHeight", 1f).set("_craftingTable", table);
    }

    // The inventory in the block world's play UI: slots carousel, swipe area (swipe-left, swipe-right), arrows.
    public static BlockInventory inventory(GameObject ui) {
      var root = child(ui, "inventory");
      // Slot prefab; show() reads the Text under each slot as its count.
      var slot = Host.prefab("slot").AddComponent<BlockInventorySlot>();
      slot.set("blockRepresentation", add<Image>(slot.gameObject, "slot-image")).set("blockCountText", add<Text>(slot.gameObject, "slot-count"));
      var swipe = add<SwipeMonoBehaviour>(root, "inventory-swipe");
      // The swipe area's two ends sit 100 units left and right of its centre.
      child(swipe.gameObject, "swipe-left").transform.localPosition = new Vector3(-100, 0, 0);
      child(swipe.gameObject, "swipe-right").transform.localPosition = new Vector3(100, 0, 0);
      var carousel = add<BlockInventoryCarousel>(root, "inventory-slots").set("_mainItem", add<UIClickForwarder>(root, "inventory-main"));
      return root.AddComponent<BlockInventory>().set("slotCarousel", carousel).set("swipe", swipe).set("slotPrefab", slot)
        .set("next", add<UIClickForwarder>(root, "inventory-next")).set("previous", add<UIClickForwarder>(root, "inventory-prev"));
    }

    /// <summary>
    /// The position is in world space, so cell (x, y) lands at world (x, y) whatever root's own
    /// position.
    /// </summary>
    public static Block place(GameObject root, BlockType type, int x, int y) =>
      Object.Instantiate(type.baseBlock, new Vector3(x, y, 0), Quaternion.identity, root.transform);

    // A block world level prefab with the blocks of rows (top row first, row 0 at the bottom), the car 1 below the grid.
    public static GameObject level(BaseCar car, StandardPlayUI ui, string[] rows) {
      var root = Host.prefab("blocks-level");
      var spawn = child(root, "spawn");
      // The car starts at world (6, -1), one below row 0 of the grid.
      spawn.transform.position = new Vector3(6, -1, 0);
      for (var row = 0; row < rows.Length; row++)
        for (var x = 0; x < rows[row].Length; x++)
          foreach (var kv in symbols.Where(kv => kv.Value == rows[row][x])) place(root, kv.Key, x, rows.Length - 1 - row);
      // Starts with no creature spawners, no mining tutorial and no items to collect;
      // Blocks2Part.levels() fills these in later.
      root.AddComponent<MinecraftLevel>().set("_car", car).set("_carSpawn", spawn.transform).set("_playUI", ui)
        .set("_dayCycleBindings", new DayCycleBindings().set("_creatureSpawners", new CreatureSpawner[0]))
        .set("_miningTutorial", new UnityOptionBlockMiningTutorial()).set("_itemsToCollect", new MinecraftLevel.UnityOptionItemsToCollect());
      return root;
    }

    public static BlockStream stream(GameObject root, BlockType type, float seconds, int x, int y) {
      // Spawns the given type's base block, with _spawnTime set to seconds, from world (x, y).
      var s = add<BlockStream>(root, "stream").set("spawn", type.baseBlock).set("_spawnTime", seconds);
      s.transform.position = new Vector3(x, y, 0);
      return s;
    }

    // The light manager (global light 0.2, light distance 10) with a dusk tween of its global light to -0.5 in a second.
    public static BlockLightManager lights(GameObject root) {
      var gradient = new Gradient();
      // Black at 0 to white at 1, fully opaque throughout.
      gradient.SetKeys(new[] { new GradientColorKey(Color.black, 0), new GradientColorKey(Color.white, 1) }, new[] { new GradientAlphaKey(1, 0) });
      var lights = add<BlockLightManager>(root, "lights").set("renderDistance", 30f).set("lightDistance", 10f).set("colorGradient", gradient);
      // The starting value matches the dusk tween's start of 0.2.
      lights.globalLightValue = 0.2f;
      var dusk = add<BlockLightManager_GlobalLightValue>(root, "dusk-light").set("_target", lights).set("_start", 0.2f).set("_end", -0.5f);
      // The manager is named "dusk". Blocks2Part finds it by that name, and the "tween" command
      // plays it by object name.
      add<FunTweenManager>(root, "dusk").set("_elements", new SerializedTweenTimelineElement[] { dusk });
      return lights;
    }

    // The demo level from map with a stray bedrock in a taken cell, the sand stream, the lights, a
    // shadow (negative light) and a grid helper.
    static GameObject demoLevel(BaseCar car, StandardPlayUI ui) {
      var root = level(car, ui, map);
      // Cell (13, 0) already holds bedrock from the bottom map row. This second one is moved 0.2
      // to the right, off the grid's cell centres.
      place(root, types["bedrock"], 13, 0).transform.position = new Vector3(13.2f, 0, 0);
      // The stream spawns sand every 0.5 s above the shaft at (6, 4).
      stream(root, types["sand"], 0.5f, 6, 4);
      lights(root);
      // A negative light of distance 2 at (12, 5) darkens instead of lighting.
      add<BlockLightSource>(root, "shadow").set("_lightDistance", 2f).set("negativeLight", true).transform.position = new Vector3(12, 5, 0);
      // 14 columns by 6 rows matches map; the "validate" command checks the grid through this
      // helper.
      add<BlockGridHelper>(root, "grid-helper").set("blockWidth", 1f).set("blockHeight", 1f).set("columnCount", 14).set("rowCount", 6).set("centerGrid", false);
      return root;
    }

    // After the play part: the block world level in place of hills level 13, the grid's parameters on the play screen.
    public static void levels() {
      // kinds() must come first, since parameters() and demoLevel() read the types.
      kinds();
      var ui = PlayPart.playUI();
      inventory(ui.gameObject);
      PlayPart.binding.blockGridParameters = parameters();
      // Overwrites world 0's 13th level entry with the block level, built with PlayPart's car and
      // the UI that just got the inventory.
      MenuPart.main.worlds[0].data.levels[levelIndex] = demoLevel(PlayPart.car(), ui);
    }

    // A press on the cell's point of the screen, held from the next frame on.
    public static void touch(int x, int y) {
      // The cell's world point is converted through the game camera, so touches follow grid
      // coordinates.
      Input.mousePosition = PlayPart.binding.gameCamera.WorldToScreenPoint(new Vector3(x, y, 0));
      Input.setKey(KeyCode.Mouse0, true);
      // The key stays down until release() is called.
      Host.step();
    }

    public static void release() {
      Input.setKey(KeyCode.Mouse0, false);
      Host.step();
    }

    /// <summary>
    /// Position with at most one decimal, e.g. (13.2,0).
    /// </summary>
    static string at(Component c) => $"({c.transform.position.x:0.#},{c.transform.position.y:0.#})";

    static void show() {
      // Iterates the optional play screen and its optional grid, so nothing prints outside a block
      // level.
      foreach (var s in PlayScreen.instance) foreach (var grid in s.blockGrid) {
        for (var y = map.Length - 1; y >= 0; y--)
          Console.WriteLine($"  {y} " + new string(Enumerable.Range(0, 14).Select(x => grid.getBlock(new Point2D(x, y)).fold('.', b => symbols[b.blockType])).ToArray()));
        Console.WriteLine($"  inventory (selected {grid.inventory.currentlySelectedBlockType.value.fold("-", t => t.name)}): " +
          string.Join(" | ", s.playUI.GetComponentsInChildren<BlockInventorySlot>().Select(slot => $"{slot.type.fold("?", t => t.name)} {slot.GetComponentInChildren<Text>().text}")));
        Console.WriteLine($"  lights (global {Program.obj("lights").GetComponent<BlockLightManager>().globalLightValue:0.##}): " + string.Join(" ",
          Object.FindObjectsOfType<BlockLightReceiver>().Select(r => $"{symbols[r.GetComponent<Block>().blockType]}{at(r)}={r.GetComponent<Block>().spriteRenderers[0].color.r:0.##}")));
        // Lists the live BlockEffect and ParticleSystem objects, and prints nothing when there are
        // none.
        var effects = Object.FindObjectsOfType<BlockEffect>().Select(e => e.name).Concat(Object.FindObjectsOfType<ParticleSystem>().Select(p => p.name)).ToArray();
        if (effects.Length > 0) Console.WriteLine("  effects: " + string.Join(" ", effects));
      }
    }

    public static void build() {
      // Clears the names heard in any earlier run.
      Said.heard.Clear();
      Program.shows.Add(show);
      // Starts the block level by the same index that levels() replaced.
      Program.commands["blocks"] = a => MenuPart.main.screens.startLevel(MenuPart.main.worlds[0], new LevelId(levelIndex));
      Program.commands["touch"] = a => touch(int.Parse(a[0]), int.Parse(a[1]));
      Program.commands["release"] = a => release();
      // Enum.Parse throws on a name that isn't a MiningTool.
      Program.commands["tool"] = a => MiningTools.addItem(Enum.Parse<Tool>(a[0]));
      // One argument plays forward; any second argument passes false to play.
      Program.commands["tween"] = a => Program.obj(a[0]).GetComponent<FunTweenManager>().manager.play(a.Length < 2);
      Program.commands["validate"] = a => {
        var helper = Program.obj("grid-helper").GetComponent<BlockGridHelper>();
        helper.validateGrid();
        // The gizmo lines are cleared first, so the count covers only this draw.
        Gizmos.lines.Clear();
        helper.OnDrawGizmos();
        Console.WriteLine($"  gizmo: {Gizmos.lines.Count} lines");
      };
    }
  }
}
