// Stand-in for the studio's game library (com.tinylabproductions.TLPGame.tlpiab): in-app purchases; unpaid, no store price unless a test gives one.
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Reactive;

namespace com.tinylabproductions.TLPGame.tlpiab {
  public class StorePrice {
    public readonly string displayPrice;
    public StorePrice(string displayPrice) => this.displayPrice = displayPrice;
  }

  public class IAPState {
    public readonly string productId;
    public readonly Future<StorePrice> storePrice;
    readonly Promise<StorePrice> pricePromise;
    readonly RxRef<bool> _paid = new RxRef<bool>(false);
    public IRxVal<bool> paid => _paid;
    public int buyRequests { get; private set; }

    public IAPState(string productId) {
      this.productId = productId;
      storePrice = Future<StorePrice>.async(out pricePromise);
    }

    // The store answers unpaid unless a test has paid for the product.
    public Future<bool> buy() {
      buyRequests++;
      var f = Future<bool>.async(out var p);
      p.complete(_paid.value);
      return f;
    }

    // Test-only calls.
    public void giveStorePrice(string displayPrice) => pricePromise.complete(new StorePrice(displayPrice));
    public void setPaid() => _paid.value = true;
  }
}
