// The older block version (Assets.Code.Blocks): the first world's last level holds its blocks, grid helper and block
// lights; a block inventory the example feeds through its public calls (the code that fed it is not in the first commit).
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Blocks;
using Assets.Code.Models;
using Assets.Code.Screens.PlayScreen;
using com.tinylabproductions.TLPLib.Components;
using UnityEngine;
using UnityEngine.UI;
using static Example.FoundationPart;
using BlockType = Code.Blocks.BlockType;

namespace Example {
  public static class OldBlocksPart {
    /// <summary>
    /// Filled by build, and read by the inventory commands and the inventory line.
    /// </summary>
    public static BlockInventory.Init inventory;
    /// <summary>
    /// Maps "dirt", "stone" and "gold" to their block types; the add and use commands index it by
    /// name, so any other name throws.
    /// </summary>
    public static Dictionary<string, BlockType> types;

    /// <summary>
    /// The type's UI sprite and its own name both carry the given name. The inventory line prints
    /// t.name.
    /// </summary>
    public static BlockType type(string name) {
      var t = ScriptableObject.CreateInstance<Code.Blocks.BlockTypeReplaceable>().set("_UIRepresentation", sprite(name));
      t.name = name;
      return t;
    }
    /// <summary>
    /// Every block is dirt, whatever its name. A lit block's BlockLight tints only its own
    /// renderer, starting from white.
    /// </summary>
    static void block(GameObject root, string name, float x, float y, bool light = false) {
      var r = add<SpriteRenderer>(root, name);
      r.transform.position = new Vector3(x, y, 0);
      if (light) r.gameObject.AddComponent<BlockLight>().set("sprites", new[] { r }).set("baseColor", Color.white);
      r.gameObject.AddComponent<Block>().set("_blockType", types["dirt"]);
    }

    // 1x1 blocks: old-a snaps from (1.4, 0) to (1, 0), old-c wants old-b's slot (3, 1); old-a and old-far
    // (30, 0) are lit: white at the car, black 10 away, within 20 of it.
    public static void level(GameObject root) {
      // Sets a 1 by 1 cell size, so a block position maps to a cell of that size.
      child(root, "old-grid").AddComponent<BlockGridHelper>().set("blockWidth", 1f).set("blockHeight", 1f);
      block(root, "old-a", 1.4f, 0, true);
      block(root, "old-b", 3, 1);
      block(root, "old-c", 3.3f, 0.8f);
      block(root, "old-far", 30, 0, true);
      // The gradient goes from white at 0 to black at 1, with alpha 1 throughout.
      var g = new Gradient();
      g.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.black, 1) }, new[] { new GradientAlphaKey(1, 0) });
      child(root, "old-lights").AddComponent<BlockLightManager>().set("lightDistance", 10f).set("colorGradient", g).set("renderDistance", 20f);
    }

    // A live inventory of defaultSlots empty slots, with its next and previous buttons.
    public static BlockInventory.Init newInventory(uint defaultSlots = 2) {
      // The slot template stays a prefab. Its count Text is what the inventory line reads from
      // each slot.
      var slot = Host.prefab("old-slot");
      slot.AddComponent<BlockInventorySlot>().set("blockRepresentation", add<Image>(slot, "old-slot-icon"))
        .set("blockCountText", add<Text>(slot, "old-slot-count")).set("clicked", add<UIClickForwarder>(slot, "old-slot-button"));
      var root = Host.prefab("old-inventory");
      var inv = root.AddComponent<BlockInventory>().set("slotCarousel", add<BlockInventoryCarousel>(root, "old-slots"))
        .set("next", add<UIClickForwarder>(root, "old-next")).set("previous", add<UIClickForwarder>(root, "old-prev"))
        .set("slotPrefab", slot.GetComponent<BlockInventorySlot>()).set("defaultSlotCount", defaultSlots);
      // Only the inventory is instantiated, and it is wrapped in its Init, which the commands
      // drive.
      return new BlockInventory.Init(UnityEngine.Object.Instantiate(inv));
    }

    /// <summary>
    /// Looked up again on every call, so it reflects the slots as they are now; old-slot indexes
    /// into it.
    /// </summary>
    public static BlockInventorySlot[] slots => Program.obj("old-slots").GetComponentsInChildren<BlockInventorySlot>();
    /// <summary>
    /// One decimal at most, so 1.4 prints as 1.4 and 3.0 as 3.
    /// </summary>
    static string f(Vector3 v) => $"({v.x:0.#}, {v.y:0.#})";
    /// <summary>
    /// True only when a grid manager exists and the cell at the block's grid position holds this
    /// very block. A block whose cell holds another block prints without "slotted".
    /// </summary>
    static bool slotted(Block b) => BlockGridManager.instance.fold(false, m => m.getBlock(m.worldToGridPos(b.transform.position)).fold(false, x => x == b));

    static void show() {
      // Blocks are found, inactive ones included, through the grid helper's parent. When no
      // old-grid is found, blocks is null and the block lines are skipped.
      var blocks = Host.find("old-grid")?.transform.parent.GetComponentsInChildren<Block>(true);
      if (blocks != null) {
        Console.WriteLine($"  old grid: manager {(BlockGridManager.instance.isSome ? "on" : "none")} | " + string.Join(" | ", blocks.Select(b =>
          $"{b.name} {f(b.transform.position)}{(b.gameObject.activeSelf ? "" : " off")}{(slotted(b) ? " slotted" : "")}")));
        // Prints the red channel of each lit block's colour: 1 for white, 0 for black.
        Console.WriteLine("  old lights: " + string.Join(" | ", blocks.Where(b => b.GetComponent<BlockLight>()).Select(b => $"{b.name} {b.GetComponent<SpriteRenderer>().color.r:0.##}")));
      }
      // the inventory, while its level plays or when it changed
      var line = inventoryLine();
      // The assignment updates shownInventory, so outside the level the line prints only when it
      // changes.
      if (blocks != null || line != shownInventory) Console.WriteLine(shownInventory = line);
    }
    static string shownInventory;
    /// <summary>
    /// Shows "-" when no type is selected, and each slot as "empty" or as the type name with its
    /// count text.
    /// </summary>
    static string inventoryLine() => $"  old inventory: selected {inventory.currentlySelectedBlockType.value.fold("-", t => t.name)} | " +
      string.Join(" | ", slots.Select(s => s.type.fold("empty", t => $"{t.name} {s.GetComponentInChildren<Text>().text}")));

    public static void build() {
      // A fresh start, as the engine's reload of the scripts clears this static.
      foreach (var m in BlockGridManager.instance) m.Dispose();
      var hills = MenuPart.main.worlds[0];
      types = new[] { "dirt", "stone", "gold" }.ToDictionary(n => n, type);
      // The old blocks go into the hills world's last level.
      level(hills.data.levels.Last());
      inventory = newInventory();
      // Records a baseline so the first show prints the inventory only if it has already changed.
      shownInventory = inventoryLine();
      // Starts level id Length - 1, so with 14 hills levels that is id 13, the level holding the
      // old blocks.
      Program.commands["old-play"] = a => MenuPart.main.screens.startLevel(hills, new LevelId(hills.data.levels.Length - 1));
      // "car" moves the play screen's car, and any other name moves that object. x and y are
      // parsed as floats and z is set to 0.
      Program.commands["old-move"] = a => (a[0] == "car" ? PlayScreen.carInstance.get.transform : Program.obj(a[0]).transform).position =
        new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0);
      Program.commands["old-on"] = a => Program.obj(a[0]).SetActive(true);
      Program.commands["old-off"] = a => Program.obj(a[0]).SetActive(false);
      Program.commands["old-validate"] = a => Program.obj("old-grid").GetComponent<BlockGridHelper>().validateGrid();
      // The count is parsed with uint.Parse, so a negative count throws.
      Program.commands["old-add"] = a => inventory.addBlocks(types[a[0]], uint.Parse(a[1]));
      Program.commands["old-use"] = a => Console.WriteLine($"  consumed: {inventory.consumeBlocks(types[a[0]], uint.Parse(a[1]))}");
      // The slot index is parsed as an int, and an index past the last slot throws.
      Program.commands["old-slot"] = a => Host.click(slots[int.Parse(a[0])].GetComponentInChildren<UIClickForwarder>().gameObject);
      Program.shows.Add(show);
    }
  }
}
