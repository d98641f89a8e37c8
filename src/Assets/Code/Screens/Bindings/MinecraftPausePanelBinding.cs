/*
 * Holds a pause panel binding assigned in the Unity inspector and exposes it through a read-only
 * property.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class MinecraftPausePanelBinding : MonoBehaviour {
    [SerializeField, NotNull] private PausePanelBinding _pausePanelBinding;
    public PausePanelBinding pausePanelBinding => _pausePanelBinding;

    public new class Init {
      public Init(MinecraftPausePanelBinding backing) {
      }
    }
  }
}
