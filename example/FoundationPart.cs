// The first scene's small components, each run by the engine's own calls.
using System;
using Assets.MiniScripts.BikerSpriteChange;
using Assets.MiniScripts.MadMax;
using Code.Blocks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example {
  public static class FoundationPart {
    public static GameObject child(GameObject parent, string name) {
      var go = new GameObject(name);
      go.transform.SetParent(parent.transform, false);
      return go;
    }

    public static T add<T>(GameObject parent, string name) where T : Component =>
      child(parent, name).AddComponent<T>();

    public static Sprite sprite(string name) => new Sprite { name = name };

    /// <summary>A button named <paramref name="name"/> under <paramref name="parent"/> whose click calls
    /// <paramref name="onClick"/>, a method of a component, wired as a scene wires it.</summary>
    public static Button button(GameObject parent, string name, UnityAction onClick) {
      var b = add<Button>(parent, name);
      b.onClick.AddListener(onClick);
      return b;
    }

    /// <summary>Two renderers on one sprite-sheet material, animated by <see cref="Animated"/>.</summary>
    public static GameObject animatedSheets() {
      var root = Host.prefab("sheets");
      var material = new Material { name = "sheet" };
      foreach (var name in new[] { "sheet1", "sheet2" }) {
        var r = add<SpriteRenderer>(root, name);
        r.sharedMaterial = material;
        r.gameObject.AddComponent<Animated>();
      }
      return Object.Instantiate(root);
    }

    /// <summary>A rider whose bindings swap the head (the body sprite is left null) and offset the
    /// arm and leg joints when <paramref name="useOffset"/> is set.</summary>
    public static GameObject biker(bool useOffset) {
      var root = Host.prefab("biker");
      var swap = root.AddComponent<SwapBikerSprites>();
      swap.headSprite = add<SpriteRenderer>(root, "head");
      swap.bodySprite = add<SpriteRenderer>(root, "body");
      swap.upperArmSprite = add<SpriteRenderer>(root, "upperArm");
      swap.lowerArmSprite = add<SpriteRenderer>(root, "lowerArm");
      swap.upperLegSprite = add<SpriteRenderer>(root, "upperLeg");
      swap.lowerLegSprite = add<SpriteRenderer>(root, "lowerLeg");
      swap.headSprite.sprite = sprite("defaultHead");
      swap.bodySprite.sprite = sprite("defaultBody");
      foreach (var joint in new[] { "arm", "leg" }) {
        var go = child(root, joint);
        go.AddComponent<HingeJoint2D>().connectedAnchor = new Vector2(1, 1);
        if (joint == "arm") go.AddComponent<BikerArmJointBinding>(); else go.AddComponent<BikerLegJointBinding>();
      }
      var bindings = add<BikerSpriteBindings>(root, "bindings");
      bindings.useBikerOffset = useOffset;
      bindings.offSet = new BikerSpriteBindings.BikerOffSet { Arm = new Vector2(0.5f, 0), Leg = new Vector2(0, -0.5f) };
      bindings.headSprite = sprite("helmetHead");
      var headSwap = swap.headSprite.gameObject.AddComponent<BikerSpriteSwapAnimation>()
        .set("spriteType", BikerSpriteSwapAnimation.SpriteType.Head)
        .set("spriteToChange", sprite("hurtHead"));
      button(root, "swapHead", headSwap.SwapToNewSprite);
      button(root, "swapBack", headSwap.SwapBack);
      return Object.Instantiate(root);
    }

    public static ScaleTween scaleTween() {
      var root = Host.prefab("scaler");
      var tween = root.AddComponent<ScaleTween>().set("duration", 0.5f).set("scale", new Vector3(2, 2, 2));
      button(root, "scale", tween.invoke);
      return Object.Instantiate(root).GetComponent<ScaleTween>();
    }

    /// <summary>An arrow pointing at the finish line from <paramref name="finish"/> away.</summary>
    public static GameObject finishArrow(Vector3 finish) {
      var root = Host.prefab("finishArrow");
      var target = child(root, "finishLine");
      target.transform.position = finish;
      var arrow = child(root, "arrow");
      arrow.AddComponent<FinishLineIndicator>().set("parent", arrow.transform).set("target", target.transform);
      return Object.Instantiate(root);
    }

    public static CarJumpColliderReference jumpCollider() {
      var root = Host.prefab("jumpParts");
      child(root, "ground");
      add<CarJumpColliderReference>(root, "carJump");
      return Object.Instantiate(root).GetComponentInChildren<CarJumpColliderReference>();
    }

    public static void build() {
      animatedSheets();
      biker(useOffset: true);
      var scaler = scaleTween();
      finishArrow(new Vector3(10, 10, 0));
      var jump = jumpCollider();
      Program.shows.Add(() => {
        var sheet = Program.obj("sheet1").GetComponent<Renderer>().sharedMaterial;
        Console.WriteLine($"sheet: {sheet.name} offset {sheet.mainTextureOffset} scale {sheet.mainTextureScale}");
        Console.Write("biker:");
        foreach (var part in new[] { "head", "body", "upperArm" })
          Console.Write($" {part}={Program.obj(part).GetComponent<SpriteRenderer>().sprite?.name ?? "none"}");
        Console.WriteLine($" arm joint {Program.obj("arm").GetComponent<HingeJoint2D>().connectedAnchor}" +
          $" leg joint {Program.obj("leg").GetComponent<HingeJoint2D>().connectedAnchor}");
        Console.WriteLine($"scaler: {scaler.transform.localScale}");
        Console.WriteLine($"arrow: {Program.obj("arrow").transform.eulerAngles.z:0.#} degrees");
        Console.WriteLine($"jump collider: last ground contact at {jump.lastCollisionTime:0.00} s");
      });
    }
  }
}
