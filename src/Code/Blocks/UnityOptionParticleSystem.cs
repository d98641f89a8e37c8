/*
 * Serializable non-generic alias of UnityOption<ParticleSystem>, usable as a serialized field
 * type.
 */
using System;
using com.tinylabproductions.TLPLib.unity_serialization;
using UnityEngine;

#region Type alias classes

namespace Code.Blocks {
  [Serializable] public class UnityOptionParticleSystem : UnityOption<ParticleSystem> {}
}

#endregion
