/*
 * A non-generic subclass so Unity can serialize an optional BlockEffect field.
 */
using System;
using com.tinylabproductions.TLPLib.unity_serialization;

namespace Code.Blocks {
  [Serializable] public class UnityOptionBlockEffect : UnityOption<BlockEffect> {}
}
