// Stand-in for the Unity engine (UnityEngine, UnityEngine.Serialization): the attributes scripts are marked with.
using System;

namespace UnityEngine {
  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
  [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute {}
  [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBase : Attribute {}

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) {} }

  /// <summary>
  /// Min and max are dropped here; Unity's RangeAttribute keeps them in its min and max fields.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CreateAssetMenuAttribute : Attribute {
    public string menuName { get; set; }
    public string fileName { get; set; }
  }

  // AddComponent adds the required components first
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    public readonly Type m_Type0;
    /// <summary>
    /// Takes one type only; Unity's RequireComponent also has constructors taking two or three.
    /// </summary>
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) {} }
}
