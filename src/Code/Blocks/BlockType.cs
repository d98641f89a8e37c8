/*
 * Defines a ScriptableObject asset that describes one kind of block: its UI sprite, its prefab
 * block, its placing cost and optional mining data. Mineable bundles the hit points, how much one
 * mining action yields, the inventory cap, the optional block that goes into the inventory and a
 * mining time per tool. bestToolForMining picks the tool whose mining time gives the smallest
 * multiplier. onObjectValidate requires the prefab block to point back to this asset. Subclasses
 * must say whether the block is replaceable and may override destroyable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using com.tinylabproductions.TLPLib.Data.typeclasses;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.unity_serialization;
using com.tinylabproductions.TLPLib.Utilities;
using Object = UnityEngine.Object;
using static Code.Blocks.MiningTools;

namespace Code.Blocks {
  public abstract class BlockType : ScriptableObject, OnObjectValidate {
    [Serializable]
    public class MiningDurations : UDictionary<MiningTool, MiningTime> {}

    [Serializable]
    public class UnityOptionMineable : UnityOption<Mineable> {}

    [Serializable]
    public class Mineable : IEquatable<Mineable> {
      [SerializeField] float _blockHp;
      /// <summary>
      /// Amount added per mining action; defaults to one unit.
      /// </summary>
      [SerializeField] uint _singleMineValue = 1;
      /// <summary>
      /// Inventory cap for this block; defaults to 20.
      /// </summary>
      [SerializeField] uint _maxSizeInInventory = 20;
      [SerializeField, Help(AHelpAttribute.Type.Info, "Block that you get into inventory")]
      UnityOptionObtainableBlock _obtainableBlock;
      [SerializeField, NotNull]
      MiningDurations _miningTools = new MiningDurations();

      public Mineable(float _blockHp, UnityOptionObtainableBlock _obtainableBlock, uint _singleMineValue, uint _maxSizeInInventory, MiningDurations _miningTools) {
        this._blockHp = _blockHp;
        this._obtainableBlock = _obtainableBlock;
        this._singleMineValue = _singleMineValue;
        this._maxSizeInInventory = _maxSizeInInventory;
        this._miningTools = _miningTools;
      }
      
      public float blockHp { get { return _blockHp; } }
      public UnityOptionObtainableBlock obtainableBlock { get { return _obtainableBlock; } }
      public uint singleMineValue { get { return _singleMineValue; } }
      public uint maxSizeInInventory { get { return _maxSizeInInventory; } }

      [Serializable]
      public class UnityOptionObtainableBlock : UnityOption<ObtainableBlock> {}

      [Serializable]
      public class ObtainableBlock {
        [SerializeField] UnityOptionBlockEffect _inventoryIsFullEffect;
        [SerializeField, NotNull] BlockType _blockType;

        public UnityOptionBlockEffect inventoryIsFullEffect { get { return _inventoryIsFullEffect; } }
        public BlockType blockType { get { return _blockType; } }
      }

      /// <summary>
      /// Keeps only the entries whose key reports has(), then takes the one with the lowest
      /// toMultiplier() value, compared as floats. For example, if two tools give multipliers 0.5
      /// and 1.0, the 0.5 entry is returned. With no qualifying entry the Option is empty.
      /// </summary>
      public Option<KeyValuePair<MiningTool, MiningTime>> bestToolForMining {
        get { 
          return (
            from kv in _miningTools
            where kv.Key.has()
            select kv
          ).minBy(Comparable.float_, kv => kv.Value.toMultiplier());
        }
      }

      public override string ToString() {
        return "Mineable(_blockHp: " + _blockHp + ", _obtainableBlock: " + _obtainableBlock + ", _singleMineValue: " + _singleMineValue + ", _maxSizeInInventory: " + _maxSizeInInventory + ", _miningTools: " + _miningTools + ")";
      }

      /// <summary>
      /// Mixes each field into the running value with the multiplier 397. unchecked lets the
      /// products wrap on overflow instead of throwing, and the uint fields are cast to int bit for
      /// bit.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = 0;
          hashCode = (hashCode * 397) ^ _blockHp.GetHashCode();
          hashCode = (hashCode * 397) ^ (_obtainableBlock == null ? 0 : _obtainableBlock.GetHashCode());
          hashCode = (hashCode * 397) ^ (int) _singleMineValue;
          hashCode = (hashCode * 397) ^ (int) _maxSizeInInventory;
          hashCode = (hashCode * 397) ^ (_miningTools == null ? 0 : _miningTools.GetHashCode());
          return hashCode;
        }
      }

      /// <summary>
      /// Compares all five fields; the obtainable block and the tool dictionary use their own
      /// Equals.
      /// </summary>
      public bool Equals(Mineable other) {
        return _blockHp.Equals(other._blockHp) && _obtainableBlock.Equals(other._obtainableBlock) && _singleMineValue == other._singleMineValue && _maxSizeInInventory == other._maxSizeInInventory && _miningTools.Equals(other._miningTools);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        return obj is Mineable && Equals((Mineable) obj);
      }

      /// <summary>
      /// The static object.Equals returns true when both sides are null or the same reference and
      /// false when only one is null; otherwise it calls the Equals(object) override.
      /// </summary>
      public static bool operator ==(Mineable left, Mineable right) {
        return Equals(left, right);
      }

      public static bool operator !=(Mineable left, Mineable right) {
        return !Equals(left, right);
      }
    }

    [SerializeField, NotNull] Sprite _UIRepresentation;
    [SerializeField, NotNull] Block _baseBlock;
    [SerializeField, NotNull] UnityOptionMineable _mineable;
    [SerializeField] uint _costToPlace = 1;

    /// <summary>
    /// Yields a single error when the prefab's blockType is not this asset, so the asset and its
    /// prefab must reference each other.
    /// </summary>
    public IEnumerable<ErrorMsg> onObjectValidate(Object containingComponent) {
      if (_baseBlock.blockType != this) {
        yield return new ErrorMsg(
          $"Block {_baseBlock} should have its {nameof(_baseBlock.blockType)} set to {this}, "
          + $"but it was {_baseBlock.blockType}",
          this
        );
      }
    }

    public abstract bool replaceable { get; }
    /// <summary>
    /// Blocks can be destroyed unless a subclass returns false.
    /// </summary>
    public virtual bool destroyable { get { return true; } }

    public Sprite UIRepresentation { get { return _UIRepresentation; } }
    public Block baseBlock { get { return _baseBlock; } }
    public UnityOptionMineable mineable { get { return _mineable; } }
    public uint costToPlace { get { return _costToPlace; } }
  }
}
