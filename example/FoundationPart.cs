// The first scene's small components, each run by the engine's own calls.
using System;
using Assets.Code.Currency;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.MiniScripts.BikerSpriteChange;
using Assets.MiniScripts.MadMax;
using Code.Blocks;
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example {
  public static class FoundationPart {
    /// <summary>
    /// Creates an empty named GameObject under parent. Passing false to SetParent keeps the new
    /// object's zero local position, identity rotation and unit scale relative to the parent, so
    /// the object sits at the parent's origin instead of keeping a world placement.
    /// </summary>
    public static GameObject child(GameObject parent, string name) {
      var go = new GameObject(name);
      go.transform.SetParent(parent.transform, false);
      return go;
    }

    /// <summary>
    /// Every call makes a fresh child, so two calls with the same parent and name give two sibling
    /// objects with that name.
    /// </summary>
    public static T add<T>(GameObject parent, string name) where T : Component =>
      child(parent, name).AddComponent<T>();

    /// <summary>
    /// A sprite that carries only a name. The show lines print sprite names, so that name is how
    /// one sprite is told from another in the output.
    /// </summary>
    public static Sprite sprite(string name) => new Sprite { name = name };

    // A button named name under parent whose click calls
    // onClick, a method of a component, wired as a scene wires it.
    public static Button button(GameObject parent, string name, UnityAction onClick) {
      // The button is a new child of parent, so the click target lives beside the component it
      // drives.
      var b = add<Button>(parent, name);
      b.onClick.AddListener(onClick);
      return b;
    }

    // Two renderers on one sprite-sheet material and one on another, animated by Animated.
    public static GameObject animatedSheets() {
      // Everything is configured on the prefab root, and the Instantiate call at the end returns
      // the copy that the scene uses.
      var root = Host.prefab("sheets");
      var material = new Material { name = "sheet" };
      foreach (var (name, m) in new[] { ("sheet1", material), ("sheet2", material), ("sheet3", new Material { name = "glow" }) }) {
        var r = add<SpriteRenderer>(root, name);
        r.sharedMaterial = m;
        // Each renderer gets its own Animated, while sheet1 and sheet2 reference the same Material
        // object. The show reads that material's offset and scale through sheet1.
        r.gameObject.AddComponent<Animated>();
      }
      return Object.Instantiate(root);
    }

    // A rider whose bindings swap the head (the body sprite is left null) and offset the
    // arm and leg joints when useOffset is set.
    public static GameObject biker(bool useOffset) {
      // SwapBikerSprites on the root holds the six part renderers, each on its own child named
      // after the part.
      var root = Host.prefab("biker");
      var swap = root.AddComponent<SwapBikerSprites>();
      swap.headSprite = add<SpriteRenderer>(root, "head");
      swap.bodySprite = add<SpriteRenderer>(root, "body");
      swap.upperArmSprite = add<SpriteRenderer>(root, "upperArm");
      swap.lowerArmSprite = add<SpriteRenderer>(root, "lowerArm");
      swap.upperLegSprite = add<SpriteRenderer>(root, "upperLeg");
      swap.lowerLegSprite = add<SpriteRenderer>(root, "lowerLeg");
      // Only head and body start with sprites. The four arm and leg renderers have none, so the
      // show prints "none" for upperArm.
      swap.headSprite.sprite = sprite("defaultHead");
      swap.bodySprite.sprite = sprite("defaultBody");
      // Each joint gets a child named "arm" or "leg" with a HingeJoint2D whose connected anchor
      // starts at (1, 1). That starting anchor is the baseline the show prints.
      foreach (var joint in new[] { "arm", "leg" }) {
        var go = child(root, joint);
        go.AddComponent<HingeJoint2D>().connectedAnchor = new Vector2(1, 1);
        // The name picks the binding type: "arm" gets BikerArmJointBinding, and any other name
        // (here only "leg") gets BikerLegJointBinding.
        if (joint == "arm") go.AddComponent<BikerArmJointBinding>(); else go.AddComponent<BikerLegJointBinding>();
      }
      var bindings = add<BikerSpriteBindings>(root, "bindings");
      bindings.useBikerOffset = useOffset;
      // The offsets are Arm (0.5, 0) and Leg (0, -0.5), and they sit alongside the useBikerOffset
      // flag.
      bindings.offSet = new BikerSpriteBindings.BikerOffSet { Arm = new Vector2(0.5f, 0), Leg = new Vector2(0, -0.5f) };
      bindings.headSprite = sprite("helmetHead");
      // set returns the component, so the calls chain and headSwap is the animation itself. It is
      // configured as the Head type, with "hurtHead" as the sprite to change to.
      var headSwap = swap.headSprite.gameObject.AddComponent<BikerSpriteSwapAnimation>()
        .set("spriteType", BikerSpriteSwapAnimation.SpriteType.Head)
        .set("spriteToChange", sprite("hurtHead"));
      button(root, "swapHead", headSwap.SwapToNewSprite);
      button(root, "swapBack", headSwap.SwapBack);
      return Object.Instantiate(root);
    }

    /// <summary>
    /// A ScaleTween with a duration of 0.5 and a target scale of (2, 2, 2), started by the "scale"
    /// button. The component returned is the instance's, whose localScale the show prints.
    /// </summary>
    public static ScaleTween scaleTween() {
      var root = Host.prefab("scaler");
      var tween = root.AddComponent<ScaleTween>().set("duration", 0.5f).set("scale", new Vector3(2, 2, 2));
      button(root, "scale", tween.invoke);
      return Object.Instantiate(root).GetComponent<ScaleTween>();
    }

    // An arrow pointing at the finish line from finish away.
    public static GameObject finishArrow(Vector3 finish) {
      // The finish line is a plain child placed at finish. The arrow's FinishLineIndicator gets
      // the arrow's own transform as parent and that child as target, and the show prints the
      // arrow's z rotation.
      var root = Host.prefab("finishArrow");
      var target = child(root, "finishLine");
      target.transform.position = finish;
      var arrow = child(root, "arrow");
      arrow.AddComponent<FinishLineIndicator>().set("parent", arrow.transform).set("target", target.transform);
      return Object.Instantiate(root);
    }

    public static CarJumpColliderReference jumpCollider() {
      // A "ground" child sits beside "carJump". GetComponentInChildren searches the instantiated
      // copy and finds carJump's component.
      var root = Host.prefab("jumpParts");
      child(root, "ground");
      add<CarJumpColliderReference>(root, "carJump");
      return Object.Instantiate(root).GetComponentInChildren<CarJumpColliderReference>();
    }

    // A block 2 wide and 1 high in the placement slot, sorted by its "sort-block" button.
    public static BlockOrderInLayer orderedBlock(Vector3 at) {
      // One sprite renderer, the placement flag on, and a 2 by 1 footprint. The position is set on
      // the instance after Instantiate, so only the copy moves; build passes (8, 3, 0).
      var root = Host.prefab("ordered");
      var order = root.AddComponent<BlockOrderInLayer>().set("sprites", new[] { add<SpriteRenderer>(root, "ordered-sprite") })
        .set("placement", true).set("width", 2).set("height", 1);
      button(root, "sort-block", order.setOrderInLayer);
      var block = Object.Instantiate(root).GetComponent<BlockOrderInLayer>();
      block.transform.position = at;
      return block;
    }

    public static CoinCollectedAnimation coinPopup() {
      var root = Host.prefab("coinPopup");
      // The popup's "_text" is the coin-label Text. build reads that same Text back to print its
      // text and alpha.
      root.AddComponent<CoinCollectedAnimation>().set("_text", add<Text>(root, "coin-label"));
      return Object.Instantiate(root).GetComponent<CoinCollectedAnimation>();
    }

    public static void build() {
      animatedSheets();
      biker(useOffset: true);
      var scaler = scaleTween();
      finishArrow(new Vector3(10, 10, 0));
      var jump = jumpCollider();
      // Only the block's SpriteRenderer is kept, because the show reads its sortingOrder.
      var order = orderedBlock(new Vector3(8, 3, 0)).GetComponentInChildren<SpriteRenderer>();
      var popup = coinPopup();
      var label = popup.GetComponentInChildren<Text>();
      // "popup N" parses its first argument with uint.Parse, so a negative or non-numeric amount
      // throws, and a missing argument fails on a[0]. The popup appears at (0, 1, 0).
      Program.commands["popup"] = a => popup.showAnimation(new Vector3(0, 1, 0), uint.Parse(a[0]), 1).build().managed().play();
      // Joins all arguments with spaces and feeds the same string to both the screen parser and
      // the mascot trigger lookup, so one command checks both.
      Program.commands["parse"] = a => Console.WriteLine($"  screen {string.Join(" ", a).parseScreensEnumE()}, mascot trigger {MascotTriggers2.getEnumFromString(string.Join(" ", a))}");
      // these components sit in the first scene, shown with world select
      Program.shows.Add(() => {
        // Reads MenuPart.main, so it depends on MenuPart having built Main. It prints only while
        // the world select screen is active.
        if (!(MenuPart.main.screens.sc.active.value is WorldSelectScreen.Init)) return;
        // The material is reached by name through sheet1; sheet2 shares it.
        var sheet = Program.obj("sheet1").GetComponent<Renderer>().sharedMaterial;
        Console.Write($"sheet: {sheet.name} offset {sheet.mainTextureOffset} scale {sheet.mainTextureScale} | biker:");
        foreach (var part in new[] { "head", "body", "upperArm" })
          Console.Write($" {part}={Program.obj(part).GetComponent<SpriteRenderer>().sprite?.name ?? "none"}");
        Console.WriteLine($" arm joint {Program.obj("arm").GetComponent<HingeJoint2D>().connectedAnchor}" +
          $" leg joint {Program.obj("leg").GetComponent<HingeJoint2D>().connectedAnchor}");
        Console.WriteLine($"scaler: {scaler.transform.localScale} | arrow: {Program.obj("arrow").transform.eulerAngles.z:0.#} degrees" +
          $" | jump collider: last ground contact at {jump.lastCollisionTime:0.00} s | block sorting order {order.sortingOrder}" +
          $" | coin popup '{label.text}' at {popup.transform.position} alpha {label.color.a:0.##}");
      });
    }
  }
}
