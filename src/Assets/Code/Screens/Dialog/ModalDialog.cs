/*
 * Shows modal dialogs taken from a pool and returns them to it on close. run takes a dialog, fills
 * in its message, size and buttons, and stores each button's action in the actions array. The
 * click handlers are subscribed once, when the pool creates a dialog, and read the actions array
 * at click time, so a reused dialog runs the actions of its latest run. Every close goes through
 * one method, which releases the dialog to the pool before running the chosen action.
 */
using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Dialog {
  /// <summary>
  /// A message with one or two buttons and a close button. A click runs that button's action and
  /// closes the dialog; closing runs the close action. Closed dialogs go back to their pool.
  /// </summary>
  public class ModalDialog : FloatingWindow {
    public enum ButtonColor { GREEN, ORANGE }

    /// <summary>
    /// Wraps the action that a button or the close button runs.
    /// </summary>
    public class BA_Code {
      public readonly Action action;
      public BA_Code(Action action) { this.action = action; }
    }

    public struct ButtonCommonData {
      public readonly string text;
      public readonly ButtonColor color;
      public ButtonCommonData(string text, ButtonColor color) { this.text = text; this.color = color; }
    }

    public struct ButtonData {
      public readonly ButtonCommonData common;
      public readonly BA_Code action;
      public ButtonData(ButtonCommonData common, BA_Code action) { this.common = common; this.action = action; }
    }

    /// <summary>
    /// A free stack of closed dialogs waiting to be reused, and an open list of the dialogs now
    /// showing.
    /// </summary>
    public class Pool {
      readonly ModalDialog prefab;
      readonly Transform parent;
      readonly Stack<ModalDialog> free = new Stack<ModalDialog>();
      /// <summary>
      /// Kept in the order dialogs were taken, so ScreensInitPart.back closes the last entry as the
      /// newest.
      /// </summary>
      public readonly List<ModalDialog> open = new List<ModalDialog>();

      public Pool(ModalDialog prefab, Transform parent) {
        this.prefab = prefab;
        this.parent = parent;
      }

      public ModalDialog take() {
        // A released dialog is reused before a new one is instantiated.
        var dialog = free.Count > 0 ? free.Pop() : create();
        dialog.gameObject.SetActive(true);
        // Moving the dialog to the last sibling draws it above the dialogs that opened before it.
        dialog.transform.SetAsLastSibling();
        open.Add(dialog);
        return dialog;
      }

      ModalDialog create() {
        var dialog = Instantiate(prefab, parent, false);
        dialog.pool = this;
        // These handlers index actions when clicked, not when subscribed, so they stay correct
        // across reuse.
        dialog.button1.gameObject.uiClick().subscribe(dialog.gameObject, _ => dialog.close(dialog.actions[0]));
        dialog.button2.gameObject.uiClick().subscribe(dialog.gameObject, _ => dialog.close(dialog.actions[1]));
        dialog.closeButton.uiClick().subscribe(dialog.gameObject, _ => dialog.close(dialog.actions[2]));
        return dialog;
      }

      public void release(ModalDialog dialog) {
        dialog.gameObject.SetActive(false);
        open.Remove(dialog);
        free.Push(dialog);
      }
    }

    [SerializeField] Text message;
    [SerializeField] Image button1, button2;
    [SerializeField] GameObject closeButton;
    [SerializeField] Color green = Color.green, orange = new Color(1f, .5f, 0f);
    Pool pool;
    /// <summary>
    /// Slots 0 and 1 hold the two buttons' actions; slot 2 holds the close action.
    /// </summary>
    readonly BA_Code[] actions = new BA_Code[3];

    public static ModalDialog run(
      string text, These<ButtonData, ButtonData> buttons, Pool pool, BA_Code closeAction
    ) => run(text, buttons, pool, closeAction, DEFAULT_SIZE);

    public static ModalDialog run(
      string text, These<ButtonData, ButtonData> buttons, Pool pool, BA_Code closeAction, Vector2 size
    ) {
      var dialog = pool.take();
      dialog.message.text = text;
      dialog.window.sizeDelta = size;
      // Either side of These may be missing. A missing button is hidden, and its slot is not
      // overwritten.
      dialog.setButton(0, dialog.button1, buttons.thisValue);
      dialog.setButton(1, dialog.button2, buttons.thatValue);
      dialog.actions[2] = closeAction;
      return dialog;
    }

    void setButton(int index, Image button, Option<ButtonData> dataOpt) {
      button.gameObject.SetActive(dataOpt.isSome);
      foreach (var data in dataOpt) {
        button.GetComponentInChildren<Text>().text = data.common.text;
        button.color = data.common.color == ButtonColor.GREEN ? green : orange;
        actions[index] = data.action;
      }
    }

    /// <summary>
    /// Closes the dialog as if its close button was clicked.
    /// </summary>
    public void close() => close(actions[2]);

    void close(BA_Code action) {
      // A dialog already released is inactive, so a second close does nothing and its action runs
      // only once.
      if (!gameObject.activeSelf) return;
      // Releasing before running the action puts this dialog back on the free stack first. A
      // dialog opened by the action may therefore reuse this same object.
      pool.release(this);
      action.action();
    }
  }
}
