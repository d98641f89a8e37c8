/*
 * Checks self-contained scene pieces built by FoundationPart and driven through Host: sprite-sheet
 * animation, the biker sprite swap, a scale tween, a finish arrow, a jump collider, block sort
 * order, TimerData stepping, a coin popup timeline, enum parsing and per-renderer pointer fading.
 * Every test starts from a reset Host, builds one piece, advances frames with Host.step or sends
 * clicks and contacts, then asserts on the resulting components. Most tests read objects back by
 * name through Program.obj.
 */
using Assets.Code.Currency;
using Assets.Code.Screens.enums;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FoundationTests {
  /// <summary>
  /// xUnit creates a new instance for each test, so this reset runs before every test and no scene
  /// objects carry over between tests.
  /// </summary>
  public FoundationTests() => Host.reset();

  /// <summary>
  /// Reads the sprite currently shown by the named object, so swaps can be checked by sprite name.
  /// </summary>
  static Sprite spriteOf(string name) => Program.obj(name).GetComponent<SpriteRenderer>().sprite;

  [Fact]
  public void animatedSheetStepsTilesOnOneMaterialCopy() {
    var sheets = FoundationPart.animatedSheets();
    // Captured before any frame runs, so the later NotSame check can show that the renderers moved
    // to a copied material.
    var original = sheets.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial;
    Host.step(10); // 0.2 s at 30 frames a second: tile 6, the third column of the second row
    var r1 = sheets.transform.GetChild(0).GetComponent<Renderer>();
    var r2 = sheets.transform.GetChild(1).GetComponent<Renderer>();
    // Both children must end up on the same copy, so one offset update moves every tile at once.
    Assert.Same(r1.sharedMaterial, r2.sharedMaterial);
    Assert.NotSame(original, r1.sharedMaterial);
    Assert.Equal("sheet (Copy)", r1.sharedMaterial.name);
    // With a scale of 0.25 (a 4 by 4 grid), the expected offsets fit x = column / 4 and y = 1 −
    // (row + 1) / 4; tile 6 is row 1, column 2, so x = 0.5 and y = 0.5.
    Assert.Equal(new Vector2(0.5f, 0.5f), r1.sharedMaterial.mainTextureOffset);
    Assert.Equal(new Vector2(0.25f, 0.25f), r1.sharedMaterial.mainTextureScale);
    // The third child is checked too, so no renderer is left on the original material.
    Assert.Equal(new Vector2(0.5f, 0.5f), sheets.transform.GetChild(2).GetComponent<Renderer>().sharedMaterial.mainTextureOffset);
    Host.step(30); // 0.8 s: tile 24 wraps to 8, the first column of the third row
    // Tile 8 is row 2, column 0, so x = 0 and y = 1 − 3/4 = 0.25.
    Assert.Equal(new Vector2(0, 0.25f), r1.sharedMaterial.mainTextureOffset);
  }

  [Fact]
  public void bikerSwapKeepsNullBindingsAndOffsetsJointsOnlyWhenAsked() {
    FoundationPart.biker(useOffset: true);
    Host.step();
    // With no swap clicked yet, the head takes the helmet sprite while the body keeps its default
    // sprite.
    Assert.Equal("helmetHead", spriteOf("head").name);
    Assert.Equal("defaultBody", spriteOf("body").name);
    // Compared with the run without the offset further down, the arm anchor is 0.5 further along
    // x.
    Assert.Equal(new Vector2(1.5f, 1), Program.obj("arm").GetComponent<HingeJoint2D>().connectedAnchor);
    Assert.Equal(new Vector2(1, 0.5f), Program.obj("leg").GetComponent<HingeJoint2D>().connectedAnchor);
    Host.click(Program.obj("swapHead"));
    Assert.Equal("hurtHead", spriteOf("head").name);
    Host.click(Program.obj("swapBack"));
    // The swap back only has to leave the hurt sprite, so the test does not pin which head sprite
    // returns.
    Assert.NotEqual("hurtHead", spriteOf("head").name);

    // A second reset in the same test clears the first biker so the no-offset build starts from
    // scratch.
    Host.reset();
    FoundationPart.biker(useOffset: false);
    Host.step();
    Assert.Equal("helmetHead", spriteOf("head").name);
    Assert.Equal(new Vector2(1, 1), Program.obj("arm").GetComponent<HingeJoint2D>().connectedAnchor);
  }

  [Fact]
  public void scaleTweenReachesItsTargetAndStopsOnDisable() {
    var tween = FoundationPart.scaleTween();
    Host.click(Program.obj("scale"));
    Host.step(30);
    Assert.Equal(new Vector3(2, 2, 2), tween.transform.localScale);

    // The scale is reset by hand so that the second run starts again from 1 and its midpoint can
    // be measured.
    tween.transform.localScale = Vector3.one;
    tween.invoke();
    Host.step(5);
    tween.gameObject.SetActive(false);
    // Read while the object is inactive, just after five frames, so the value is partway between 1
    // and 2.
    var halfway = tween.transform.localScale;
    tween.gameObject.SetActive(true);
    Host.step(30);
    Assert.True(halfway.x > 1 && halfway.x < 2);
    // Thirty more frames after reactivation leave the scale where it was, so disabling stops the
    // tween instead of pausing it.
    Assert.Equal(halfway, tween.transform.localScale);
  }

  [Fact]
  public void finishLineIndicatorPointsAwayFromTheTarget() {
    FoundationPart.finishArrow(new Vector3(10, 10, 0));
    Host.step();
    // The target (10, 10) lies at 45 degrees, and pointing away adds 180, giving 225, compared to
    // three decimal places.
    Assert.Equal(225, Program.obj("arrow").transform.eulerAngles.z, 3);
  }

  [Fact]
  public void jumpColliderCountsOnlyUpwardContacts() {
    var jump = FoundationPart.jumpCollider();
    // A sideways normal (1, 0) is expected to leave the last collision time at its starting 0 even
    // after three frames.
    Host.collide(jump.gameObject, Program.obj("ground"), new Vector2(1, 0));
    Host.step(3);
    Assert.Equal(0, jump.lastCollisionTime);
    // The contact ends before the upward one begins, so the second collide is a new contact, not a
    // change to the first.
    Host.collideExit(jump.gameObject, Program.obj("ground"));
    Host.collide(jump.gameObject, Program.obj("ground"), new Vector2(0, 1));
    Host.step(3);
    Assert.Equal(Time.time, jump.lastCollisionTime);
  }

  [Fact]
  public void blockOrderInLayerSortsByRowThenColumnThenPlacement() {
    // Clicking the sort object is expected to give 3009 for a block placed at (8, 3).
    var block = FoundationPart.orderedBlock(new Vector3(8, 3, 0));
    Host.click(Program.obj("sort-block"));
    Assert.Equal(3009, block.GetComponentInChildren<SpriteRenderer>().sortingOrder);
  }

  [Fact]
  public void timerDataStepsCatchesUpAndRaisesDone() {
    var value = RxRef.a(10);
    var timer = new TimerData(value, 30); // 0.1 s a step
    int pings = 0, dones = 0;
    timer.ping += () => pings++;
    timer.done += () => dones++;
    // Six updates give one step: value 10 becomes 11 and one ping fires.
    for (var i = 0; i < 6; i++) Assert.False(timer.update());
    Assert.Equal(11, value.value);
    Time.timeScale = 50; // one frame of a second catches up ten steps
    // The second update reaches 30 instead of 31, so pings total 1 + 10 + 9 = 20, and done is
    // still not raised.
    Assert.False(timer.update());
    Assert.Equal(21, value.value);
    Assert.False(timer.update());
    Assert.Equal(30, value.value);
    Assert.Equal(20, pings);
    Assert.Equal(0, dones);
    // Done fires only on the update after the value stops, and that update returns true.
    Assert.True(timer.update());
    Assert.Equal(1, dones);
  }

  [Fact]
  public void coinPopupMovesUpAndFades() {
    var popup = FoundationPart.coinPopup();
    var timeline = popup.showAnimation(new Vector3(1, 2, 0), 5, 1f).build();
    var label = popup.GetComponentInChildren<Text>();
    Assert.Equal("+5", label.text);
    // The second argument is passed as true in both calls, and the timeline is sampled at its
    // start and end.
    timeline.setRelativeTimePassed(0, true);
    Assert.Equal(1, label.color.a);
    timeline.setRelativeTimePassed(1, true);
    // Over the whole timeline the popup rises from y 2 to y 9 and its label alpha goes from 1 to
    // 0.
    Assert.Equal(new Vector3(1, 9, 0), popup.transform.position);
    Assert.Equal(0, label.color.a);
  }

  [Fact]
  public void screenAndMascotNamesParseExactlyAsDisplayed() {
    Assert.Equal(F.some(ScreensEnum.CarSelect), "Car Select".parseScreensEnum());
    // Parsing matches the displayed text exactly, so the name without its space fails, and the
    // Either form gives the error message.
    Assert.Equal(Option<ScreensEnum>.None, "CarSelect".parseScreensEnum());
    Assert.Equal(Either<string, ScreensEnum>.Left("Unknown screen name 'CarSelect'"), "CarSelect".parseScreensEnumE());
    Assert.Equal(F.some(MascotTriggers.jump), MascotTriggers2.getEnumFromString("jump"));
    // Mascot trigger lookup is case sensitive: "Jump" gives none.
    Assert.Equal(F.none<MascotTriggers>(), MascotTriggers2.getEnumFromString("Jump"));
  }

  [Fact]
  public void directionPointerFadesEachRendererOnItsOwnMaterial() {
    var root = Host.prefab("pointer");
    var shared = new Material { color = Color.red };
    var renderers = new Renderer[] { FoundationPart.add<SpriteRenderer>(root, "a"), FoundationPart.add<SpriteRenderer>(root, "b") };
    foreach (var r in renderers) r.sharedMaterial = shared;
    root.AddComponent<DirectionPointerBinding>().set("pointerRenderers", renderers);
    // The pointer is instantiated from the prefab so that the copy's renderers, which share one
    // material, are the ones faded.
    var pointer = Object.Instantiate(root).GetComponent<DirectionPointerBinding>();
    pointer.setAlpha(0.5f);
    var a = pointer.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial;
    var b = pointer.transform.GetChild(1).GetComponent<Renderer>().sharedMaterial;
    // Each renderer gets its own material, and the shared source material keeps alpha 1.
    Assert.NotSame(a, b);
    Assert.Equal(0.5f, a.color.a);
    Assert.Equal(0.5f, b.color.a);
    Assert.Equal(1, shared.color.a);
  }
}
