/*
 * Tabs grouping car parts in the customization selection UI.
 */
namespace Assets.Code.Cars.Customizable {
  public enum CarPartSelectionTab {
    Wheels,
    Accessories,
    Body,
    Character,
    VisualEffects
  }
}
