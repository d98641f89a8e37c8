/*
 * A screen event that carries one screen, fixed at construction in a readonly field.
 */
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;

namespace Assets.Code.Screens.Events {
    public class ScreenEventChangeToScreen : ScreenEvent {
        public readonly IUsableScreen<ScreensEnum> screen;

        public ScreenEventChangeToScreen(IUsableScreen<ScreensEnum> screen) {
            this.screen = screen;
        }

        /// <summary>
        /// A null screen prints as ScreenEventChangeToScreen().
        /// </summary>
        public override string ToString() => $"{nameof(ScreenEventChangeToScreen)}({screen})";
    }
}
