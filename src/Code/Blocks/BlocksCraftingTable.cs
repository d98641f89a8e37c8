/*
 * Stores a list of two-ingredient block recipes in a ScriptableObject. A lookup walks the recipes
 * in array order and returns the first recipe whose ingredient pair matches in either order. The
 * result pairs the block type it produces with an optional particle effect. A caller can spawn
 * that effect at a world position through spawnVfx.
 */
using System;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using MoreLinq;

namespace Code.Blocks {
  using static F;

  [CreateAssetMenu(menuName = "Minecraft/Block Crafting Table")]
  public class BlocksCraftingTable : ScriptableObject {
    public struct CraftingCombinationResult : IEquatable<CraftingCombinationResult> {
      public readonly BlockType resultingBlockType;
      public readonly Option<ParticleSystem> craftVfx;

      /// <summary>
      /// The Option holds zero or one prefabs, so this spawns at most one effect, at the craft
      /// position with no rotation.
      /// </summary>
      public void spawnVfx(Vector3 craftPosition) {
        foreach (var vfx in craftVfx) {
          Instantiate(vfx, craftPosition, Quaternion.identity);
        }
      }

      public CraftingCombinationResult(BlockType resultingBlockType, Option<ParticleSystem> craftVfx) {
        this.resultingBlockType = resultingBlockType;
        this.craftVfx = craftVfx;
      }

      public override string ToString() {
        return "CraftingCombinationResult(resultingBlockType: " + resultingBlockType + ", craftVfx: " + craftVfx + ")";
      }

      public override int GetHashCode() {
        unchecked {
          var hashCode = 0;
          // Combines the fields with the multiplier 397 and lets overflow wrap; a null block type
          // counts as 0.
          hashCode = (hashCode * 397) ^ (resultingBlockType == null ? 0 : resultingBlockType.GetHashCode());
          hashCode = (hashCode * 397) ^ (craftVfx.GetHashCode());
          return hashCode;
        }
      }

      public bool Equals(CraftingCombinationResult other) {
        return resultingBlockType.Equals(other.resultingBlockType) && craftVfx.Equals(other.craftVfx);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is CraftingCombinationResult && Equals((CraftingCombinationResult) obj);
      }

      public static bool operator ==(CraftingCombinationResult left, CraftingCombinationResult right) {
        return left.Equals(right);
      }

      public static bool operator !=(CraftingCombinationResult left, CraftingCombinationResult right) {
        return !left.Equals(right);
      }
    }

    [Serializable]
    public struct CraftingType : IEquatable<CraftingType> {
      [SerializeField, NotNull] BlockTypeCraftable _first;
      [SerializeField, NotNull] BlockTypeCraftable _second;
      [SerializeField, NotNull] BlockType _result;
      [SerializeField, NotNull, CreateDerived] UnityOptionParticleSystem onCraftVfx;

      /// <summary>
      /// Matching ignores order: for a recipe with first A and second B, both lookup(A, B) and
      /// lookup(B, A) succeed. Any other pair gives None.
      /// </summary>
      public Option<CraftingCombinationResult> lookup(BlockTypeCraftable a, BlockTypeCraftable b) {
        if (_first == a && _second == b || _first == b && _second == a)
          return some(new CraftingCombinationResult(_result, onCraftVfx));
        else return none<CraftingCombinationResult>();
      }

      /// <summary>
      /// Uses Unity's object-to-bool conversion, so an unassigned or destroyed reference prints as
      /// "__none__".
      /// </summary>
      static string name(BlockType t) { return t ? t.name : "__none__"; }
      public override string ToString() {
        return $"{name(_first)} + {name(_second)} = {name(_result)}";
      }

      public CraftingType(BlockTypeCraftable _first, BlockTypeCraftable _second, BlockType _result, UnityOptionParticleSystem onCraftVfx) {
        this._first = _first;
        this._second = _second;
        this._result = _result;
        this.onCraftVfx = onCraftVfx;
      }

      public BlockTypeCraftable first { get { return _first; } }
      public BlockTypeCraftable second { get { return _second; } }
      public BlockType result { get { return _result; } }

      /// <summary>
      /// Same 397-multiplier mixing as the result type. The first three fields and the effect field
      /// each add 0 when null.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = 0;
          hashCode = (hashCode * 397) ^ (_first == null ? 0 : _first.GetHashCode());
          hashCode = (hashCode * 397) ^ (_second == null ? 0 : _second.GetHashCode());
          hashCode = (hashCode * 397) ^ (_result == null ? 0 : _result.GetHashCode());
          hashCode = (hashCode * 397) ^ (onCraftVfx == null ? 0 : onCraftVfx.GetHashCode());
          return hashCode;
        }
      }

      /// <summary>
      /// Equal only when both ingredients, the result and the effect field all match in their
      /// stored order. Unlike lookup, swapped ingredients are not equal.
      /// </summary>
      public bool Equals(CraftingType other) {
        return _first.Equals(other._first) && _second.Equals(other._second) && _result.Equals(other._result) && onCraftVfx.Equals(other.onCraftVfx);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is CraftingType && Equals((CraftingType) obj);
      }

      public static bool operator ==(CraftingType left, CraftingType right) {
        return left.Equals(right);
      }

      public static bool operator !=(CraftingType left, CraftingType right) {
        return !left.Equals(right);
      }
    }

    [SerializeField] CraftingType[] _crafting;

    /// <summary>
    /// collectFirst tries the recipes in array order and stops at the first that returns Some. If
    /// two recipes cover the same pair, the earlier one wins, and with no match the result is None.
    /// </summary>
    public Option<CraftingCombinationResult> lookupFirstValidCraftingCombination(BlockTypeCraftable first, BlockTypeCraftable second) 
      => _crafting.collectFirst(recipe => recipe.lookup(first, second));
  }
}
