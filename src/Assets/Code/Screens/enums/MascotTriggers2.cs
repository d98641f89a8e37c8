/*
 * Converts an exact lowercase trigger name into its MascotTriggers value, returning None for any
 * other string, including other casing.
 */
using com.tinylabproductions.TLPLib.Functional;

namespace Assets.Code.Screens.enums {
  public class MascotTriggers2 {
    public static Option<MascotTriggers> getEnumFromString(string name) {
      if (name == "eyes") return F.some(MascotTriggers.eyes);
      if (name == "jump") return F.some(MascotTriggers.jump);
      if (name == "sad") return F.some(MascotTriggers.sad);
      if (name == "scale") return F.some(MascotTriggers.scale);
      if (name == "talk") return F.some(MascotTriggers.talk);
      return F.none<MascotTriggers>();
    }
  }
}
