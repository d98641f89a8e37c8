/*
 * On Start, copies replacement sprites from a BikerSpriteBindings found on this object or a child
 * onto the six body-part renderers. Any part whose replacement is null keeps its current sprite.
 * When the bindings have useBikerOffset set, it also shifts the connected anchors of the arm and
 * leg hinge joints found among the children. Without any bindings, nothing changes.
 */
using Assets.MiniScripts.BikerSpriteChange;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.MiniScripts.MadMax {
  class SwapBikerSprites : MonoBehaviour, IMB_Start {
    [SerializeField][NotNull] public SpriteRenderer headSprite;
    [SerializeField][NotNull] public SpriteRenderer bodySprite;
    [SerializeField][NotNull] public SpriteRenderer upperArmSprite;
    [SerializeField][NotNull] public SpriteRenderer lowerArmSprite;
    [SerializeField][NotNull] public SpriteRenderer upperLegSprite;
    [SerializeField][NotNull] public SpriteRenderer lowerLegSprite;

    public void Start() {
      var spriteBindings = GetComponentInChildren<BikerSpriteBindings>();
      if (spriteBindings == null) return;
      changeSprite(headSprite,    spriteBindings.headSprite);
      changeSprite(bodySprite,    spriteBindings.bodySprite);
      
      changeSprite(upperArmSprite, spriteBindings.upperArmSprite);
      changeSprite(lowerArmSprite, spriteBindings.lowerArmSprite);
      
      changeSprite(upperLegSprite, spriteBindings.upperLegSprite);
      changeSprite(lowerLegSprite, spriteBindings.lowerLegSprite);

      if (!spriteBindings.useBikerOffset) return;
      // When offsets are used, both joint binding components must exist among the children, or
      // GetJoint is called on null.
      ApplyOffSet(GetComponentInChildren<BikerArmJointBinding>().GetJoint(), spriteBindings.offSet.Arm);
      ApplyOffSet(GetComponentInChildren<BikerLegJointBinding>().GetJoint(), spriteBindings.offSet.Leg);
    }

    private void ApplyOffSet(HingeJoint2D joint, Vector2 offSet)
    {
      // The offset adds to the current anchor: (0.5, 1) plus (0.1, -0.2) gives (0.6, 0.8), so
      // applying it a second time would shift it again.
      var newOffSet = new Vector2(joint.connectedAnchor.x + offSet.x,joint.connectedAnchor.y + offSet.y);
      joint.connectedAnchor = newOffSet;
    }

    private void changeSprite(SpriteRenderer sr, Sprite sprite) {
      if (sprite == null) return;
      sr.sprite = sprite;
    }
  }
}
