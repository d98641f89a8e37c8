/*
 * Swaps one body-part sprite of a biker and can swap it back. On Start it uses spriteType to pick
 * the matching SpriteRenderer from the SwapBikerSprites component among its parents, and it
 * records the sprite that renderer shows at that moment. SwapToNewSprite then shows
 * spriteToChange, and SwapBack restores the recorded sprite. Both swap methods need Start to have
 * run first, because sr stays null until then.
 */
using Assets.MiniScripts.MadMax;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.MiniScripts.BikerSpriteChange {
  class BikerSpriteSwapAnimation : MonoBehaviour, IMB_Start {
    [SerializeField] private SpriteType     spriteType;
    [SerializeField] private Sprite         spriteToChange;
    
    private SpriteRenderer sr;
    /// <summary>
    /// This is whatever the renderer shows when this Start runs, which depends on whether
    /// SwapBikerSprites has already replaced it.
    /// </summary>
    private Sprite          oldSprite;

    /// <summary>
    /// Each value selects one of the six renderer fields on SwapBikerSprites.
    /// </summary>
    public enum SpriteType {
      Head,
      Torso,
      UpperArm,
      UpperLeg,
      LowerArm,
      LowerLeg
    }
    
    public void Start() {
      switch (spriteType)
      {
        case SpriteType.Head:
          ComponentsGet(GetComponentInParent<SwapBikerSprites>().headSprite);
          break;
        case SpriteType.Torso:
          ComponentsGet(GetComponentInParent<SwapBikerSprites>().bodySprite);
          break;
        case SpriteType.UpperLeg:
          ComponentsGet(GetComponentInParent<SwapBikerSprites>().upperLegSprite);
          break;
        case SpriteType.UpperArm:
          ComponentsGet(GetComponentInParent<SwapBikerSprites>().upperArmSprite);
          break;
        case SpriteType.LowerArm:
          ComponentsGet(GetComponentInParent<SwapBikerSprites>().lowerArmSprite);
          break;
        case SpriteType.LowerLeg:
          ComponentsGet(GetComponentInParent<SwapBikerSprites>().lowerLegSprite);
          break;
      }
    }

    private void ComponentsGet(SpriteRenderer spriteRenderer)
    {
      sr = spriteRenderer;
      oldSprite = sr.sprite;
    }

    public void SwapToNewSprite() {
      sr.sprite = spriteToChange;
    }

    public void SwapBack() {
      sr.sprite = oldSprite;
    }
  }
}
