/*
 * Setting maxActions rebuilds the clones and then reapplies the stored activeActions, so the fill
 * survives a resize; setting activeActions only recolours the existing blocks.
 */
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legacy_block_bar {
  /// <summary>
  /// A row of maxActions blocks cloned from the template, the first activeActions of them filled;
  /// clicking a block reports its number, starting at 1.
  /// </summary>
  public class BlockBar : MonoBehaviour {
    [SerializeField] Image block;
    [SerializeField] Color filled = Color.white, empty = Color.gray;
    readonly List<Image> blocks = new List<Image>();
    readonly Subject<int> _click = new Subject<int>();
    uint _maxActions;
    float _activeActions;

    public IObservable<int> click => _click;

    public uint maxActions {
      get => _maxActions;
      set {
        _maxActions = value;
        foreach (var b in blocks) Destroy(b.gameObject);
        blocks.Clear();
        for (var i = 1; i <= value; i++) {
          var b = Instantiate(block, block.transform.parent, false);
          b.name = $"{name}-{i}";
          b.gameObject.SetActive(true);
          // A copy per pass is needed: a C# for variable is shared by all iterations, so capturing
          // i would make every block report value + 1.
          var number = i;
          b.gameObject.uiClick().subscribe(b.gameObject, _ => _click.push(number));
          blocks.Add(b);
        }
        // The clones are activated above, so the template can be hidden here and still serve as
        // the source for later rebuilds.
        block.gameObject.SetActive(false);
        activeActions = _activeActions;
      }
    }

    public float activeActions {
      get => _activeActions;
      set {
        _activeActions = value;
        // A fraction in effect rounds up: 2.5 fills indices 0, 1 and 2, so three blocks.
        for (var i = 0; i < blocks.Count; i++) blocks[i].color = i < value ? filled : empty;
      }
    }
  }
}
