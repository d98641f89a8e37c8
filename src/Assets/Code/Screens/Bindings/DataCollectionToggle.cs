/*
 * Binds a toggle to the global data-collection consent setting. On construction, the toggle shows
 * the stored value. On each click, an off setting is switched on at once, while an on setting is
 * switched off only after the player confirms in a question dialog. That is followed by a notice
 * asking for a restart.
 */
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.tinylabproductions.TLPGame.user_consent;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;

namespace Assets.Code.Screens.Bindings {
  public class DataCollectionToggle : ToggleBinding {
    private DataCollectionToggle() {}

    public new class Init {
      public Init(DataCollectionToggle backing, LazyVal<DialogFactory> dialogFactory) {
        // The setting object itself is kept, not a copied bool, so each click reads the current
        // stored value.
        var setting = GlobalConsent.dataCollectionAllowedGlobal;
        backing.setEnabled(setting.value);
        backing.uiClick.subscribe(
          backing.gameObject, delegate {
            if (setting.value) {
              dialogFactory.strict.createQuestion(
                "Are you sure you want to opt-out of data collection?" +
                "\n\n" +
                "You will get less relevant advertisments which may affect your experience.",
                "Yes", "No"
              ).onComplete(yes => {
                // Answering "No" leaves the setting and the toggle unchanged.
                if (yes) {
                  onChange(false);
                  dialogFactory.strict.createShortInfo(
                    "Opt-out successful." +
                    "\n\n" +
                    "Please restart the game for it to fully take effect.",
                    "Close", ModalDialog.ButtonColor.ORANGE,
                    FloatingWindow.DEFAULT_SIZE.withY(400f)
                  );
                }
              });
            }
            else {
              onChange(true);
            }

            // Stores and saves the new value before updating the toggle, so what is displayed
            // matches what was persisted.
            void onChange(bool enabled) {
              setting.value = enabled;
              setting.save();
              if (Log.d.isDebug()) Log.d.debug($"{nameof(DataCollectionToggle)} clicked, enabled = {enabled}", backing);
              backing.setEnabled(enabled);
            }
          }
        );
      }
    }
  }
}
