// Stand-in for AdvancedInspector: inspector attributes (no effect outside the editor).
using System;

namespace AdvancedInspector {
  /// <summary>
  /// These constructors drop their arguments, unlike the library's attributes, which keep them for
  /// its inspector to read.
  /// </summary>
  public class AdvancedInspectorAttribute : Attribute { public AdvancedInspectorAttribute(bool serialize = false) {} }
  public class InspectAttribute : Attribute { public InspectAttribute(string condition = null) {} }
  public class ReadOnlyAttribute : Attribute {}
  public class CreateDerivedAttribute : Attribute {}
  public class ExpandableAttribute : Attribute { public ExpandableAttribute(bool expandable) {} }
  public class EnumAttribute : Attribute { public EnumAttribute(bool masked) {} }
  public class GroupAttribute : Attribute { public GroupAttribute(string name) {} }
  public class TabAttribute : Attribute { public TabAttribute(object tab) {} }
  public enum TextFieldType { Tag }
  public class TextFieldAttribute : Attribute { public TextFieldAttribute(TextFieldType type) {} }
  public enum HelpType { Info }
  public abstract class AHelpAttribute : Attribute { public enum Type { Info } }
  public class HelpAttribute : AHelpAttribute {
    public HelpAttribute(Type type, string message) {}
    public HelpAttribute(HelpType type, string message) {}
  }
}
