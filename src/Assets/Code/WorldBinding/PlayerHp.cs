using com.tinylabproductions.TLPLib.Reactive;

namespace Assets.Code.WorldBinding {
  /// <summary>
  /// The player car's health points: what it starts with and what is left.
  /// </summary>
  public class PlayerHp {
    public readonly uint hp;
    public readonly IRxRef<uint> currentHealth;

    public PlayerHp(uint hp) {
      this.hp = hp;
      currentHealth = RxRef.a(hp);
    }
  }
}
