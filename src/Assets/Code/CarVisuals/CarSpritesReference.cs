/*
 * Typed resource reference that points to a CarSprites asset.
 */
using com.tinylabproductions.TLPLib.ResourceReference;

namespace Assets.Code.CarVisuals
{
    public class CarSpritesReference : ResourceReference<CarSprites>
    {
    }
}
