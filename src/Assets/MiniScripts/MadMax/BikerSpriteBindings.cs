/*
 * Holds the replacement body-part sprites and the optional arm and leg joint offsets that
 * SwapBikerSprites reads; the offset field is tied to UseBikerOffset through the Inspect
 * attribute.
 */
using System;
using AdvancedInspector;
using UnityEngine;

namespace Assets.MiniScripts.MadMax {
  class BikerSpriteBindings : MonoBehaviour {
    [SerializeField] public bool useBikerOffset;

    [Inspect("UseBikerOffset")]
    [SerializeField]
    public BikerOffSet offSet;

    [Serializable]
    public struct BikerOffSet {
      public Vector2 Arm;
      public Vector2 Leg;
    }
    
    public Sprite headSprite;
    public Sprite bodySprite;
    public Sprite lowerLegSprite;
    public Sprite upperLegSprite;
    public Sprite lowerArmSprite;
    public Sprite upperArmSprite;

    private bool UseBikerOffset() => useBikerOffset;
  }
}
