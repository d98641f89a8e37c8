/*
 * Opens modal dialogs from one shared pool. It can open a two-button question with buttons the
 * caller gives, or one whose answer comes back as a future of true or false. It can also open a
 * one-button info box whose button and close do nothing.
 */
using Assets.Code.Screens.Dialog;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.Factories {
  /// <summary>
  /// Opens the common dialogs from one pool. In a question, closing the dialog answers no.
  /// </summary>
  public class DialogFactory {
    public readonly ModalDialog.Pool pool;

    public DialogFactory(ModalDialog.Pool pool) { this.pool = pool; }

    /// <summary>
    /// Passing no.action as the close action makes closing the dialog run the same code as pressing
    /// no.
    /// </summary>
    public ModalDialog createQuestion(string text, ModalDialog.ButtonData yes, ModalDialog.ButtonData no) =>
      ModalDialog.run(text, F.both(yes, no), pool, no.action);

    /// <summary>
    /// The future is true after yes and false after no or after closing, because closing runs the
    /// no button's action.
    /// </summary>
    public Future<bool> createQuestion(string text, string yes, string no) {
      var future = Future<bool>.async(out var promise);
      createQuestion(
        text,
        new ModalDialog.ButtonData(
          new ModalDialog.ButtonCommonData(yes, ModalDialog.ButtonColor.GREEN),
          new ModalDialog.BA_Code(() => promise.complete(true))),
        new ModalDialog.ButtonData(
          new ModalDialog.ButtonCommonData(no, ModalDialog.ButtonColor.ORANGE),
          new ModalDialog.BA_Code(() => promise.complete(false))));
      return future;
    }

    public ModalDialog createShortInfo(string text, string button, ModalDialog.ButtonColor color, Vector2 size) {
      // One empty action serves both the button and the close, so either one only dismisses the
      // dialog.
      var nothing = new ModalDialog.BA_Code(() => {});
      return ModalDialog.run(
        text,
        F.thiz<ModalDialog.ButtonData, ModalDialog.ButtonData>(
          new ModalDialog.ButtonData(new ModalDialog.ButtonCommonData(button, color), nothing)),
        pool, nothing, size);
    }
  }
}
